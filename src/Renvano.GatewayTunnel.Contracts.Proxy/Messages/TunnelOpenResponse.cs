/*
 * Holds only an integer CorrelationId, which stays 0 unless assigned.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelOpenResponse
    {
        public int CorrelationId { get; set; }
    }
}
