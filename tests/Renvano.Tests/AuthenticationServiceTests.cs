using Microsoft.AspNetCore.Builder;
using Renvano.Common.Internal.Api.Contracts.Account;
using Renvano.Common.Internal.Authentication;
using Renvano.Common.Internal.Authentication.Models;

namespace Renvano.Tests;

[Collection("stub")]
public class AuthenticationServiceTests
{
    /// <summary>
    /// Upper bound for every wait on background refresh work, so a refresh that never happens fails
    /// the test instead of hanging it.
    /// </summary>
    private static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);
    private readonly StubFixture _stub;

    public AuthenticationServiceTests(StubFixture stub)
    {
        _stub = stub;
    }

    /// <summary>
    /// Signs in through the anonymous client, without any service, and packs the returned tokens
    /// into the CurrentUserData a storage would hold, so a test can seed NewService with a stored
    /// user.
    /// </summary>
    private async Task<CurrentUserData> SignedInUserAsync()
    {
        var response = await _stub.AnonymousClient().Account.LoginUserAsync(new LoginUserRequest { Email = "anna@example.com", Password = "anna-pass" });
        return new CurrentUserData { Email = "anna@example.com", Token = response.Token, RefreshToken = response.RefreshToken, TokenValidUntil = response.TokenValidUntil };
    }

    [Fact]
    public async Task SignInWithPassword()
    {
        var (service, storage, _) = _stub.NewService();
        var loggedIn = false;
        // The handler is attached before sign-in so that the event raised during LoginUserAsync is
        // seen.
        service.LoggedIn += (_, _) => loggedIn = true;

        Assert.Equal(LoginStatusCode.Success, await service.LoginUserAsync("anna@example.com", "anna-pass"));
        Assert.Equal(AuthenticationState.Authenticated, service.AuthenticationState);
        Assert.True(loggedIn);
        Assert.Equal("anna@example.com", storage.User!.Email);
        Assert.False(string.IsNullOrEmpty(storage.User.Token));

        // A second service with its own storage, so the rejected attempt starts empty and not from
        // the first service's signed-in state.
        var (rejected, rejectedStorage, _) = _stub.NewService();
        Assert.Equal(LoginStatusCode.InvalidCredentials, await rejected.LoginUserAsync("anna@example.com", "wrong"));
        Assert.Equal(AuthenticationState.NotAuthenticated, rejected.AuthenticationState);
        Assert.Null(rejectedStorage.User);
    }

    [Fact]
    public async Task SignInWithTwoFactor()
    {
        var (service, storage, _) = _stub.NewService();
        // Sending a code before any password step has asked for one is expected to throw.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.LoginWith2faAsync("246810"));

        Assert.Equal(LoginStatusCode.TwoFactorRequired, await service.LoginUserAsync("ben@example.com", "ben-pass"));
        Assert.Equal(AuthenticationState.NotAuthenticated, service.AuthenticationState);
        // A wrong code gives InvalidCredentials but leaves the two-factor step open, so the right
        // code on the next line still succeeds.
        Assert.Equal(LoginStatusCode.InvalidCredentials, await service.LoginWith2faAsync("000000"));
        Assert.Equal(LoginStatusCode.Success, await service.LoginWith2faAsync("246810"));
        Assert.Equal(AuthenticationState.Authenticated, service.AuthenticationState);
        Assert.Equal("ben@example.com", storage.User!.Email);
    }

    [Fact]
    public async Task ResumeStoredUser()
    {
        // The service starts from a stored user whose tokens are still valid, so InitializeAsync
        // alone should authenticate it.
        var (service, _, _) = _stub.NewService(await SignedInUserAsync());

        await service.InitializeAsync();
        Assert.Equal(AuthenticationState.Authenticated, service.AuthenticationState);
        // Initializing a second time is expected to throw.
        await Assert.ThrowsAsync<InvalidOperationException>(service.InitializeAsync);
    }

    [Fact]
    public async Task RefreshKeepsTokenFresh()
    {
        // Refresh is scheduled 3 minutes before expiry, so a 181 s lifetime refreshes after 1 s.
        var shortLived = await StubFixture.StartAsync("--tokenLifetimeSeconds", "181");
        // The short-lived server is disposed at the end of this block, and the later steps use the
        // shared server.
        await using (shortLived)
        {
            var (service, storage, _) = shortLived.NewService();
            await service.LoginUserAsync("anna@example.com", "anna-pass");
            var first = storage.User!.Token;
            // Polls every 100 ms until the stored token changes or Patience runs out; the
            // assertion after the loop then tells whether a refresh happened.
            var deadline = DateTime.UtcNow + Patience;
            while (storage.User?.Token == first && DateTime.UtcNow < deadline)
                await Task.Delay(100);
            Assert.NotEqual(first, storage.User?.Token);
            await service.LogoutAsync();
        }

        var expired = await SignedInUserAsync();
        // The access token is made to look expired a minute ago while its refresh token is still
        // live, so resuming has to refresh before it can hand out a token.
        expired.TokenValidUntil = DateTime.UtcNow.AddMinutes(-1);
        var (resumed, resumedStorage, _) = _stub.NewService(expired);
        await resumed.InitializeAsync();
        // Passing true asks for a token that is required, so the call waits for the refresh;
        // WaitAsync bounds that wait by Patience.
        var token = await resumed.GetAuthenticationTokenWithWaitAsync(true).WaitAsync(Patience);
        Assert.NotNull(token);
        Assert.NotEqual(expired.Token, token);
        Assert.Equal(token, resumedStorage.User!.Token);

        // A refresh token the server never issued, so the refresh fails and no token can be given.
        var (rejected, _, _) = _stub.NewService(new CurrentUserData
        {
            Email = "anna@example.com", Token = "old", RefreshToken = "not-issued", TokenValidUntil = DateTime.UtcNow.AddMinutes(-1)
        });
        await rejected.InitializeAsync();
        Assert.Null(await rejected.GetAuthenticationTokenWithWaitAsync(true).WaitAsync(Patience));
    }

    [Fact]
    public async Task SignOut()
    {
        var (service, storage, client) = _stub.NewService();
        var loggedOut = false;
        service.LoggedOut += (_, _) => loggedOut = true;
        await service.LoginUserAsync("anna@example.com", "anna-pass");
        // Kept so that, after sign-out, the test can show the server itself no longer accepts this
        // refresh token.
        var refreshToken = storage.User!.RefreshToken;

        Assert.True(await service.LogoutAsync());
        Assert.Null(storage.User);
        Assert.True(loggedOut);
        var refresh = await client.Account.LoginRefreshAsync(new LoginRefreshRequest { Email = "anna@example.com", RefreshToken = refreshToken });
        Assert.Equal(LoginStatusCode.InvalidCredentials, refresh.StatusCode);

        // A refresh whose answer arrives after sign-out does not sign the user back in.
        var refreshAnswered = new TaskCompletionSource();
        var release = new TaskCompletionSource();
        // For paths ending in /loginrefresh, the middleware runs the route into a MemoryStream,
        // signals refreshAnswered, then holds the answer until release completes and only then
        // copies it to the real body. All other paths pass straight through. With a 181 s
        // lifetime, the first refresh comes about 1 s after sign-in.
        var held = await StubFixture.StartAsync(app => app.Use(async (context, next) =>
        {
            if (!context.Request.Path.Value!.EndsWith("/loginrefresh"))
            {
                await next();
                return;
            }
            var body = context.Response.Body;
            context.Response.Body = new MemoryStream();
            await next();
            refreshAnswered.TrySetResult();
            await release.Task;
            context.Response.Body.Position = 0;
            await context.Response.Body.CopyToAsync(body);
            context.Response.Body = body;
        }), "--tokenLifetimeSeconds", "181");
        await using (held)
        {
            var (refreshing, refreshingStorage, _) = held.NewService();
            await refreshing.LoginUserAsync("anna@example.com", "anna-pass");
            // Waits until the server has produced the refresh answer, then signs out while that
            // answer is still held back.
            await refreshAnswered.Task.WaitAsync(Patience);
            await refreshing.LogoutAsync();
            release.SetResult();
            // Gives the released answer a second to reach the service before checking that it
            // stayed signed out.
            await Task.Delay(1000);
            Assert.Equal(AuthenticationState.NotAuthenticated, refreshing.AuthenticationState);
            Assert.Null(refreshingStorage.User);
        }
    }
}
