/*
 * Wraps the full detail view of one work item.
 */
using Renvano.Common.Internal.Api.Contracts.Models;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class DetailResponse
    {
        public WorkItemDetailData WorkItemDetailData { get; set; }
    }
}
