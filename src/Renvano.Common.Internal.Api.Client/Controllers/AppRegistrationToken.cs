/*
 * Posts activate, deactivate and update requests for an application registration token as JSON,
 * using the provider's base URI and a path for each action. Activation keeps the helper's default
 * requirement of a valid authentication token. Deactivation and update pass false, and the helper
 * forwards that flag to the config provider's GetAuthenticationTokenAsync when it builds the
 * bearer header.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.AppRegistrationToken;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Retrieves Application Registration Token information.
    /// </summary>
    public class AppRegistrationToken
    {
        private readonly IAppRegistrationTokenUriProvider _appRegistrationTokenUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AppRegistrationToken(IAppRegistrationTokenUriProvider appRegistrationTokenUriProvider, IApiClientConfigProvider configProvider)
        {
            _appRegistrationTokenUriProvider = appRegistrationTokenUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Activates Application Registration Token.
        /// </summary>
        public Task<ActivateResponse> ActivateAsync(ActivateRequest request)
        {
            // No flag is passed, so true reaches GetAuthenticationTokenAsync.
            return HttpClientHelper.PostAsync<ActivateRequest, ActivateResponse>(_appRegistrationTokenUriProvider.ParentBaseUri, _appRegistrationTokenUriProvider.Activate, request, _configProvider);
        }

        /// <summary>
        /// Deactivates Application Registration Token.
        /// </summary>
        public Task<DeactivateResponse> DeactivateAsync(DeactivateRequest request)
        {
            // False is only forwarded to GetAuthenticationTokenAsync. A bearer header is still
            // added whenever that call returns a non-empty token.
            return HttpClientHelper.PostAsync<DeactivateRequest, DeactivateResponse>(_appRegistrationTokenUriProvider.ParentBaseUri, _appRegistrationTokenUriProvider.Deactivate, request, _configProvider, false);
        }

        /// <summary>
        /// Updates Application Registration Token information.
        /// </summary>
        public Task<UpdateResponse> UpdateAsync(UpdateRequest request)
        {
            // Uses the same false flag as DeactivateAsync, so a token lookup that succeeds still
            // adds the bearer header.
            return HttpClientHelper.PostAsync<UpdateRequest, UpdateResponse>(_appRegistrationTokenUriProvider.ParentBaseUri, _appRegistrationTokenUriProvider.Update, request, _configProvider, false);
        }
    }
}
