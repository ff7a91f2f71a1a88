/*
 * Login result that can carry a TwoFactorToken and a setup flag; that field has the same name as
 * the one the two-factor and recovery-code requests send. StatusCode defaults to None when unset.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginUserResponse
    {
        public LoginStatusCode StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Token { get; set; }
        public string Email { get; set; }
        public DateTime TokenValidUntil { get; set; }
        public string RefreshToken { get; set; }
        public string TwoFactorToken { get; set; }
        public bool RequiresTwoFactorSetup { get; set; }
    }
}
