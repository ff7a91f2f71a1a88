/*
 * Project summary with company name, active and favorite flags, and optional MinDate and MaxDate
 * values stored as DateTimeOffset.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.Models
{
    public class ProjectData
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public bool IsActive { get; set; }
        public DateTimeOffset? MinDate { get; set; }
        public DateTimeOffset? MaxDate { get; set; }
        public bool Favorite { get; set; }
    }
}
