/*
 * Lists relative routes for event notifications. Each route concatenates the literal Base with a
 * path and lowercases the result, for example eventnotifications/appsubscribe. Subscribe and
 * Unsubscribe map to paths named AppSubscribe and AppUnsubscribe, so property names and paths
 * differ. InternalUris holds this class through its interface, and ParentBaseUri is stored apart
 * from the routes.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Events
{
    public interface IEventNotificationUriProvider
    {
        string GetAllAssetEvents { get; }
        string GetAllAssetGroupEvents { get; }
        string AllAppSubscriptions { get; }
        string Base { get; }
        string ParentBaseUri { get; }
        string Subscribe { get; }
        string Unsubscribe { get; }
    }

    public class EventNotification : IEventNotificationUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => "EventNotifications";

        public string AllAppSubscriptions => (Base + "/AllAppSubscriptions").ToLower();

        public string Subscribe => (Base + "/AppSubscribe").ToLower();

        public string Unsubscribe => (Base + "/AppUnsubscribe").ToLower();
        public string GetAllAssetEvents => (Base + "/GetAllAssetEvents").ToLower();
        public string GetAllAssetGroupEvents => (Base + "/GetAllAssetGroupEvents").ToLower();

        public EventNotification(string BaseUri)
        {
            ParentBaseUri = BaseUri;
        }
    }
}
