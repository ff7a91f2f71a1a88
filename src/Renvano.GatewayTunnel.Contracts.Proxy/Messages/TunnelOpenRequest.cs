/*
 * Data holder with optional DeviceId and SlaveId strings, both null by default.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelOpenRequest
    {
        public string? DeviceId { get; set; }
        public string? SlaveId { get; set; }
    }
}
