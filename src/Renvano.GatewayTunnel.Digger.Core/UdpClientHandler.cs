/*
 * Pairs a UDP client with a CloudConnection built from the target device, slave id and access
 * token provider. When the cloud connection raises TunnelClosed, the handler stops itself, which
 * stops the cloud connection and cancels the handler's own token source if one exists.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Renvano.GatewayTunnel.Contracts.Proxy;

namespace Renvano.GatewayTunnel.Digger.Core
{
    public class UdpClientHandler
    {
        private readonly UdpClient _client;
        private readonly string _targetDevice;
        private readonly string _slaveId;
        private readonly CloudConnection _cloudConnection;
        private CancellationTokenSource? _ctsHandle;
        public UdpClientHandler(UdpClient client, string targetDevice, string slaveId, Func<Task<string?>> accessTokenProvider)
        {
            _client = client;
            _targetDevice = targetDevice;
            _slaveId = slaveId;
            _cloudConnection = new CloudConnection(targetDevice, slaveId, accessTokenProvider);
            // The lambda adapts the parameterless TunnelClosed event to the handler's
            // sender-and-arguments signature.
            _cloudConnection.TunnelClosed += () => OnCloudConnection_TunnelClosed(this, EventArgs.Empty);
        }

        public async Task HandleAsync()
        {

        }
        public void Stop()
        {
            _cloudConnection.Stop();
            // The null-conditional call means Stop does nothing here while no source has been
            // created.
            _ctsHandle?.Cancel();
        }


        private void OnCloudConnection_TunnelOpened(object? sender, System.EventArgs e)
        {

        }
        private void OnCloudConnection_TunnelClosed(object? sender, System.EventArgs e)
        {
            Stop();
        }
        private void OnCloudConnection_TunnelResponse(object? sender, TunnelResponseEventArgs e)
        {

        }

    }
}
