using System;

namespace Renvano.GatewayTunnel.Contracts.Proxy
{
    /// <summary>
    /// Carries the Data bytes of one TunnelResponse, with its optional Debug text.
    /// </summary>
    public class TunnelResponseEventArgs : EventArgs
    {
        public byte[]? Data { get; }
        public string? Debug { get; }

        public TunnelResponseEventArgs(byte[]? data, string? debug)
        {
            Data = data;
            Debug = debug;
        }
    }
}
