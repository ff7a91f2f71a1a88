/*
 * Pairs a TwoFactorToken, as named on the login response, with the entered two-factor code.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginWith2faRequest
    {
        public string TwoFactorToken { get; set; }
        public string TwoFactorCode { get; set; }
    }
}
