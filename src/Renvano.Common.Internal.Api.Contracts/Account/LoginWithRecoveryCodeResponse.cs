/*
 * Recovery-code login result; unlike the two-factor response, it carries no refresh token.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginWithRecoveryCodeResponse
    {
        public LoginStatusCode StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Token { get; set; }
        public DateTime TokenValidUntil { get; set; }
    }
}
