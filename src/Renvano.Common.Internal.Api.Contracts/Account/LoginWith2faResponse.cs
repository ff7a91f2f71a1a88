/*
 * Two-factor login result with status, token, expiry and refresh token, the same fields as the
 * refresh response.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginWith2faResponse
    {
        public LoginStatusCode StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Token { get; set; }
        public DateTime TokenValidUntil { get; set; }
        public string RefreshToken { get; set; }
    }
}
