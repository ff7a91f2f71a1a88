using System;

namespace Renvano.GatewayTunnel.Digger.Core.Configuration
{
    /// <summary>
    /// Service base URLs; ApplicationHelper builds the hub and logging endpoints from CoreBaseUrl,
    /// which the environment variable DIGGER_CORE_BASE_URL replaces where it is set.
    /// </summary>
    public static class DiggerEnvironment
    {
        public const string InternalApiUrl = "https://api-internal.tunnelhost.example";
        public const string PortalUrl = "https://portal.tunnelhost.example";
        public static string CoreBaseUrl => Environment.GetEnvironmentVariable("DIGGER_CORE_BASE_URL") is { Length: > 0 } url
            ? url
            : "https://core.tunnelhost.example";
    }
}
