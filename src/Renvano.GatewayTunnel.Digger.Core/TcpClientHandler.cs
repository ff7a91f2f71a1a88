using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Renvano.GatewayTunnel.Contracts.Proxy;

namespace Renvano.GatewayTunnel.Digger.Core
{
    /// <summary>
    /// One TCP client relayed through its own cloud connection, built in the constructor.
    /// </summary>
    public class TcpClientHandler
    {
        private readonly TcpClient _client;
        private readonly CloudConnection _cloudConnection;
        private readonly CancellationTokenSource _ctsHandle = new CancellationTokenSource();

        public TcpClientHandler(TcpClient client, string targetDevice, string slaveId, Func<Task<string?>> accessTokenProvider)
        {
            _client = client;
            _cloudConnection = new CloudConnection(targetDevice, slaveId, accessTokenProvider);
        }

        /// <summary>
        /// Opens the tunnel and relays until the client closes, the tunnel closes or Stop is
        /// called; then stops the cloud connection and closes the client.
        /// </summary>
        public async Task HandleAsync()
        {
            _cloudConnection.TunnelResponse += OnCloudConnection_TunnelResponse;
            _cloudConnection.TunnelClosed += Stop;
            try
            {
                await _cloudConnection.StartAsync().ConfigureAwait(false);

                var stream = _client.GetStream();
                var buffer = new byte[Constants.Connection.TcpBufferSize];
                int read;
                while ((read = await stream.ReadAsync(buffer, _ctsHandle.Token).ConfigureAwait(false)) > 0)
                    _cloudConnection.Send(buffer[..read]);
            }
            catch (OperationCanceledException) when (_ctsHandle.IsCancellationRequested)
            {
                // Stopped
            }
            finally
            {
                _cloudConnection.TunnelResponse -= OnCloudConnection_TunnelResponse;
                _cloudConnection.TunnelClosed -= Stop;
                _cloudConnection.Stop();
                _client.Close();
            }
        }

        /// <summary>
        /// Makes a running HandleAsync return.
        /// </summary>
        public void Stop()
        {
            _ctsHandle.Cancel();
        }

        private void OnCloudConnection_TunnelResponse(TunnelResponseEventArgs e)
        {
            if (e.Data == null)
                return;

            try
            {
                _client.GetStream().Write(e.Data);
            }
            catch (Exception)
            {
                // The client is gone; the read loop ends on its own.
            }
        }
    }
}
