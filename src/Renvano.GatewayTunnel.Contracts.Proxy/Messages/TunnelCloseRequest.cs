/*
 * Data holder pairing an integer CorrelationId, 0 unless set, with an optional DeviceId.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelCloseRequest
    {
        public int CorrelationId { get; set; }
        public string? DeviceId { get; set; }
    }
}
