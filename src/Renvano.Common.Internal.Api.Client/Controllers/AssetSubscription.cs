/*
 * Posts app subscribe and unsubscribe requests that are scoped either to a single asset or to an
 * asset group within a project. Each method appends the project id as the last path segment of the
 * provider's route. It then posts the request body as JSON through HttpClientHelper, relying on
 * the default requirement of a valid authentication token. Subscribe calls return
 * AppSubscribeResponse and unsubscribe calls return AppUnsubscribeResponse, each deserialized from
 * the reply.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.AssetSubscription;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Asset subscription related logic.
    /// </summary>
    public class AssetSubscription
    {
        private readonly IAssetSubscriptionUriProvider _assetSubscriptionProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssetSubscription(IAssetSubscriptionUriProvider assetSubscriptionProvider, IApiClientConfigProvider configProvider)
        {
            _assetSubscriptionProvider = assetSubscriptionProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Subscribe to Push Notifications for asset alert.
        /// </summary>
        public Task<AppSubscribeResponse> AppSubscribeAssetAsync(long projectId, AppSubscribeRequest request)
        {
            // If SubscribeAsset is "x" and projectId is 7, the path is "x/7". It is passed with
            // ParentBaseUri to UrisHelper.ToFullApiUri to form the request URI.
            return HttpClientHelper.PostAsync<AppSubscribeRequest, AppSubscribeResponse>(_assetSubscriptionProvider.ParentBaseUri, $"{_assetSubscriptionProvider.SubscribeAsset}/{projectId}", request, _configProvider);
        }

        /// <summary>
        /// Unsubscribe to Push Notifications for asset alert.
        /// </summary>
        public Task<AppUnsubscribeResponse> AppUnsubscribeAssetAsync(long projectId, AppUnsubscribeRequest request)
        {
            // The project id goes in the path, not the body, so the request object carries only
            // what the unsubscribe contract defines.
            return HttpClientHelper.PostAsync<AppUnsubscribeRequest, AppUnsubscribeResponse>(_assetSubscriptionProvider.ParentBaseUri, $"{_assetSubscriptionProvider.UnsubscribeAsset}/{projectId}", request, _configProvider);
        }

        /// <summary>
        /// Subscribe to Push Notifications for asset group alert.
        /// </summary>
        public Task<AppSubscribeResponse> AppSubscribeAssetGroupAsync(long projectId, AppSubscribeRequest request)
        {
            // Same path pattern as the single-asset call, using the SubscribeAssetGroup route.
            return HttpClientHelper.PostAsync<AppSubscribeRequest, AppSubscribeResponse>(_assetSubscriptionProvider.ParentBaseUri, $"{_assetSubscriptionProvider.SubscribeAssetGroup}/{projectId}", request, _configProvider);
        }

        /// <summary>
        /// Unsubscribe to Push Notifications for asset group alert.
        /// </summary>
        public Task<AppUnsubscribeResponse> AppUnsubscribeAssetGroupAsync(long projectId, AppUnsubscribeRequest request)
        {
            // Mirrors the subscribe call above, using the UnsubscribeAssetGroup route.
            return HttpClientHelper.PostAsync<AppUnsubscribeRequest, AppUnsubscribeResponse>(_assetSubscriptionProvider.ParentBaseUri, $"{_assetSubscriptionProvider.UnsubscribeAssetGroup}/{projectId}", request, _configProvider);
        }
    }
}
