/*
 * None is the zero default; success and refresh states are positive, while the two-factor,
 * credential, lockout and email states are negative.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public enum LoginStatusCode
    {
        None = 0,
        Success = 1,
        AlreadyRefreshed = 2,
        RefreshInProgress = 3,
        TwoFactorRequired = -1,
        InvalidCredentials = -2,
        LockedOut = -3,
        UnconfirmedEmail = -4
    }
}
