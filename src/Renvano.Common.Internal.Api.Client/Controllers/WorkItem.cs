/*
 * Exposes the internal API's work-item endpoints as typed asynchronous calls over
 * HttpClientHelper. Detail issues a GET with the item ID as a parameter. The other three calls
 * each POST a request object and read back their matching response type. Every call takes its base
 * URI and route from the injected URI provider and passes the injected configuration along. The
 * helper's task is returned without being awaited.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.WorkItem;
using System.Threading.Tasks;

namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Unlike Gateways, every route here is used verbatim, with no string formatting.
    /// </summary>
    public class WorkItem
    {
        private readonly IWorkItemUriProvider _workItemUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Neither argument is checked for null; a null URI provider surfaces only when a method
        /// first reads its routes.
        /// </summary>
        public WorkItem(IWorkItemUriProvider workItemUriProvider, IApiClientConfigProvider configProvider)
        {
            _workItemUriProvider = workItemUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// The ID is nullable yet always added: a null value becomes an empty string through
        /// Nullable's ToString, instead of the key being left out as Gateways does for an absent
        /// companyId.
        /// </summary>
        public Task<DetailResponse> DetailAsync(long? workItemID)
        {
            return HttpClientHelper.GetAsync<DetailResponse>(_workItemUriProvider.ParentBaseUri,
                                                             _workItemUriProvider.Detail,
                                                             new System.Collections.Generic.Dictionary<string, string>
                                                             {
                                                                 ["workItemID"] = workItemID.ToString()
                                                             },
                                                             _configProvider,
                                                             true);
        }

        /// <summary>
        /// The request object is handed to PostAsync as-is; nothing in it is checked or filled in
        /// here, so callers own its contents.
        /// </summary>
        public Task<AllByUserResponse> AllByUserAsync(AllByUserRequest request)
        {
            return HttpClientHelper.PostAsync<AllByUserRequest, AllByUserResponse>(_workItemUriProvider.ParentBaseUri,
                                                                                   _workItemUriProvider.AllByUser,
                                                                                   request,
                                                                                   _configProvider,
                                                                                   true);
        }

        /// <summary>
        /// Follows the same shape as AllByUserAsync, differing only in the route and the
        /// request/response types.
        /// </summary>
        public Task<AllByProjectResponse> AllByProjectAsync(AllByProjectRequest request)
        {
            return HttpClientHelper.PostAsync<AllByProjectRequest, AllByProjectResponse>(_workItemUriProvider.ParentBaseUri,
                                                                                         _workItemUriProvider.AllByProject,
                                                                                         request,
                                                                                         _configProvider,
                                                                                         true);
        }

        /// <summary>
        /// Same POST pattern as the two list calls, so any change to the shared arguments, such as
        /// the final flag, should be made to all three together.
        /// </summary>
        public Task<StatusUpdateResponse> StatusUpdateAsync(StatusUpdateRequest request)
        {
            return HttpClientHelper.PostAsync<StatusUpdateRequest, StatusUpdateResponse>(_workItemUriProvider.ParentBaseUri,
                                                                                         _workItemUriProvider.StatusUpdate,
                                                                                         request,
                                                                                         _configProvider,
                                                                                         true);
        }
    }
}
