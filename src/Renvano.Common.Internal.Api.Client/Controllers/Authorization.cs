/*
 * Fetches the caller's authorization info with one GET that sends no query parameters and passes
 * false as the token requirement, which the helper hands to the config provider's
 * GetAuthenticationTokenAsync.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Authorization;
using System.Net.Http;
using System.Threading.Tasks;

namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Authorization related logic.
    /// </summary>
    public class Authorization
    {
        private readonly IAuthorizationUriProvider _authorizationUriProvider;
        private readonly IApiClientConfigProvider _configProvider;
        /// <summary>
        /// Constructor.
        /// </summary>
        public Authorization(IAuthorizationUriProvider authorizationUriProvider, IApiClientConfigProvider configProvider)
        {
            _authorizationUriProvider = authorizationUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Get the Permissions and roles assigned for requested user.
        /// </summary>
        public Task<AuthorizationInfo> GetAuthorizationInfo()
        {
            // Null parameters skip the query string entirely. The bearer header is still attached
            // whenever the provider returns a non-empty token.
            return HttpClientHelper.GetAsync<AuthorizationInfo>(_authorizationUriProvider.ParentBaseUri,
                _authorizationUriProvider.GetAuthorizationInfo, null, _configProvider, requiresValidAuthenticationToken: false);
        }
    }
}
