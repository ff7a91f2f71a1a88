/*
 * Body for the update route, carrying the old and the new registration token.
 */
namespace Renvano.Common.Internal.Api.Contracts.AppRegistrationToken
{
    public class UpdateRequest
    {
        public string OldRegistrationToken { get; set; }
        public string NewRegistrationToken { get; set; }
    }
}
