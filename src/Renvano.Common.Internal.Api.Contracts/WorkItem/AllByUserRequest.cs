/*
 * Filters work items by a list of allowed statuses only, with no project id.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class AllByUserRequest
    {
        public List<WorkItemStatus> AllowedStatus { get; set; }
    }
}
