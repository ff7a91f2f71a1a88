// Stand-in for the tunnel hub of the core host and for the gateway device behind it, which
// echoes every request's data back; not the real service.
using Microsoft.AspNetCore.SignalR;
using Renvano.GatewayTunnel.Contracts.Proxy;
using Renvano.GatewayTunnel.Contracts.Proxy.Messages;

namespace Stubs.Server;

public class TunnelHub : Hub
{
    private const string TunnelKey = "tunnel";
    private readonly StubState _state;

    public TunnelHub(StubState state)
    {
        _state = state;
    }

    [HubMethodName(HandlerMethodNames.Server.TunnelOpenRequest)]
    public async Task OpenAsync(TunnelOpenRequest request)
    {
        if (_state.UserOf(Context.GetHttpContext()!.Request) == null)
            throw new HubException(TunnelErrorCodes.UnknownUser);
        if (!_state.Data.Gateways.Any(g => g.SerialNumber == request.DeviceId))
            throw new HubException(TunnelErrorCodes.GatewayUnavailable);

        var correlationId = _state.NextCorrelationId();
        Context.Items[TunnelKey] = correlationId;
        await Clients.Caller.SendAsync(HandlerMethodNames.Client.TunnelOpenResponse, new TunnelOpenResponse { CorrelationId = correlationId });
    }

    [HubMethodName(HandlerMethodNames.Server.TunnelRequest)]
    public Task RequestAsync(TunnelRequest request)
    {
        if (!Context.Items.TryGetValue(TunnelKey, out var correlationId) || (int)correlationId! != request.CorrelationId)
            throw new HubException("No open tunnel with that correlation id");

        return Clients.Caller.SendAsync(HandlerMethodNames.Client.TunnelResponse, new TunnelResponse { Data = request.Data });
    }

    [HubMethodName(HandlerMethodNames.Server.TunnelCloseRequest)]
    public Task CloseAsync(TunnelCloseRequest request)
    {
        Context.Items.Remove(TunnelKey);
        return Clients.Caller.SendAsync(HandlerMethodNames.Client.TunnelCloseResponse, new TunnelCloseResponse());
    }
}
