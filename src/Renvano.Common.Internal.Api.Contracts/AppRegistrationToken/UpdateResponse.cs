/*
 * Empty update result that defines no properties at all.
 */
namespace Renvano.Common.Internal.Api.Contracts.AppRegistrationToken
{
    public class UpdateResponse
    {
        public UpdateResponse()
        {

        }
    }
}
