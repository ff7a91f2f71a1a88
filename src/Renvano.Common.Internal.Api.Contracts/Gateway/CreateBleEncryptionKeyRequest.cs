/*
 * Key request identified by a serial number and raw BLE instance id bytes.
 */
namespace Renvano.Common.Internal.Api.Contracts.Gateway
{
    public class CreateBleEncryptionKeyRequest
    {
        public string SerialNumber { get; set; }
        public byte[] BleInstanceId { get; set; }
    }
}
