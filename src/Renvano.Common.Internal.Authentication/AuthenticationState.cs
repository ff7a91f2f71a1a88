namespace Renvano.Common.Internal.Authentication;

/// <summary>
/// Values start at 1, so default(AuthenticationState) is not a named state.
/// </summary>
public enum AuthenticationState
{
    /// <summary>
    /// Not logged in.
    /// </summary>
    NotAuthenticated = 1,
    /// <summary>
    /// Running login processes currently.
    /// </summary>
    Authenticating = 2,
    /// <summary>
    /// Authentication tokens are ready and usable.
    /// </summary>
    Authenticated = 3,
    /// <summary>
    /// Tokens are refreshing.
    /// </summary>
    RefreshingTokens = 4,
    /// <summary>
    /// Tokens is refreshing... but slow
    /// </summary>
    RefreshingTokensSlow = 5
}
