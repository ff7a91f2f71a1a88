/*
 * Holds an optional Debug string and an optional byte payload, both null unless set.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy.Messages
{
    public class TunnelResponse
    {
        public string? Debug { get; set; }
        public byte[]? Data { get; set; }
    }
}
