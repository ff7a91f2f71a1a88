/*
 * Wraps alert endpoints as thin async calls. Each method pairs the provider's ParentBaseUri with
 * an endpoint path and hands the call to HttpClientHelper, which sends it with the shared config
 * provider and deserializes the JSON reply into the return type. Subscription paths come from
 * IAlertUriProvider. The two asset lookups build fixed "asset/..." paths with the id appended. No
 * method here passes requiresValidAuthenticationToken, so each call uses the helper's default of
 * true.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.Asset;
using Renvano.Common.Internal.Api.Contracts.Events;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Alert related logic.
    /// </summary>
    public class Alert
    {
        private readonly IAlertUriProvider _alertUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Alert(IAlertUriProvider alertUriProvider, IApiClientConfigProvider configProvider)
        {
            _alertUriProvider = alertUriProvider;
            _configProvider = configProvider;
        }

        public Task<AllSubscriptionsResponse> AllSubscriptionsAsync(string appRegistrationToken)
        {
            // The token is sent as a URL-encoded query parameter, so a token "a b" becomes
            // "?appRegistrationToken=a+b".
            return HttpClientHelper.GetAsync<AllSubscriptionsResponse>(_alertUriProvider.ParentBaseUri, _alertUriProvider.AllSubscriptions, new Dictionary<string, string>
            {
                { "appRegistrationToken", appRegistrationToken }
            }, _configProvider);
        }

        public Task<AppSubscribeResponse> AppSubscribeAsync(AppSubscribeRequest request)
        {
            return HttpClientHelper.PostAsync<AppSubscribeRequest, AppSubscribeResponse>(_alertUriProvider.ParentBaseUri, _alertUriProvider.Subscribe, request, _configProvider);
        }

        public Task<AppUnsubscribeResponse> AppUnsubscribeAsync(AppUnsubscribeRequest request)
        {
            return HttpClientHelper.PostAsync<AppUnsubscribeRequest, AppUnsubscribeResponse>(_alertUriProvider.ParentBaseUri, _alertUriProvider.Unsubscribe, request, _configProvider);
        }

        public Task<List<AssetGroup>> GetAssetGroupsForProject(long projectID)
        {
            // The empty dictionary adds no query string, because the helper only appends "?" when
            // at least one parameter exists. For example, projectID 42 gives the path
            // asset/GetAssetGroupsForProject/42.
            return HttpClientHelper.GetAsync<List<AssetGroup>>(_alertUriProvider.ParentBaseUri, $"asset/GetAssetGroupsForProject/{projectID}", new Dictionary<string, string>(),
                _configProvider);
        }

        public Task<List<ProjectAssetV2>> GetAssetsForGroupsAsset(long groupAssetId)
        {
            // Same shape as the group lookup: groupAssetId 7 gives
            // asset/GetAssetsForGroupsAsset/7.
            return HttpClientHelper.GetAsync<List<ProjectAssetV2>>(_alertUriProvider.ParentBaseUri, $"asset/GetAssetsForGroupsAsset/{groupAssetId}", new Dictionary<string, string>(),
                _configProvider);
        }
    }
}
