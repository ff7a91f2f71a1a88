/*
 * Work items returned for the by-project query, as WorkItemData entries.
 */
using Renvano.Common.Internal.Api.Contracts.Models;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public class AllByProjectResponse
    {
        public List<WorkItemData> WorkItems { get; set; }
    }
}
