/*
 * Data holder with a single optional Debug string, null unless set.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelCloseResponse
    {
        public string? Debug { get; set; }
    }
}
