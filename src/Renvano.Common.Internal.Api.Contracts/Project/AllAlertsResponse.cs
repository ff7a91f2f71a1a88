/*
 * Custom and group-member alerts for a project, the same shape as AllSubscriptionsResponse.
 */
using System.Collections.Generic;
using Renvano.Common.Internal.Api.Contracts.Models;

namespace Renvano.Common.Internal.Api.Contracts.Project
{
    public class AllAlertsResponse
    {
        public List<AlertData> CustomAlerts { get; set; }
        public List<AlertData> GroupMemberAlerts { get; set; }
    }
}
