/*
 * Body for the activate route, holding the registration token concerned.
 */
namespace Renvano.Common.Internal.Api.Contracts.AppRegistrationToken
{
    public class ActivateRequest
    {
        public string RegistrationToken { get; set; }
    }
}
