/*
 * Empty status update result that defines no properties at all.
 */
namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class StatusUpdateResponse
    {
        public StatusUpdateResponse()
        {

        }
    }
}
