/*
 * One gateway's id and serial number, with its settings as a raw string.
 */
namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    public class GatewayReadSettingsDto
    {
        public long ID { get; set; }
        public string SerialNumber { get; set; }
        public string Settings { get; set; }
    }
}
