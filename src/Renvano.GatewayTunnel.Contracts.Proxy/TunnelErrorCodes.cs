/*
 * Two string constants for error codes; being const, their values are compiled into callers.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy
{
    public static class TunnelErrorCodes
    {
        public const string GatewayUnavailable = "GATEWAY_UNAVAILABLE";
        public const string UnknownUser = "UNKNOWN";
    }
}
