/*
 * Filters work items by a list of allowed statuses and an optional, nullable project id.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class AllByProjectRequest
    {
        public List<WorkItemStatus> AllowedStatus { get; set; }
        public long? ProjectID { get; set; }
    }
}
