/*
 * Carries a CorrelationId, an optional DeviceId and an optional raw byte payload that may be null.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelRequest
    {
        public int CorrelationId { get; set; }
        public string? DeviceId { get; set; }
        public byte[]? Data { get; set; }
    }
}
