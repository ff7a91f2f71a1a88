/*
 * Bridges a local UDP port to a cloud tunnel: datagrams arriving on the port go out through a
 * CloudConnection, and tunnel responses go back as datagrams to the latest sender. StartAsync
 * binds the port, subscribes to the connection's events, starts the connection and then starts a
 * background receive loop; the loop and the response handler share the UdpClient and the
 * last-sender endpoint. DisposeAsync, reached through Stop, a failed start or the tunnel-closed
 * event, cancels the loop, waits for it, unhooks the events, stops the connection and closes the
 * socket, doing the work only once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;
using Microsoft.AspNetCore.SignalR.Client;
using Renvano.GatewayTunnel.Contracts.Proxy;
using Renvano.GatewayTunnel.Digger.Core.Configuration;


namespace Renvano.GatewayTunnel.Digger.Core
{
    public class UdpTransceiver : IAsyncDisposable
    {
        private readonly string _targetDevice;
        private readonly string _slaveId;
        private readonly Func<Task<string>> _accessTokenProvider;
        private readonly int _port;
        private Task _receiveTask;
        private UdpClient _udpClient;
        /// <summary>
        /// Written by the receive loop and read by OnTunnelResponse; it stays null until the first
        /// non-empty datagram arrives.
        /// </summary>
        private IPEndPoint? _lastSender;
        private CloudConnection _cloudConnection;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Set at the start of DisposeAsync, so later calls return at once and StartAsync throws.
        /// </summary>
        private bool _disposed;

        public UdpTransceiver(
            string targetDevice,
            string slaveId,
            Func<Task<string>> accessTokenProvider,
            int port)
        {
            _targetDevice = targetDevice;
            _slaveId = slaveId;
            _accessTokenProvider = accessTokenProvider;
            _port = port;
        }

        public async Task StartAsync()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(UdpTransceiver));

            try
            {
                _cts = new CancellationTokenSource();

                // Binds the port on all local interfaces; if the port is in use this throws, and
                // the catch below tears down whatever exists.
                _udpClient = new UdpClient(_port);
                
                _cloudConnection = new CloudConnection(
                    _targetDevice,
                    _slaveId,
                    _accessTokenProvider);

                _cloudConnection.TunnelOpened += OnTunnelOpened;
                _cloudConnection.TunnelClosed += OnTunnelClosed;
                _cloudConnection.TunnelResponse += OnTunnelResponse;

                await _cloudConnection.StartAsync().ConfigureAwait(false);

                // Started only after the connection is up, so no datagram is forwarded before the
                // tunnel exists.
                _receiveTask = Task.Run(async () => await ReceiveLoopAsync(_cts.Token), _cts.Token);
            }
            catch (Exception)
            {
                // DisposeAsync null-checks each field, so it can clean up after a failure at any
                // step above.
                await DisposeAsync();
                throw;
            }
        }

        private async Task ReceiveLoopAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var result = await _udpClient.ReceiveAsync(cancellationToken).ConfigureAwait(false);
                    // Empty datagrams are ignored and leave the reply target unchanged.
                    if (result.Buffer != null && result.Buffer.Length > 0)
                    {
                        // Responses go back to whoever sent the last datagram.
                        _lastSender = result.RemoteEndPoint;
                        _cloudConnection?.Send(result.Buffer);
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception)
                {
                    // If cancellation comes during this delay, Task.Delay throws out of the loop;
                    // DisposeAsync's await of _receiveTask swallows that.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        await Task.Delay(Constants.Connection.RetryDelayMilliseconds, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns once the socket is closed, so the port can be bound again at once.
        /// </summary>
        public void Stop()
        {
            // Blocks the calling thread until disposal has finished.
            DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public async ValueTask DisposeAsync()
        {
            if (_disposed)
                return;

            _disposed = true;

            try
            {
                // Cancelling first ends the pending ReceiveAsync, so the await of the loop below
                // can complete.
                _cts?.Cancel();

                if (_receiveTask != null)
                {
                    try
                    {
                        await _receiveTask.ConfigureAwait(false);
                    }
                    catch
                    {
                    }
                }

                // Unhooked before Stop, so events raised while the connection shuts down no longer
                // reach this instance.
                if (_cloudConnection != null)
                {
                    _cloudConnection.TunnelOpened -= OnTunnelOpened;
                    _cloudConnection.TunnelClosed -= OnTunnelClosed;
                    _cloudConnection.TunnelResponse -= OnTunnelResponse;
                    _cloudConnection.Stop();
                }

                _udpClient?.Close();
                _udpClient?.Dispose();
                _cts?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void OnTunnelOpened()
        {
        }

        private void OnTunnelClosed()
        {
            // Closing the tunnel tears down the whole bridge; _disposed stops a later Stop from
            // repeating the work.
            DisposeAsync();
        }

        private void OnTunnelResponse(TunnelResponseEventArgs e)
        {
            if (_udpClient != null)
            {
                // Data is dropped until some datagram has arrived, as there is no address to reply
                // to before then.
                if (e?.Data != null && _lastSender != null)
                {
                    try
                    {
                        // Send errors are ignored, so one failed reply does not affect later
                        // responses.
                        _udpClient.Send(e.Data, e.Data.Length, _lastSender);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
