/*
 * Reads subscribed notifications and stored events for assets and asset groups, and posts app
 * subscribe and unsubscribe requests. Each read builds its path from a provider route followed by
 * ids as path segments, sends the app registration token as an encoded query parameter, and
 * deserializes the JSON array into a list. The two POSTs send the request object as the JSON body.
 * Every call uses the helper's default token requirement.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.Events;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Event Notification related logic.
    /// </summary>
    public class EventNotification
    {
        private readonly IEventNotificationUriProvider _eventNotificationUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EventNotification(IEventNotificationUriProvider eventNotificationUriProvider, IApiClientConfigProvider configProvider)
        {
            _eventNotificationUriProvider = eventNotificationUriProvider;
            _configProvider = configProvider;
        }

        public Task<List<EventNotificationAssetDto>> GetAllSubscribedNotifications(long projectId, string appRegistrationToken)
        {
            // With projectId 9 and token "t", the request goes to
            // "<AllAppSubscriptions>/9?appRegistrationToken=t".
            return HttpClientHelper.GetAsync<List<EventNotificationAssetDto>>(_eventNotificationUriProvider.ParentBaseUri, $"{_eventNotificationUriProvider.AllAppSubscriptions}/{projectId}", new Dictionary<string, string>
            {
                { "appRegistrationToken", appRegistrationToken }
            }, _configProvider);
        }

        public Task<List<EventNotificationData>> GetAllAssetEvents(long assetId, long projectId, string appRegistrationToken)
        {
            // The asset id comes before the project id. For example, assetId 5 and projectId 9
            // give "<GetAllAssetEvents>/5/9", so the argument order must match the route.
            return HttpClientHelper.GetAsync<List<EventNotificationData>>(_eventNotificationUriProvider.ParentBaseUri, $"{_eventNotificationUriProvider.GetAllAssetEvents}/{assetId}/{projectId}", new Dictionary<string, string>
            {
                { "appRegistrationToken", appRegistrationToken }
            }, _configProvider);
        }

        public Task<List<EventNotificationData>> GetAllAssetGroupEvents(long assetGroupId, long projectId, string appRegistrationToken)
        {
            // Same ordering rule as the asset events call: the group id comes first, then the
            // project id.
            return HttpClientHelper.GetAsync<List<EventNotificationData>>(_eventNotificationUriProvider.ParentBaseUri, $"{_eventNotificationUriProvider.GetAllAssetGroupEvents}/{assetGroupId}/{projectId}", new Dictionary<string, string>
            {
                { "appRegistrationToken", appRegistrationToken }
            }, _configProvider);
        }

        public Task<AppSubscribeResponse> AppSubscribeAsync(AppSubscribeRequest request)
        {
            // Unlike the reads, no token is added to the URL. Anything the server needs must be in
            // the request body.
            return HttpClientHelper.PostAsync<AppSubscribeRequest, AppSubscribeResponse>(_eventNotificationUriProvider.ParentBaseUri, _eventNotificationUriProvider.Subscribe, request, _configProvider);
        }

        public Task<AppUnsubscribeResponse> AppUnsubscribeAsync(AppUnsubscribeRequest request)
        {
            // Uses the same JSON body pattern as the subscribe call.
            return HttpClientHelper.PostAsync<AppUnsubscribeRequest, AppUnsubscribeResponse>(_eventNotificationUriProvider.ParentBaseUri, _eventNotificationUriProvider.Unsubscribe, request, _configProvider);
        }
    }
}
