namespace Renvano.GatewayTunnel.Digger.Core.Configuration
{
    /// <summary>
    /// Fixed service base URLs; ApplicationHelper builds the hub and logging endpoints from
    /// CoreBaseUrl.
    /// </summary>
    public static class DiggerEnvironment
    {
        public const string InternalApiUrl = "https://api-internal.tunnelhost.example";
        public const string PortalUrl = "https://portal.tunnelhost.example";
        public const string CoreBaseUrl = "https://core.tunnelhost.example";
    }
}
