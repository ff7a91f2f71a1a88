/*
 * Shared string and number constants for the tunnel program: tunnel type identifiers and status
 * texts, URL scheme and URL actions, timeouts, connection settings, single-instance mutex and pipe
 * names, and user-facing message texts. Members are compile-time constants, so their values are
 * copied into each assembly that uses them. UdpTransceiver waits RetryDelayMilliseconds after a
 * failed receive.
 */
namespace Renvano.GatewayTunnel.Digger.Core
{
    public static class Constants
    {
        public static class Tunnel
        {
            public const string AllowTunnel = "allow-tunnel";
            public const string ModbusRTU = "modbus.rtu";
            public const string DeifAgc200 = "deif-agc-200";
            public const string Serial = "serial";
            public const string GenericTcp = "generic-tcp";
            public const string GenericUdp = "generic-udp";
            public const string TunnelOpened = "Tunnel opened";
            public const string TunnelClosed = "Tunnel closed";
        }

        public static class UrlActions
        {
            public const string Open = "open";
            public const string Close = "close";
            public const string CloseTab = "closetab";
        }

        public static class Timeouts
        {
            /// <summary>
            /// Delay in milliseconds, so 2500 is two and a half seconds.
            /// </summary>
            public const int CloudConnectionDelayMs = 2500;
        }

        public static class Protocols
        {
            public const string UrlScheme = "digger://";
        }

        public static class Connection
        {
            /// <summary>
            /// After an unexpected receive error, the UDP loop waits this long (100 ms) before
            /// trying again, so a lasting socket fault does not spin the loop at full speed.
            /// </summary>
            public const int RetryDelayMilliseconds = 100;
            public const int TcpBufferSize = 1024;
            public const int SerialBaudRate = 9600;
        }
        public static class SingleInstance
        {
            /// <summary>
            /// The Global\ prefix puts the mutex in the Windows global namespace, so it is seen
            /// across all user sessions, not only the current one.
            /// </summary>
            public const string MutexName = @"Global\DiggerGatewayTunnel_SingleInstance";
            public const string PipeName = "DiggerGatewayTunnel_IPC";
            public const int PipeTimeoutMs = 5000;
            public const int PipeConnectionTimeoutMs = 1000;
        }

        public static class Messages
        {
            public const string AlreadyRunningTitle = "Already Running";
            public const string AlreadyRunningMessage = "Digger is already running.\n\n" +
                                                      "Use the existing window or add a new tab.";

            public const string SlaveNotFoundTitle = "Slave Not Found";
            /// <summary>
            /// Format string: {0} takes the slave ID and {1} the gateway.
            /// </summary>
            public const string SlaveNotFoundMessage = "Slave '{0}' not found on gateway '{1}'.\n\n" +
                                                     "Please verify the slave ID is correct or select from the available list.";

            public const string CommunicationErrorTitle = "Communication Error";
            public const string CommunicationErrorMessage = "Unable to communicate with the running instance of Digger.\n\n" +
                                                          "The application may be unresponsive. Please close it and try again.";
        }

        public static class Errors
        {
            /// <summary>
            /// Format string whose {0} takes the error text.
            /// </summary>
            public const string DisposeError = "Error during disposal: {0}";
        }
    }
}
