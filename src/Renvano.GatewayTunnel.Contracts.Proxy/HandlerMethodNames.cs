/*
 * Groups handler method names as constants: Client holds three response names and Server holds
 * three request names; const values are compiled into callers.
 */
namespace Renvano.GatewayTunnel.Contracts.Proxy
{
    public class HandlerMethodNames
    {
        //Subscribe To Handler Method Name By Using This Class.

        public static class Client
        {
            public const string TunnelOpenResponse = "TunnelOpenResp";
            public const string TunnelCloseResponse = "TunnelCloseResp";
            public const string TunnelResponse = "TunnelResp";
        }

        public static class Server
        {
            /// <summary>
            /// Server names carry a Px prefix that the Client names lack.
            /// </summary>
            public const string TunnelOpenRequest = "PxTunnelOpenReq";
            public const string TunnelCloseRequest = "PxTunnelCloseReq";
            public const string TunnelRequest = "PxTunnelReq";
        }
    }
}
