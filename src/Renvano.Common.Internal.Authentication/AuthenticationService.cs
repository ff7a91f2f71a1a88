using Renvano.Common.Internal.Api.Client;
using Renvano.Common.Internal.Api.Contracts.Account;
using Renvano.Common.Internal.Authentication.Models;

namespace Renvano.Common.Internal.Authentication;

/// <summary>
/// Coordinates sign-in state, the cached current user and a background token refresh. State changes
/// raise AuthenticationStateChanged, and they can fire from the refresh task's thread.
/// </summary>
public class AuthenticationService
{
    private readonly IAuthenticationStorage _authenticationStorage;
    private InternalApiClient _apiClient;


    public AuthenticationService(IAuthenticationStorage authenticationStorage)
        : this(authenticationStorage, new InternalApiClient())
    { }

    public AuthenticationService(IAuthenticationStorage authenticationStorage, InternalApiClient apiClient)
    {
        _authenticationStorage = authenticationStorage;
        _apiClient = apiClient;
    }

    /// <summary>
    /// Serializes InitializeAsync calls. _isInitialized is set once the first call has resumed, so
    /// a later call throws.
    /// </summary>
    private SemaphoreSlim _initializeKey = new SemaphoreSlim(1);
    private bool _isInitialized;
    private CurrentUserData? _currentUser;
    private string? _loginEmail;
    private string? _loginTwoFactorToken;
    private Task? _tskTimerRefreshTokens;
    private CancellationTokenSource? _ctsTimerRefreshTokens;

    /// <summary>
    /// Will use every thing available to ensure that authentication is started properly.
    /// </summary>
    public async Task InitializeAsync()
    {
        await _initializeKey.WaitAsync();

        try
        {
            if (_isInitialized)
                throw new InvalidOperationException("Authentication service is already initialized!");


            // ResumeAsync is awaited while the semaphore is held, so a second InitializeAsync
            // waits until the first has loaded the stored user.
            await ResumeAsync().ConfigureAwait(false);
            _isInitialized = true;
        }
        finally
        {
            _initializeKey.Release();
        }
    }

    /// <summary>
    /// Puts the authntication service in a hibernating state where the tokens are no longer refreshed.
    /// </summary>
    public void Pause()
    {
        StopRefreshTimer();
    }

    /// <summary>
    /// Wakes up the authentication service from an hibernating state and retrieves tokens etc.
    /// </summary>
    public async Task ResumeAsync()
    {
        var savedCurrentUser = await GetCurrentUserAsync().ConfigureAwait(false);
        // If there is a stored user, mark as authenticated when the token is valid and start refreshing
        if (savedCurrentUser != null)
        {
            // A stored token counts as authenticated only if it has more than one minute left. For
            // example, with a token valid until 12:00 and the time now 11:59:30, the state stays
            // unchanged, but the refresh timer still starts.
            if (savedCurrentUser.TokenValidUntil.Subtract(TimeSpan.FromMinutes(1)) > DateTime.UtcNow)
                AuthenticationState = AuthenticationState.Authenticated;

            var refreshAt = savedCurrentUser.TokenValidUntil;
            // The timer subtracts three minutes itself, so passing the raw expiry schedules the
            // refresh for 11:57 in that example. If the token is already past, the refresh runs
            // immediately.
            StartRefreshTimer(refreshAt);
        }
    }

    private AuthenticationState _authenticationState = AuthenticationState.NotAuthenticated;

    public event EventHandler AuthenticationStateChanged;

    public bool DisableCurrentUserCache
    {
        set; get;
    }

    public bool AutoRefreshTokens
    {
        set; get;
    } = true;

    public AuthenticationState AuthenticationState
    {
        get => _authenticationState;
        set
        {
            // The event fires only on an actual change, so setting the same state twice raises
            // nothing.
            if (_authenticationState != value)
            {
                _authenticationState = value;
                AuthenticationStateChanged?.Invoke(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Looks up what is needed for getting access to the api such as a token and returns it.
    /// Returns null when no user is logged in. Will wait for a token refresh when the token has expired.
    /// </summary>
    public async Task<string?> GetAuthenticationTokenWithWaitAsync(bool isTokenRequired)
    {
        // Without a required token this may return null even when a user is stored, because an
        // expired token yields null here.
        if (!isTokenRequired)
            return await GetAuthenticationTokenInternalAsync().ConfigureAwait(false);

        // Verify login
        if (await GetAuthenticationTokenInternalAsync(true).ConfigureAwait(false) == null)
            return null;

        // If you have token, then good!
        var token = await GetAuthenticationTokenInternalAsync().ConfigureAwait(false);
        if (token != null)
            return token;

        // Lets refresh and wait
        if (AuthenticationState == AuthenticationState.Authenticated)
        {
            AuthenticationState = AuthenticationState.RefreshingTokens;
            StartRefreshTimer(DateTime.UtcNow);
        }

        // The loop awaits whichever refresh task is current. StartRefreshTimer may replace that
        // task, so the state is checked again after each await. If a refresh ends without
        // Authenticated and no newer refresh was started, there is no token to wait for.
        while (AuthenticationState != AuthenticationState.Authenticated)
        {
            var tskRefresh = _tskTimerRefreshTokens!;
            await tskRefresh.ConfigureAwait(false);
            if (tskRefresh == _tskTimerRefreshTokens && AuthenticationState != AuthenticationState.Authenticated)
                return null;
        }

        return await GetAuthenticationTokenInternalAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Looks up what is needed for getting access to the api such as a token and returns it.
    /// Returns null when there is no valid token, unless checks are skipped.
    /// </summary>
    private async Task<string?> GetAuthenticationTokenInternalAsync(bool skipChecks = false)
    {
        var currentUser = await GetCurrentUserAsync().ConfigureAwait(false);

        // If there is a user and they are not valid return null.
        if (!skipChecks && (currentUser?.TokenValidUntil == null || currentUser.TokenValidUntil < DateTime.UtcNow))
            return null;
        return currentUser?.Token;

    }

    #region Login controls

    public async Task<LoginStatusCode> LoginUserAsync(string email, string password)
    {
        AuthenticationState = AuthenticationState.Authenticating;
        try
        {
            var request = new LoginUserRequest
            {
                Email = email,
                Password = password
            };

            // 🔥 Sender request to API, der checker om brugren eksistere og returner tokens
            var response = await _apiClient.Account.LoginUserAsync(request).ConfigureAwait(false);

            switch (response.StatusCode)
            {
                // The email and two-factor token are kept for LoginWith2faAsync. The state goes
                // back to NotAuthenticated because no tokens exist yet.
                case LoginStatusCode.TwoFactorRequired: // If status is require 2FA then return it.
                    _loginEmail = email;
                    _loginTwoFactorToken = response.TwoFactorToken!;
                    AuthenticationState = AuthenticationState.NotAuthenticated;
                    break;

                case LoginStatusCode.Success: // If succeeded save tokens and return status.
                    // The user is stored before the state becomes Authenticated. Handlers reacting
                    // to the change therefore already see the new token.
                    await SetCurrentUserAsync(new CurrentUserData
                    {
                        Email = email,
                        Token = response.Token!,
                        RefreshToken = response.RefreshToken!,
                        TokenValidUntil = response.TokenValidUntil
                    }).ConfigureAwait(false);
                    StartRefreshTimer(response.TokenValidUntil);

                    AuthenticationState = AuthenticationState.Authenticated;
                    // LoggedIn is raised only for password and two-factor logins, never for a
                    // token refresh.
                    LoggedIn?.Invoke(this, new EventArgs());
                    break;

                default:
                    AuthenticationState = AuthenticationState.NotAuthenticated;
                    break;
            }
            return response.StatusCode;
        }
        catch
        {
            AuthenticationState = AuthenticationState.NotAuthenticated;
            throw;
        }
    }

    public async Task<LoginStatusCode> LoginWith2faAsync(string twoFactorCode)
    {
        // This is valid only after LoginUserAsync returned TwoFactorRequired. These fields are
        // never cleared.
        if (string.IsNullOrEmpty(_loginEmail) || string.IsNullOrEmpty(_loginTwoFactorToken))
            throw new InvalidOperationException($"This method can only be used after calling the {nameof(LoginUserAsync)} method first and this returned a \"{LoginStatusCode.TwoFactorRequired}\" status.");

        AuthenticationState = AuthenticationState.Authenticating;
        try
        {
            var request = new LoginWith2faRequest
            {
                TwoFactorCode = twoFactorCode,
                TwoFactorToken = _loginTwoFactorToken
            };
            var response = await _apiClient.Account.LoginWith2faAsync(request).ConfigureAwait(false);

            switch (response.StatusCode)
            {
                case LoginStatusCode.Success: // If succeeded save tokens and return status.
                    await SetCurrentUserAsync(new CurrentUserData
                    {
                        Email = _loginEmail!,
                        Token = response.Token!,
                        RefreshToken = response.RefreshToken!,
                        TokenValidUntil = response.TokenValidUntil
                    }).ConfigureAwait(false);

                    StartRefreshTimer(response.TokenValidUntil);
                    AuthenticationState = AuthenticationState.Authenticated;

                    LoggedIn?.Invoke(this, new EventArgs());
                    break;
                default:
                    AuthenticationState = AuthenticationState.NotAuthenticated;
                    break;
            }
            return response.StatusCode;
        }
        catch
        {
            AuthenticationState = AuthenticationState.NotAuthenticated;
            throw;
        }
    }

    /// <summary>
    /// This throws if no user is stored, and errors from the API call are not caught. The caller is
    /// responsible for retrying, as DoRefreshAsync does.
    /// </summary>
    public async Task<LoginStatusCode> LoginRefreshAsync()
    {
        // Get the current user to login, this is used for setting status in results
        CurrentUserData? currentUser = await GetCurrentUserAsync().ConfigureAwait(false);

        // Check if there is a user?
        if (currentUser == null)
            throw new Exception("No current user stored");

        AuthenticationState = AuthenticationState.RefreshingTokens;

        // Refresh all tokens
        var request = new LoginRefreshRequest
        {
            Email = currentUser.Email,
            RefreshToken = currentUser.RefreshToken
        };
        var response = await _apiClient.Account.LoginRefreshAsync(request).ConfigureAwait(false);

        // A logout or a new sign-in while the call was in flight replaced the user, so this answer
        // is no longer theirs to store.
        if (_currentUser != currentUser)
            return response.StatusCode;

        // Save user tokens and diffrent status
        switch (response.StatusCode)
        {
            case LoginStatusCode.Success:
                await SetCurrentUserAsync(new CurrentUserData
                {
                    Email = request.Email,
                    Token = response.Token!,
                    RefreshToken = response.RefreshToken!,
                    TokenValidUntil = response.TokenValidUntil
                }).ConfigureAwait(false);

                // A successful refresh schedules the next one from the new expiry, which keeps the
                // renewal chain going.
                StartRefreshTimer(response.TokenValidUntil);
                AuthenticationState = AuthenticationState.Authenticated;
                break;

            // A failed refresh also logs out, which clears the stored user and raises LoggedOut.
            case LoginStatusCode.InvalidCredentials: // The server rejected the refresh token
                AuthenticationState = AuthenticationState.NotAuthenticated;
                await LogoutAsync();
                break;

            default:
                AuthenticationState = AuthenticationState.NotAuthenticated;
                break;
        }

        return response.StatusCode;
    }

    /// <summary>
    /// Logout always clears local credentials, even if the remote call throws. The return value
    /// reports only whether the remote call succeeded.
    /// </summary>
    public async Task<bool> LogoutAsync()
    {
        // The refresh timer stops first so a pending refresh cannot store new tokens after the
        // user has been cleared.
        StopRefreshTimer();
        bool remoteLogoutSucceeded;
        // Get the current user to login, this is used for setting status in results , also clear cache
        try
        {
            var currentUser = await GetCurrentUserAsync();
            if (currentUser != null)
            {
                var request = new LogoutUserRequest
                {
                    Email = currentUser.Email,
                    RefreshToken = currentUser.RefreshToken
                };
                await _apiClient.Account.LogoutUserAsync(request).ConfigureAwait(false);
            }
            remoteLogoutSucceeded = true;
        }
        catch
        {
            remoteLogoutSucceeded = false;
        }

        // Clear tokens and there user
        await SetCurrentUserAsync(null);
        AuthenticationState = AuthenticationState.NotAuthenticated;
        LoggedOut?.Invoke(this, new EventArgs());

        return remoteLogoutSucceeded;
    }

    public event EventHandler LoggedOut;
    public event EventHandler LoggedIn;

    #endregion

    public async Task<bool> HasStoredCredentials()
    {
        return await GetCurrentUserAsync().ConfigureAwait(false) != null;
    }

    #region Authentication storage

    /// <summary>
    /// A stored null is not cached, so storage is read again on every call while no user is signed
    /// in. DisableCurrentUserCache is not consulted here.
    /// </summary>
    public async Task<CurrentUserData?> GetCurrentUserAsync()
    {
        if (_currentUser == null)
        {
            _currentUser = await _authenticationStorage.LoadCurrentUserAsync().ConfigureAwait(false);
        }
        return _currentUser;
    }

    /// <summary>
    /// If set to NULL then cached data wil be deleted. Returns false if it coudn't set or delete currentUser.
    /// </summary>
    private async Task<bool> SetCurrentUserAsync(CurrentUserData? currentUser)
    {
        // The cache is updated before the storage call. If storage reports false, memory and
        // storage can disagree.
        _currentUser = currentUser;

        if (currentUser == null)
            return await _authenticationStorage.ClearCurrentUserAsync().ConfigureAwait(false);
        else
            return await _authenticationStorage.StoreCurrentUserAsync(_currentUser).ConfigureAwait(false);
    }

    #endregion

    #region Refresh timers

    /// <summary>
    /// This replaces any pending refresh. Only the newest task and token source are kept.
    /// </summary>
    private void StartRefreshTimer(DateTime tokenValidUntil)
    {
        StopRefreshTimer();

        var cts = new CancellationTokenSource();
        _ctsTimerRefreshTokens = cts;
        _tskTimerRefreshTokens = Task.Run(async () =>
        {
            // The refresh is scheduled three minutes before expiry. If that moment has already
            // passed, the delay is skipped and the refresh runs at once.
            var refreshIn = tokenValidUntil.Subtract(TimeSpan.FromMinutes(3)) - DateTime.UtcNow;
            if (refreshIn > TimeSpan.Zero)
                await Task.Delay(refreshIn, cts.Token).ConfigureAwait(false);

            // If cancelled after delay - cancel
            if (cts.IsCancellationRequested)
                return;

            // Do one request in loop until succeeded or canelled
            await DoRefreshAsync(cts.Token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// The token source is cancelled but not disposed or cleared.
    /// </summary>
    private void StopRefreshTimer()
    {
        _ctsTimerRefreshTokens?.Cancel();
    }

    /// <summary>
    /// This retries every 2.5 seconds until a call returns without throwing. A returned rejection
    /// status counts as done. Cancellation is checked only between attempts, never during the
    /// delay.
    /// </summary>
    private async Task DoRefreshAsync(CancellationToken cancellationToken)
    {
        bool callSucceeded = false;
        do
        {
            try
            {
                await LoginRefreshAsync().ConfigureAwait(false);
                callSucceeded = true;
            }
            catch
            {
                AuthenticationState = AuthenticationState.RefreshingTokensSlow;
                await Task.Delay(2500).ConfigureAwait(false);
            }
        } while (!callSucceeded && !cancellationToken.IsCancellationRequested);
    }

    #endregion
}
