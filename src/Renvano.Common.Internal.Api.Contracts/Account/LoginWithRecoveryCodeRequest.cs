/*
 * Pairs a TwoFactorToken with a recovery code instead of a two-factor code.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LoginWithRecoveryCodeRequest
    {
        public string TwoFactorToken { get; set; }
        public string RecoveryCode { get; set; }
    }
}
