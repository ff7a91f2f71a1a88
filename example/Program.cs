// Example: signs a user in, lists their projects and work items, and opens a TCP tunnel to a gateway's slave.
// Usage: dotnet run --project example -- <url> <email> <password> <gateway serial> <slave id> <local port> [two-factor code]
using Renvano.Common.Api.Client;
using Renvano.Common.Internal.Api.Client;
using Renvano.Common.Internal.Api.Contracts;
using Renvano.Common.Internal.Api.Contracts.Account;
using Renvano.Common.Internal.Api.Contracts.Enums;
using Renvano.Common.Internal.Api.Contracts.WorkItem;
using Renvano.Common.Internal.Authentication;
using Renvano.Common.Internal.Authentication.Models;
using Renvano.GatewayTunnel.Digger.Core;
using Renvano.GatewayTunnel.Digger.Core.Logger;

if (args.Length < 6)
{
    Console.Error.WriteLine("Usage: <url> <email> <password> <gateway serial> <slave id> <local port> [two-factor code]");
    // Exit code 2 means too few arguments; a failed sign-in below exits with 1 instead.
    return 2;
}
// The port must parse as an integer, because int.Parse throws otherwise, and this happens before
// any network call.
var (url, email, password, gateway, slaveId, port) = (args[0], args[1], args[2], args[3], args[4], int.Parse(args[5]));

var configProvider = new ConfigProvider();
var client = new InternalApiClient(new InternalUris(url, url), configProvider);
var service = new AuthenticationService(new MemoryStorage(), client);
// The client and the service need each other, so Service is set only after both exist, and it must
// be set before the first client call that asks for a token.
configProvider.Service = service;

var status = await service.LoginUserAsync(email, password);
// The code is tried only when the server asks for it and a seventh argument exists; otherwise
// status stays TwoFactorRequired and the check below exits with 1.
if (status == LoginStatusCode.TwoFactorRequired && args.Length > 6)
    status = await service.LoginWith2faAsync(args[6]);
Console.WriteLine($"Sign-in: {status}");
if (status != LoginStatusCode.Success)
    return 1;

foreach (var project in (await client.Project.AllAsync()).Projects)
    Console.WriteLine($"Project {project.ID}: {project.Name}{(project.Favorite ? " (favorite)" : "")}");
// Listing every WorkItemStatus value keeps any work item from being filtered out by its status.
var workItems = await client.WorkItem.AllByUserAsync(new AllByUserRequest { AllowedStatus = Enum.GetValues<WorkItemStatus>().ToList() });
foreach (var workItem in workItems.WorkItems)
    Console.WriteLine($"Work item {workItem.ID}: {workItem.Title} [{workItem.Status}] in {workItem.ProjectName}");

// The tunnel asks for a token through this delegate, with isTokenRequired set to true, which is
// the same call ConfigProvider makes for the API client.
Func<Task<string?>> tokenProvider = () => service.GetAuthenticationTokenWithWaitAsync(true);
await using (var transceiver = new TcpTransceiver(gateway, slaveId, tokenProvider, port))
{
    transceiver.OnConnectionError += ex => Console.WriteLine($"Tunnel error: {ex.Message}");
    await transceiver.StartAsync();
    // The null-forgiving operator relies on the sign-in above having succeeded, so a token is
    // expected here.
    ApplicationLogger.LogMessage((await tokenProvider())!, Constants.Tunnel.TunnelOpened);
    Console.WriteLine($"Listening on port {port} for slave {slaveId} on {gateway}; press Enter to stop.");
    // This blocks until Enter is pressed or input ends, and then await using disposes the
    // transceiver before the logout below.
    Console.ReadLine();
}

await service.LogoutAsync();
return 0;

/// <summary>Hands the API client the signed-in user's token.</summary>
class ConfigProvider : IApiClientConfigProvider
{
    /// <summary>
    /// GetAuthenticationTokenAsync dereferences this with !, so a token request made before it is
    /// set throws NullReferenceException.
    /// </summary>
    public AuthenticationService? Service { get; set; }

    public Task<string?>? GetUserAgentAsync() => Task.FromResult<string?>("Renvano.Example");

    public Task<string?>? GetAuthenticationTokenAsync(bool isTokenRequired) => Service!.GetAuthenticationTokenWithWaitAsync(isTokenRequired);
}

/// <summary>Keeps the signed-in user for this run only.</summary>
class MemoryStorage : IAuthenticationStorage
{
    /// <summary>
    /// The user is held only in memory, so each run starts signed out.
    /// </summary>
    private CurrentUserData? _currentUser;

    public Task<CurrentUserData?> LoadCurrentUserAsync() => Task.FromResult(_currentUser);

    /// <summary>
    /// Storing replaces any earlier user and always reports success.
    /// </summary>
    public Task<bool> StoreCurrentUserAsync(CurrentUserData currentUser)
    {
        _currentUser = currentUser;
        return Task.FromResult(true);
    }

    public Task<bool> ClearCurrentUserAsync()
    {
        _currentUser = null;
        return Task.FromResult(true);
    }
}
