/*
 * Refresh result with status, message, token, expiry and refresh token; an unset TokenValidUntil
 * stays DateTime.MinValue.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginRefreshResponse
    {
        public LoginStatusCode StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Token { get; set; }
        public DateTime TokenValidUntil { get; set; }
        public string RefreshToken { get; set; }
    }
}
