/*
 * Event notification entry for a project with a subject, an auto-include flag and a subscription
 * flag; ID and EventNotificationID are separate ids.
 */
namespace Renvano.Common.Internal.Api.Contracts.Events
{
    public class EventNotificationData
    {
        public long ID { get; set; }
        public long EventNotificationID { get; set; }
        public long ProjectID { get; set; }
        public string Subject { get; set; }
        public bool AutoIncludeAll { get; set; }
        public bool Subscribed { get; set; }
    }
}
