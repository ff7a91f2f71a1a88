/*
 * Posts a request for a BLE encryption key to the gateway route and returns the deserialized
 * response, using the helper's default requirement of a valid authentication token.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Gateway;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Gateway related logic.
    /// </summary>
    public class Gateway
    {
        private readonly IGatewayUriProvider _gatewayUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Gateway(IGatewayUriProvider gatewayUriProvider, IApiClientConfigProvider configProvider)
        {
            _gatewayUriProvider = gatewayUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Create the ble encryption key to encrypt login credentials.
        /// </summary>
        public Task<CreateBleEncryptionKeyResponse> CreateBleEncryptionKeyAsync(CreateBleEncryptionKeyRequest request)
        {
            // The body is serialized before the request and its headers are built, so a
            // serialization failure throws before any token lookup.
            return HttpClientHelper.PostAsync<CreateBleEncryptionKeyRequest, CreateBleEncryptionKeyResponse>(_gatewayUriProvider.ParentBaseUri, _gatewayUriProvider.CreateBleEncryptionKey, request, _configProvider);
        }
    }
}
