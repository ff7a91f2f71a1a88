/*
 * Provides the single relative route for creating a BLE encryption key. It is built by
 * UrisHelper.AssembleUri from the lowercased class name and the property's own name, while
 * ParentBaseUri is kept separately.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Gateway
{
    public interface IGatewayUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string CreateBleEncryptionKey { get; }
    }

    public class Gateway : IGatewayUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => GetType().Name.ToLower();
        public string CreateBleEncryptionKey => UrisHelper.AssembleUri(Base, nameof(CreateBleEncryptionKey));

        public Gateway(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
