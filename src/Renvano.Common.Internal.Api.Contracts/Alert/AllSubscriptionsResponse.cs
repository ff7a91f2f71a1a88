/*
 * Alerts split into custom and group-member lists of AlertData, the same shape as the project
 * AllAlertsResponse.
 */
using Renvano.Common.Internal.Api.Contracts.Models;
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.Alert
{
    public class AllSubscriptionsResponse
    {
        public List<AlertData> CustomAlerts { get; set; }
        public List<AlertData> GroupMemberAlerts { get; set; }
    }
}
