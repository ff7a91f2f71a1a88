using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Renvano.Common.Api.Client;
using Renvano.Common.Internal.Api.Client;
using Renvano.Common.Internal.Api.Contracts;
using Renvano.Common.Internal.Authentication;
using Renvano.Common.Internal.Authentication.Models;
using Stubs.Server;

namespace Renvano.Tests;

/// <summary>
/// The stand-in server on a free loopback port; the tests of the "stub" collection share one.
/// </summary>
public sealed class StubFixture : IAsyncLifetime
{
    private WebApplication? _app;

    public string Url { get; private set; } = "";
    public StubState State => _app!.Services.GetRequiredService<StubState>();

    public static Task<StubFixture> StartAsync(params string[] args) => StartAsync(null, args);

    /// <summary>
    /// With configure, a test adds its own middleware in front of the stand-in's routes.
    /// </summary>
    public static async Task<StubFixture> StartAsync(Action<WebApplication>? configure, params string[] args)
    {
        var fixture = new StubFixture();
        await fixture.StartCoreAsync(args, configure);
        return fixture;
    }

    Task IAsyncLifetime.InitializeAsync() => StartCoreAsync([], null);

    private async Task StartCoreAsync(string[] args, Action<WebApplication>? configure)
    {
        _app = StubServer.Build(["--urls", "http://127.0.0.1:0", .. args]);
        configure?.Invoke(_app);
        await _app.StartAsync();
        Url = _app.Urls.First();
    }

    public async Task DisposeAsync() => await _app!.DisposeAsync();

    /// <summary>
    /// An AuthenticationService wired as a caller wires it: its API client asks it for tokens.
    /// </summary>
    public (AuthenticationService Service, MemoryStorage Storage, InternalApiClient Client) NewService(CurrentUserData? storedUser = null)
    {
        var storage = new MemoryStorage { User = storedUser };
        var configProvider = new ServiceConfigProvider();
        var client = new InternalApiClient(new InternalUris(Url, Url), configProvider);
        configProvider.Service = new AuthenticationService(storage, client);
        return (configProvider.Service, storage, client);
    }

    /// <summary>
    /// A client that sends no token, for the sign-in routes.
    /// </summary>
    public InternalApiClient AnonymousClient() => new(new InternalUris(Url, Url), null!);
}

[CollectionDefinition("stub")]
public class StubCollection : ICollectionFixture<StubFixture>
{
}

public class MemoryStorage : IAuthenticationStorage
{
    public CurrentUserData? User { get; set; }

    public Task<CurrentUserData?> LoadCurrentUserAsync() => Task.FromResult(User);

    public Task<bool> StoreCurrentUserAsync(CurrentUserData currentUser)
    {
        User = currentUser;
        return Task.FromResult(true);
    }

    public Task<bool> ClearCurrentUserAsync()
    {
        User = null;
        return Task.FromResult(true);
    }
}

public class ServiceConfigProvider : IApiClientConfigProvider
{
    public AuthenticationService? Service { get; set; }

    public string UserAgent { get; set; } = "Renvano.Tests";

    public Task<string?>? GetUserAgentAsync() => Task.FromResult<string?>(UserAgent);

    public Task<string?>? GetAuthenticationTokenAsync(bool isTokenRequired) => Service!.GetAuthenticationTokenWithWaitAsync(isTokenRequired);
}
