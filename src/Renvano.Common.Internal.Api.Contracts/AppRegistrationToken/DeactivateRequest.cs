/*
 * Body for the deactivate route, holding the registration token concerned.
 */
namespace Renvano.Common.Internal.Api.Contracts.AppRegistrationToken
{
    public class DeactivateRequest
    {
        public string RegistrationToken { get; set; }
    }
}
