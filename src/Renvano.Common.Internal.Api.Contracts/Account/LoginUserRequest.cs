/*
 * Email and password sent as the body of the login route.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginUserRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
