/*
 * Status change for a work item with a nullable id, a message, a status and a level; unset status
 * and level default to New and Information.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class StatusUpdateRequest
    {
        public long? WorkItemID { get; set; }
        public string Message { get; set; }
        public WorkItemStatus Status { get; set; }
        public MessageLevel Level { get; set; }
    }
}
