/*
 * One note on a work item with a message, creator and timestamp, an optional FormLogID, and Color
 * stored as a plain int.
 */
using Renvano.Common.Internal.Api.Contracts.Enums;
using System;

namespace Renvano.Common.Internal.Api.Contracts.Models
{
    public class WorkItemNoteData
    {
        public long ID { get; set; }
        public string Message { get; set; }
        public long? FormLogID { get; set; }
        public int Color { get; set; }

        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedOn { get; set; }
    }
}
