/*
 * Work items returned for the by-user query, as WorkItemData entries.
 */
using Renvano.Common.Internal.Api.Contracts.Models;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class AllByUserResponse
    {
        public List<WorkItemData> WorkItems { get; set; }
    }
}
