using Renvano.Common.Internal.Api.Client;
using Renvano.Common.Internal.Api.Contracts;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.AppRegistrationToken;
using Renvano.Common.Internal.Api.Contracts.Enums;
using Renvano.Common.Internal.Api.Contracts.Gateway;
using Renvano.Common.Internal.Api.Contracts.Project;
using Renvano.Common.Internal.Api.Contracts.V1_0.Gateways;
using Renvano.Common.Internal.Api.Contracts.WorkItem;

namespace Renvano.Tests;

/// <summary>
/// Each test signs Anna in on a stand-in of its own, so what one test changes no other sees.
/// </summary>
public class InternalApiClientTests : IAsyncLifetime
{
    /// <summary>
    /// A device token that the tests subscribe with directly, without activating it first.
    /// </summary>
    private const string RegistrationToken = "device-token-1";
    /// <summary>
    /// Set in InitializeAsync, which runs before each test body.
    /// </summary>
    private StubFixture _stub = null!;
    private InternalApiClient _client = null!;

    public async Task InitializeAsync()
    {
        _stub = await StubFixture.StartAsync();
        var (service, _, client) = _stub.NewService();
        await service.LoginUserAsync("anna@example.com", "anna-pass");
        _client = client;
    }

    public Task DisposeAsync() => _stub.DisposeAsync();

    [Fact]
    public async Task Project()
    {
        // Ordering by ID makes the check independent of the order the server returns. At first
        // project 10 is a favorite and project 11 is not; the two calls below swap that.
        Assert.Equal([true, false], (await _client.Project.AllAsync()).Projects.OrderBy(p => p.ID).Select(p => p.Favorite));
        await _client.Project.FavoriteProject(new FavoriteProject { ProjectID = 11, Favorite = true });
        await _client.Project.FavoriteProject(new FavoriteProject { ProjectID = 10, Favorite = false });
        Assert.Equal([false, true], (await _client.Project.AllAsync()).Projects.OrderBy(p => p.ID).Select(p => p.Favorite));

        await _client.Alert.AppSubscribeAsync(new AppSubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 101 });
        // Alerts of project 10 come back split into custom and group member alerts, each flagged
        // with whether this registration token subscribes to it. Only alert 101 was subscribed, so
        // custom alert 100 is unflagged and the one group member alert is flagged.
        var alerts = await _client.Project.AllAlertsAsync(10, RegistrationToken);
        Assert.Equal(100, Assert.Single(alerts.CustomAlerts).ID);
        Assert.False(alerts.CustomAlerts[0].IsCalculusAppSubscribed);
        Assert.True(Assert.Single(alerts.GroupMemberAlerts).IsCalculusAppSubscribed);
    }

    [Fact]
    public async Task WorkItem()
    {
        // Of Anna's work items, only item 600 has status New.
        var fresh = await _client.WorkItem.AllByUserAsync(new AllByUserRequest { AllowedStatus = [WorkItemStatus.New] });
        Assert.Equal(600, Assert.Single(fresh.WorkItems).ID);

        // A status update with a message is expected to change status and level, set
        // LastUpdatedOn, and add a note whose author is the caller's full name.
        await _client.WorkItem.StatusUpdateAsync(new StatusUpdateRequest { WorkItemID = 600, Status = WorkItemStatus.Resolved, Level = MessageLevel.Warning, Message = "Bearing replaced" });
        var detail = (await _client.WorkItem.DetailAsync(600)).WorkItemDetailData;
        Assert.Equal(WorkItemStatus.Resolved, detail.Status);
        Assert.Equal(MessageLevel.Warning, detail.Level);
        Assert.NotNull(detail.LastUpdatedOn);
        Assert.Contains(detail.Notes, n => n.Message == "Bearing replaced" && n.CreatedBy == "Anna Berg");

        // Once resolved, item 600 shows under Resolved for project 10 and drops out of Anna's New
        // list.
        var resolved = await _client.WorkItem.AllByProjectAsync(new AllByProjectRequest { ProjectID = 10, AllowedStatus = [WorkItemStatus.Resolved] });
        Assert.Equal(600, Assert.Single(resolved.WorkItems).ID);
        Assert.Empty((await _client.WorkItem.AllByUserAsync(new AllByUserRequest { AllowedStatus = [WorkItemStatus.New] })).WorkItems);
    }

    [Fact]
    public async Task Alert()
    {
        // Subscribes both alerts and then removes 101, so the subscriptions hold only custom alert
        // 100 and no group member alert.
        await _client.Alert.AppSubscribeAsync(new AppSubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 100 });
        await _client.Alert.AppSubscribeAsync(new AppSubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 101 });
        await _client.Alert.AppUnsubscribeAsync(new AppUnsubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 101 });
        var subscriptions = await _client.Alert.AllSubscriptionsAsync(RegistrationToken);
        Assert.Equal(100, Assert.Single(subscriptions.CustomAlerts).ID);
        Assert.Empty(subscriptions.GroupMemberAlerts);

        // Project 10 has the single asset group 200, whose assets are 300 and 301 in that order.
        Assert.Equal(200, Assert.Single(await _client.Alert.GetAssetGroupsForProject(10)).ID);
        Assert.Equal([300L, 301L], (await _client.Alert.GetAssetsForGroupsAsset(200)).Select(a => a.AssetID));
    }

    [Fact]
    public async Task AssetSubscription()
    {
        // Subscribing asset 300 marks all of its events as subscribed but none of those of asset
        // 301.
        await _client.AssetSubscription.AppSubscribeAssetAsync(10, new AppSubscribeRequest { RegistrationToken = RegistrationToken, AssetID = 300 });
        Assert.All(await _client.EventNotification.GetAllAssetEvents(300, 10, RegistrationToken), e => Assert.True(e.Subscribed));
        Assert.All(await _client.EventNotification.GetAllAssetEvents(301, 10, RegistrationToken), e => Assert.False(e.Subscribed));

        // Subscribing the whole group 200 then marks the events of asset 301 as subscribed as
        // well, so a group subscription covers the group's assets.
        await _client.AssetSubscription.AppSubscribeAssetGroupAsync(10, new AppSubscribeRequest { RegistrationToken = RegistrationToken, AssetGroupID = 200 });
        Assert.All(await _client.EventNotification.GetAllAssetEvents(301, 10, RegistrationToken), e => Assert.True(e.Subscribed));

        // Both subscriptions have to go before no event of group 200 shows as subscribed.
        await _client.AssetSubscription.AppUnsubscribeAssetGroupAsync(10, new AppUnsubscribeRequest { RegistrationToken = RegistrationToken, AssetGroupID = 200 });
        await _client.AssetSubscription.AppUnsubscribeAssetAsync(10, new AppUnsubscribeRequest { RegistrationToken = RegistrationToken, AssetID = 300 });
        Assert.All(await _client.EventNotification.GetAllAssetGroupEvents(200, 10, RegistrationToken), e => Assert.False(e.Subscribed));
    }

    [Fact]
    public async Task EventNotification()
    {
        // The notification ID travels in the AlertID field of the request.
        await _client.EventNotification.AppSubscribeAsync(new AppSubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 401 });
        var rows = await _client.EventNotification.GetAllSubscribedNotifications(10, RegistrationToken);
        // Project 10 has four event notifications, and only 401 is subscribed.
        Assert.Equal(4, rows.Count);
        Assert.All(rows, r => Assert.Equal(r.EventNotificationID == 401, r.Subscribed));

        await _client.EventNotification.AppUnsubscribeAsync(new AppUnsubscribeRequest { RegistrationToken = RegistrationToken, AlertID = 401 });
        Assert.All(await _client.EventNotification.GetAllAssetGroupEvents(200, 10, RegistrationToken), e => Assert.False(e.Subscribed));
    }

    [Fact]
    public async Task AppRegistrationToken()
    {
        await _client.AppRegistrationToken.ActivateAsync(new ActivateRequest { RegistrationToken = "old-device" });
        await _client.Alert.AppSubscribeAsync(new AppSubscribeRequest { RegistrationToken = "old-device", AlertID = 100 });
        // Updating the token is expected to move its subscriptions to the new token and leave none
        // under the old one.
        await _client.AppRegistrationToken.UpdateAsync(new UpdateRequest { OldRegistrationToken = "old-device", NewRegistrationToken = "new-device" });
        Assert.Single((await _client.Alert.AllSubscriptionsAsync("new-device")).CustomAlerts);
        Assert.Empty((await _client.Alert.AllSubscriptionsAsync("old-device")).CustomAlerts);

        // After deactivation the token's subscriptions are no longer reported.
        await _client.AppRegistrationToken.DeactivateAsync(new DeactivateRequest { RegistrationToken = "new-device" });
        Assert.Empty((await _client.Alert.AllSubscriptionsAsync("new-device")).CustomAlerts);
    }

    [Fact]
    public async Task Authorization()
    {
        // Making project 11 the current project is expected to show up as the default project in
        // the authorization info; Anna has two projects.
        await _client.Project.ChangeProject(new ChangeProject { ProjectID = 11 });
        var info = await _client.Authorization.GetAuthorizationInfo();
        Assert.Equal("anna@example.com", info.CurrentUser.Email);
        Assert.Equal(11, info.DefaultProject.ID);
        Assert.Equal(2, info.AmountOfProjects);
    }

    [Fact]
    public async Task Gateway()
    {
        // Requests the encryption key for a gateway serial number and a BLE instance ID.
        async Task<byte[]> KeyAsync(string serial, byte[] instance) =>
            (await _client.Gateway.CreateBleEncryptionKeyAsync(new CreateBleEncryptionKeyRequest { SerialNumber = serial, BleInstanceId = instance })).Key;

        // The key is the same for the same serial and instance, and differs when either one
        // changes. An unknown serial makes the call fail.
        Assert.Equal(await KeyAsync("GW-0001", [1, 2]), await KeyAsync("GW-0001", [1, 2]));
        Assert.NotEqual(await KeyAsync("GW-0001", [1, 2]), await KeyAsync("GW-0001", [1, 3]));
        Assert.NotEqual(await KeyAsync("GW-0001", [1, 2]), await KeyAsync("GW-0002", [1, 2]));
        await Assert.ThrowsAsync<HttpRequestException>(() => KeyAsync("GW-UNKNOWN", [1, 2]));
    }

    [Fact]
    public async Task Gateways()
    {
        // Returns the IDs of the gateways listed for the given tunnel status filter.
        async Task<long[]> IdsAsync(GatewaysReadListTunnelStatus status) => (await _client.Gateways.ReadListAsync(status)).Gateways.Select(g => g.ID).ToArray();

        Assert.Equal([500L, 501L, 502L], (await _client.Gateways.ReadListAsync()).Gateways.Select(g => g.ID));
        // Online matches 500 and 501. Adding Realtime narrows the result to 500, so a combined
        // filter returns only gateways with every flag. None matches 502 alone.
        Assert.Equal(new[] { 500L, 501L }, await IdsAsync(GatewaysReadListTunnelStatus.Online));
        Assert.Equal(new[] { 500L }, await IdsAsync(GatewaysReadListTunnelStatus.Online | GatewaysReadListTunnelStatus.Realtime));
        Assert.Equal(new[] { 502L }, await IdsAsync(GatewaysReadListTunnelStatus.None));
        // Filtering by company 1 still lists gateway 501, together with the name of the company
        // that owns it.
        Assert.Equal("North Water Utility", Assert.Single((await _client.Gateways.ReadListAsync(companyId: 1)).Gateways, g => g.ID == 501).OwnerCompanyName);
        Assert.Equal("North Water Utility", Assert.Single((await _client.Gateways.ReadCompaniesAsync(GatewaysReadListTunnelStatus.Online)).Companies).Name);
        Assert.Equal("GW-0001", (await _client.Gateways.ReadSettingsAsync(500)).SerialNumber);
        Assert.Equal("Harbor Energy", (await _client.Gateways.ReadOwningCompanyAsync("GW-0003")).Name);
        // An ID with no gateway makes the call fail.
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.Gateways.ReadSettingsAsync(999));
    }

    [Fact]
    public async Task CallWithoutTokenIsRefused()
    {
        // Without a token the server answers 401, which reaches the caller as the StatusCode of an
        // HttpRequestException.
        var exception = await Assert.ThrowsAsync<HttpRequestException>(() => _stub.AnonymousClient().Project.AllAsync());
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, exception.StatusCode);

        // A malformed user agent fails with its own error, not a null request.
        var badAgent = new InternalApiClient(new InternalUris(_stub.Url, _stub.Url), new ServiceConfigProvider { UserAgent = "Renvano.Tests (unclosed" });
        await Assert.ThrowsAsync<FormatException>(() => badAgent.Project.AllAsync());
    }
}
