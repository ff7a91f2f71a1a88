/*
 * Logout body naming the account email and a refresh token.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LogoutUserRequest
    {
        public string Email { get; set; }
        public string RefreshToken { get; set; }
    }
}
