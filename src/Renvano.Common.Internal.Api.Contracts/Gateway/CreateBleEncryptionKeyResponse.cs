/*
 * Returns the created encryption key as raw bytes.
 */
namespace Renvano.Common.Internal.Api.Contracts.Gateway
{
    public class CreateBleEncryptionKeyResponse
    {
        public byte[] Key { get; set; }
    }
}
