/*
 * Full work item view with the same fields as WorkItemData plus a description, a location and
 * notes. It does not inherit from WorkItemData, so the two classes share fields only by copying
 * and must be kept in step by hand.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;
using System;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.Models
{
    public class WorkItemDetailData
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public string ProjectName { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Null, not empty, until assigned.
        /// </summary>
        public List<WorkItemNoteData> Notes { get; set; }

        public MessageLevel Level { get; set; }
        public WorkItemStatus Status { get; set; }

        public string CreatedBy { get; set; }
        public string AssignedTo { get; set; }

        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset? LastUpdatedOn { get; set; }
    }
}
