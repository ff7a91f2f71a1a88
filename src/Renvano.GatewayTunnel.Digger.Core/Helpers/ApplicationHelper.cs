/*
 * Maps a section and parameter name to a full service URL built on DiggerEnvironment.CoreBaseUrl;
 * ApplicationLogger uses the Log and LogException entries.
 */
using Renvano.GatewayTunnel.Digger.Core.Configuration;

namespace Renvano.GatewayTunnel.Digger.Core.Helpers
{
    public static class ApplicationHelper
    {
        public static string GetDefaultParameter(string section, string parameter)
        {
            // Read on every call, so a change to DIGGER_CORE_BASE_URL takes effect on the next
            // lookup; with base B, "Hub" gives "B/tunnel".
            string url = DiggerEnvironment.CoreBaseUrl;
            switch (section)
            {
                case "GatewayTunnel":
                    switch (parameter)
                    {
                        case "Hub":
                            return $"{url}/tunnel";
                        case "Log":
                            return $"{url}/api/logging/log";
                        case "LogException":
                            return $"{url}/api/logging/logexception";
                        // Unknown names give an empty string rather than null or an exception.
                        default:
                            return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }
    }
}
