/*
 * Request body for the refresh route, pairing an account email with its refresh token.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginRefreshRequest
    {
        public string Email { get; set; }
        public string RefreshToken { get; set; }
    }
}
