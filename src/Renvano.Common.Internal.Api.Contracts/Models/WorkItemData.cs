/*
 * List view of a work item with title, project, level, status, creator and assignee. CreatedOn is
 * always present, while LastUpdatedOn stays null until set.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;
using System;

namespace Renvano.Common.Internal.Api.Contracts.Models
{
    public class WorkItemData
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public string ProjectName { get; set; }

        public MessageLevel Level { get; set; }
        public WorkItemStatus Status { get; set; }

        public string CreatedBy { get; set; }
        public string AssignedTo { get; set; }

        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset? LastUpdatedOn { get; set; }
    }
}
