using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Renvano.GatewayTunnel.Contracts.Proxy;
using Renvano.GatewayTunnel.Contracts.Proxy.Messages;
using Renvano.GatewayTunnel.Digger.Core.Helpers;

namespace Renvano.GatewayTunnel.Digger.Core
{
    /// <summary>
    /// One tunnel to a slave on a gateway device, over its own hub connection: a TunnelResponse
    /// carries no correlation id, so responses can only be told apart by connection.
    /// </summary>
    public class CloudConnection
    {
        private readonly string _targetDevice;
        private readonly string _slaveId;
        private readonly HubConnection _hubConnection;
        private readonly object _lockSend = new object();
        private Task _tskSend = Task.CompletedTask;
        private int _correlationId;
        private int _closed;

        public event Action? TunnelOpened;
        public event Action? TunnelClosed;
        public event Action<TunnelResponseEventArgs>? TunnelResponse;

        public CloudConnection(string targetDevice, string slaveId, Func<Task<string?>> accessTokenProvider)
        {
            _targetDevice = targetDevice;
            _slaveId = slaveId;
            _hubConnection = new HubConnectionBuilder()
                .WithUrl(ApplicationHelper.GetDefaultParameter("GatewayTunnel", "Hub"), options => options.AccessTokenProvider = accessTokenProvider)
                .Build();

            _hubConnection.On<TunnelResponse>(HandlerMethodNames.Client.TunnelResponse,
                response => TunnelResponse?.Invoke(new TunnelResponseEventArgs(response.Data, response.Debug)));
            _hubConnection.On<TunnelCloseResponse>(HandlerMethodNames.Client.TunnelCloseResponse, _ => OnClosed());
            _hubConnection.Closed += _ =>
            {
                OnClosed();
                return Task.CompletedTask;
            };
        }

        /// <summary>
        /// Connects and opens the tunnel. Throws TimeoutException when the hub does not answer
        /// within Constants.Timeouts.CloudConnectionDelayMs, and the hub's error when it refuses.
        /// </summary>
        public async Task StartAsync()
        {
            var timeout = TimeSpan.FromMilliseconds(Constants.Timeouts.CloudConnectionDelayMs);
            var openResponse = new TaskCompletionSource<TunnelOpenResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (_hubConnection.On<TunnelOpenResponse>(HandlerMethodNames.Client.TunnelOpenResponse, response => openResponse.TrySetResult(response)))
            {
                await _hubConnection.StartAsync().ConfigureAwait(false);
                await _hubConnection.InvokeAsync(HandlerMethodNames.Server.TunnelOpenRequest, new TunnelOpenRequest
                {
                    DeviceId = _targetDevice,
                    SlaveId = _slaveId
                }).WaitAsync(timeout).ConfigureAwait(false);

                _correlationId = (await openResponse.Task.WaitAsync(timeout).ConfigureAwait(false)).CorrelationId;
            }

            TunnelOpened?.Invoke();
        }

        /// <summary>
        /// Queues the data for the device; requests go out in the order Send is called.
        /// </summary>
        public void Send(byte[] data)
        {
            var request = new TunnelRequest
            {
                CorrelationId = _correlationId,
                DeviceId = _targetDevice,
                Data = data
            };

            lock (_lockSend)
            {
                _tskSend = _tskSend.ContinueWith(_ => _hubConnection.SendAsync(HandlerMethodNames.Server.TunnelRequest, request),
                    TaskScheduler.Default).Unwrap();
            }
        }

        /// <summary>
        /// Closes the tunnel and the hub connection without waiting for either.
        /// </summary>
        public void Stop()
        {
            _ = StopAsync();
        }

        private async Task StopAsync()
        {
            try
            {
                if (_hubConnection.State == HubConnectionState.Connected)
                {
                    await _hubConnection.SendAsync(HandlerMethodNames.Server.TunnelCloseRequest, new TunnelCloseRequest
                    {
                        CorrelationId = _correlationId,
                        DeviceId = _targetDevice
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // The connection is closed below either way.
            }

            await _hubConnection.DisposeAsync().ConfigureAwait(false);
        }

        private void OnClosed()
        {
            // The close answer and the end of the connection both close the tunnel; raise it once.
            if (Interlocked.Exchange(ref _closed, 1) == 0)
                TunnelClosed?.Invoke();
        }
    }
}
