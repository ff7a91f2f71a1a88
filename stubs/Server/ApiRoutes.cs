// Stand-in for the internal API: every answer is computed from the in-memory state; not the real service.
using System.Security.Cryptography;
using System.Text;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.AppRegistrationToken;
using Renvano.Common.Internal.Api.Contracts.Asset;
using Renvano.Common.Internal.Api.Contracts.Authorization;
using Renvano.Common.Internal.Api.Contracts.Enums;
using Renvano.Common.Internal.Api.Contracts.Events;
using Renvano.Common.Internal.Api.Contracts.Gateway;
using Renvano.Common.Internal.Api.Contracts.Models;
using Renvano.Common.Internal.Api.Contracts.Project;
using Renvano.Common.Internal.Api.Contracts.User;
using Renvano.Common.Internal.Api.Contracts.V1_0.Gateways;
using Renvano.Common.Internal.Api.Contracts.WorkItem;
using static Stubs.Server.StubServer;

namespace Stubs.Server;

public static class ApiRoutes
{
    public static void Map(RouteGroupBuilder api, StubState s)
    {
        var data = s.Data;
        bool Sees(HttpContext c, long projectId) => Caller(c).ProjectIds.Contains(projectId) && data.Projects.Any(p => p.Id == projectId);
        ProjectData ToProjectData(StubProject p, StubUser user) => new()
        {
            ID = p.Id,
            Name = p.Name,
            CompanyName = data.Companies.FirstOrDefault(c => c.Id == p.CompanyId)?.Name,
            IsActive = p.IsActive,
            Favorite = user.FavoriteProjectIds.Contains(p.Id)
        };
        List<AlertData> Alerts(IEnumerable<StubAlert> alerts, bool groupMember, string? registrationToken) => alerts
            .Where(a => a.GroupMember == groupMember)
            .Select(a => new AlertData
            {
                ID = a.Id,
                Name = a.Name,
                IsActive = a.IsActive,
                AllowCalculusAppSubscribe = a.AllowAppSubscribe,
                IsCalculusAppSubscribed = string.IsNullOrEmpty(registrationToken) ? null : s.ActiveRegistration(registrationToken)?.Alerts.Contains(a.Id) == true
            }).ToList();

        // Project
        api.MapGet("/project/all", (HttpContext c) => new AllResponse
        {
            Projects = data.Projects.Where(p => Sees(c, p.Id)).Select(p => ToProjectData(p, Caller(c))).ToList()
        });
        api.MapGet("/project/allalerts", (HttpContext c, long projectID, string? appRegistrationToken) =>
        {
            if (!Sees(c, projectID))
                return Results.NotFound();
            var alerts = data.Alerts.Where(a => a.ProjectId == projectID).ToList();
            return Results.Ok(new AllAlertsResponse { CustomAlerts = Alerts(alerts, false, appRegistrationToken), GroupMemberAlerts = Alerts(alerts, true, appRegistrationToken) });
        });
        api.MapPost("/project/changeproject", (HttpContext c, ChangeProject request) =>
        {
            if (!Sees(c, request.ProjectID))
                return Results.NotFound();
            Caller(c).DefaultProjectId = request.ProjectID;
            return Results.Ok();
        });
        api.MapPost("/project/favoriteproject", (HttpContext c, FavoriteProject request) =>
        {
            if (!Sees(c, request.ProjectID))
                return Results.NotFound();
            Caller(c).FavoriteProjectIds.Remove(request.ProjectID);
            if (request.Favorite)
                Caller(c).FavoriteProjectIds.Add(request.ProjectID);
            return Results.Ok();
        });

        // WorkItem
        WorkItemData ToWorkItemData(StubWorkItem w) => new()
        {
            ID = w.Id,
            Title = w.Title,
            ProjectName = data.Projects.FirstOrDefault(p => p.Id == w.ProjectId)?.Name,
            Level = w.Level,
            Status = w.Status,
            CreatedBy = w.CreatedBy,
            AssignedTo = data.Users.FirstOrDefault(u => u.Id == w.AssignedToUserId)?.FullName,
            CreatedOn = w.CreatedOn,
            LastUpdatedOn = w.LastUpdatedOn
        };
        List<WorkItemData> AssignedTo(HttpContext c, List<WorkItemStatus>? allowedStatus, long? projectId) => data.WorkItems
            .Where(w => w.AssignedToUserId == Caller(c).Id && (projectId == null || w.ProjectId == projectId)
                && (allowedStatus == null || allowedStatus.Contains(w.Status)))
            .Select(ToWorkItemData).ToList();
        StubWorkItem? VisibleWorkItem(HttpContext c, long? id) => data.WorkItems.FirstOrDefault(w => w.Id == id && Sees(c, w.ProjectId));

        api.MapPost("/workitem/allbyuser", (HttpContext c, AllByUserRequest request) =>
            new AllByUserResponse { WorkItems = AssignedTo(c, request.AllowedStatus, null) });
        api.MapPost("/workitem/allbyproject", (HttpContext c, AllByProjectRequest request) =>
            new AllByProjectResponse { WorkItems = AssignedTo(c, request.AllowedStatus, request.ProjectID) });
        api.MapGet("/workitem/detail", (HttpContext c, long? workItemID) =>
        {
            var w = VisibleWorkItem(c, workItemID);
            if (w == null)
                return Results.NotFound();
            var summary = ToWorkItemData(w);
            return Results.Ok(new DetailResponse
            {
                WorkItemDetailData = new WorkItemDetailData
                {
                    ID = w.Id, Title = w.Title, ProjectName = summary.ProjectName, Description = w.Description, Location = w.Location,
                    Notes = w.Notes, Level = w.Level, Status = w.Status, CreatedBy = w.CreatedBy, AssignedTo = summary.AssignedTo,
                    CreatedOn = w.CreatedOn, LastUpdatedOn = w.LastUpdatedOn
                }
            });
        });
        api.MapPost("/workitem/statusupdate", (HttpContext c, StatusUpdateRequest request) =>
        {
            var w = VisibleWorkItem(c, request.WorkItemID);
            if (w == null)
                return Results.NotFound();
            w.Status = request.Status;
            w.Level = request.Level;
            w.LastUpdatedOn = DateTimeOffset.UtcNow;
            w.Notes.Add(new WorkItemNoteData { ID = s.NextNoteId(), Message = request.Message, CreatedBy = Caller(c).FullName, CreatedOn = w.LastUpdatedOn.Value });
            return Results.Ok(new StatusUpdateResponse());
        });

        // Alert and assets
        api.MapGet("/alert/allsubscriptions", (HttpContext c, string appRegistrationToken) =>
        {
            var subscribed = data.Alerts.Where(a => Sees(c, a.ProjectId) && s.ActiveRegistration(appRegistrationToken)?.Alerts.Contains(a.Id) == true).ToList();
            return new AllSubscriptionsResponse { CustomAlerts = Alerts(subscribed, false, appRegistrationToken), GroupMemberAlerts = Alerts(subscribed, true, appRegistrationToken) };
        });
        api.MapPost("/alert/app/subscribe", (HttpContext c, AppSubscribeRequest request) =>
            Subscribe(data.Alerts.Any(a => a.Id == request.AlertID && Sees(c, a.ProjectId)), r => r.Alerts, request.RegistrationToken, request.AlertID, true));
        api.MapPost("/alert/app/unsubscribe", (HttpContext c, AppSubscribeRequest request) =>
            Subscribe(data.Alerts.Any(a => a.Id == request.AlertID && Sees(c, a.ProjectId)), r => r.Alerts, request.RegistrationToken, request.AlertID, false));
        api.MapGet("/asset/getassetgroupsforproject/{projectID}", (HttpContext c, long projectID) => !Sees(c, projectID)
            ? Results.NotFound()
            : Results.Ok(data.AssetGroups.Where(g => g.ProjectId == projectID)
                .Select(g => new AssetGroup { ID = g.Id, AssetTypeID = g.AssetTypeId, Name = g.Name, Settings = g.Settings, Status = ActivityStatus.Active }).ToList()));
        api.MapGet("/asset/getassetsforgroupsasset/{groupAssetId}", (HttpContext c, long groupAssetId) => !data.AssetGroups.Any(g => g.Id == groupAssetId && Sees(c, g.ProjectId))
            ? Results.NotFound()
            : Results.Ok(data.Assets.Where(a => a.GroupId == groupAssetId)
                .Select(a => new ProjectAssetV2 { ID = a.ProjectAssetId, ProjectID = a.ProjectId, AssetID = a.Id, Name = a.Name, DashboardUrl = a.DashboardUrl }).ToList()));

        // AssetSubscription: the token follows every event of that asset or group in that project.
        foreach (var (path, group, subscribe) in new[]
                 {
                     ("subscribetoasset", false, true), ("unsubscribefromasset", false, false),
                     ("subscribetoassetgroup", true, true), ("unsubscribefromassetgroup", true, false)
                 })
        {
            api.MapPost($"/assetsubscription/{path}/{{projectId}}", (HttpContext c, long projectId, AppSubscribeRequest request) => group
                ? Subscribe(Sees(c, projectId) && data.AssetGroups.Any(g => g.Id == request.AssetGroupID && g.ProjectId == projectId), r => r.AssetGroups, request.RegistrationToken, request.AssetGroupID, subscribe)
                : Subscribe(Sees(c, projectId) && data.Assets.Any(a => a.Id == request.AssetID && a.ProjectId == projectId), r => r.Assets, request.RegistrationToken, request.AssetID, subscribe));
        }

        // EventNotification: the notification's id travels in AlertID.
        bool EventSubscribed(string? token, StubEventNotification n, long assetId, long groupId) => s.ActiveRegistration(token) is { } r
            && (r.EventNotifications.Contains(n.Id) || r.Assets.Contains(assetId) || r.AssetGroups.Contains(groupId));
        List<EventNotificationData> Events(long projectId, string? token, long assetId, long groupId) => data.EventNotifications
            .Where(n => n.ProjectId == projectId)
            .Select(n => new EventNotificationData { ID = n.Id, EventNotificationID = n.Id, ProjectID = n.ProjectId, Subject = n.Subject, AutoIncludeAll = n.AutoIncludeAll, Subscribed = EventSubscribed(token, n, assetId, groupId) })
            .ToList();

        api.MapGet("/eventnotifications/allappsubscriptions/{projectId}", (HttpContext c, long projectId, string? appRegistrationToken) => !Sees(c, projectId)
            ? Results.NotFound()
            : Results.Ok((from n in data.EventNotifications.Where(n => n.ProjectId == projectId)
                          from a in data.Assets.Where(a => a.ProjectId == projectId)
                          let g = data.AssetGroups.FirstOrDefault(g => g.Id == a.GroupId)
                          select new EventNotificationAssetDto
                          {
                              EventDefinitionID = n.EventDefinitionId, EventDefinitionName = n.EventDefinitionName, ProjectID = projectId,
                              ProjectAssetID = a.ProjectAssetId, AssetID = a.Id, AssetName = a.Name, AssetGroupID = a.GroupId, AssetGroupName = g?.Name,
                              AssetTypeID = g?.AssetTypeId ?? 0, EventNotificationID = n.Id, Subject = n.Subject,
                              Subscribed = EventSubscribed(appRegistrationToken, n, a.Id, a.GroupId)
                          }).ToList()));
        api.MapGet("/eventnotifications/getallassetevents/{assetId}/{projectId}", (HttpContext c, long assetId, long projectId, string? appRegistrationToken) =>
            data.Assets.FirstOrDefault(a => a.Id == assetId && a.ProjectId == projectId && Sees(c, projectId)) is { } asset
                ? Results.Ok(Events(projectId, appRegistrationToken, asset.Id, asset.GroupId))
                : Results.NotFound());
        api.MapGet("/eventnotifications/getallassetgroupevents/{assetGroupId}/{projectId}", (HttpContext c, long assetGroupId, long projectId, string? appRegistrationToken) =>
            data.AssetGroups.Any(g => g.Id == assetGroupId && g.ProjectId == projectId && Sees(c, projectId))
                ? Results.Ok(Events(projectId, appRegistrationToken, 0, assetGroupId))
                : Results.NotFound());
        api.MapPost("/eventnotifications/appsubscribe", (HttpContext c, AppSubscribeRequest request) =>
            Subscribe(data.EventNotifications.Any(n => n.Id == request.AlertID && Sees(c, n.ProjectId)), r => r.EventNotifications, request.RegistrationToken, request.AlertID, true));
        api.MapPost("/eventnotifications/appunsubscribe", (HttpContext c, AppSubscribeRequest request) =>
            Subscribe(data.EventNotifications.Any(n => n.Id == request.AlertID && Sees(c, n.ProjectId)), r => r.EventNotifications, request.RegistrationToken, request.AlertID, false));

        IResult Subscribe(bool found, Func<StubRegistration, HashSet<long>> set, string? registrationToken, long id, bool subscribe)
        {
            if (!found || string.IsNullOrEmpty(registrationToken))
                return Results.NotFound();
            var ids = set(s.Registration(registrationToken));
            if (subscribe)
                ids.Add(id);
            else
                ids.Remove(id);
            return Results.Ok(new AppSubscribeResponse());
        }

        // AppRegistrationToken
        api.MapPost("/appregistrationtoken/activate", (ActivateRequest request) =>
        {
            s.Registration(request.RegistrationToken).Active = true;
            return new ActivateResponse();
        });
        api.MapPost("/appregistrationtoken/deactivate", (DeactivateRequest request) =>
        {
            s.Registration(request.RegistrationToken).Active = false;
            return new DeactivateResponse();
        });
        api.MapPost("/appregistrationtoken/update", (UpdateRequest request) =>
        {
            if (!s.Registrations.Remove(request.OldRegistrationToken ?? "", out var registration) || string.IsNullOrEmpty(request.NewRegistrationToken))
                return Results.NotFound();
            s.Registrations[request.NewRegistrationToken] = registration;
            return Results.Ok(new UpdateResponse());
        });

        // Authorization
        api.MapGet("/authorization/getauthorizationinfo", (HttpContext c) =>
        {
            var user = Caller(c);
            var defaultProject = data.Projects.FirstOrDefault(p => p.Id == user.DefaultProjectId);
            return new AuthorizationInfo
            {
                CurrentUser = new UserData
                {
                    ID = user.Id, AspNetUserID = $"user-{user.Id}", FirstName = user.FirstName, LastName = user.LastName, PhoneNumber = user.PhoneNumber,
                    DefaultProjectID = user.DefaultProjectId, DefaultCompanyID = user.CompanyId, Email = user.Email
                },
                DefaultProject = defaultProject == null ? null : ToProjectData(defaultProject, user),
                AmountOfProjects = data.Projects.Count(p => Sees(c, p.Id))
            };
        });

        // Gateway: the key is derived from the serial number and the BLE instance id.
        api.MapPost("/gateway/createbleencryptionkey", (CreateBleEncryptionKeyRequest request) =>
            !data.Gateways.Any(g => g.SerialNumber == request.SerialNumber)
                ? Results.NotFound()
                : Results.Ok(new CreateBleEncryptionKeyResponse
                {
                    Key = SHA256.HashData(Encoding.UTF8.GetBytes(request.SerialNumber).Concat(request.BleInstanceId ?? Array.Empty<byte>()).ToArray())[..16]
                }));

        // V1_0 Gateways
        IEnumerable<StubGateway>? Matching(string? tunnelStatus)
        {
            if (string.IsNullOrEmpty(tunnelStatus))
                return data.Gateways;
            if (!Enum.TryParse<GatewaysReadListTunnelStatus>(tunnelStatus, true, out var status) || status == GatewaysReadListTunnelStatus.Missing)
                return null;
            return data.Gateways.Where(g => status == GatewaysReadListTunnelStatus.None ? g.TunnelStatus == status : g.TunnelStatus.HasFlag(status));
        }
        string? CompanyName(long id) => data.Companies.FirstOrDefault(c => c.Id == id)?.Name;

        api.MapGet("/v1.0/gateways", (string? tunnelStatus, long? companyId) => Matching(tunnelStatus) is { } gateways
            ? Results.Ok(new GatewaysReadListDto
            {
                Gateways = gateways.Where(g => companyId == null || g.CompanyId == companyId)
                    .Select(g => new GatewaysReadListDto.Gateway { ID = g.Id, Name = g.Name, SerialNumber = g.SerialNumber, OwnerCompanyName = CompanyName(g.CompanyId) }).ToList()
            })
            : Results.BadRequest());
        api.MapGet("/v1.0/gateways/companies", (string? tunnelStatus) => Matching(tunnelStatus) is { } gateways
            ? Results.Ok(new CompaniesReadListDto
            {
                Companies = data.Companies.Where(c => gateways.Any(g => g.CompanyId == c.Id)).Select(c => new CompaniesReadListDto.Company { ID = c.Id, Name = c.Name }).ToList()
            })
            : Results.BadRequest());
        api.MapGet("/v1.0/gateways/{id:long}/settings", (long id) => data.Gateways.FirstOrDefault(g => g.Id == id) is { } g
            ? Results.Ok(new GatewayReadSettingsDto { ID = g.Id, SerialNumber = g.SerialNumber, Settings = g.Settings })
            : Results.NotFound());
        api.MapGet("/v1.0/gateways/owningcompany", (string? serialNumber) => data.Gateways.FirstOrDefault(g => g.SerialNumber == serialNumber) is { } g
            ? Results.Ok(new OwningCompanyReadDto { ID = g.CompanyId, Name = CompanyName(g.CompanyId) })
            : Results.NotFound());
    }
}
