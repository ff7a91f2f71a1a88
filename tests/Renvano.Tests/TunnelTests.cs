/*
 * Integration tests that run the TCP and UDP tunnel transceivers and the application logger
 * against a stub service shared through a collection fixture. Each test logs in as a stub user to
 * get a token, starts a transceiver on a free loopback port, then talks to it as a client and
 * checks the bytes that come back or the error raised. Every wait is capped by Patience, so a
 * missing reply fails the test instead of hanging it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Renvano.Common.Internal.Api.Contracts.Account;
using Renvano.GatewayTunnel.Contracts.Proxy;
using Renvano.GatewayTunnel.Digger.Core;
using Renvano.GatewayTunnel.Digger.Core.Logger;

namespace Renvano.Tests;

/// <summary>
/// Tests in this xUnit collection share one StubFixture instance and do not run in parallel with
/// each other.
/// </summary>
[Collection("stub")]
public class TunnelTests
{
    private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);
    private readonly StubFixture _stub;

    public TunnelTests(StubFixture stub)
    {
        _stub = stub;
        // The variable is set for the whole process before any test builds a transceiver, so every
        // tunnel in these tests reaches the stub.
        Environment.SetEnvironmentVariable("DIGGER_CORE_BASE_URL", stub.Url);
    }

    private async Task<string> TokenAsync() =>
        (await _stub.AnonymousClient().Account.LoginUserAsync(new LoginUserRequest { Email = "anna@example.com", Password = "anna-pass" })).Token;

    private static int FreeTcpPort()
    {
        // Port 0 lets the OS pick a free port, and stopping the listener releases it for the
        // transceiver to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static async Task<string> ReadAsync(NetworkStream stream, int count)
    {
        var buffer = new byte[count];
        // ReadExactlyAsync waits for all count bytes, so a short reply ends in a timeout or
        // end-of-stream error rather than partial text.
        await stream.ReadExactlyAsync(buffer).AsTask().WaitAsync(Patience);
        return Encoding.UTF8.GetString(buffer);
    }

    [Fact]
    public async Task TcpClientsEachGetTheirOwnBytesBack()
    {
        var token = await TokenAsync();
        var port = FreeTcpPort();
        await using var transceiver = new TcpTransceiver("GW-0001", "1", () => Task.FromResult<string?>(token), port);
        var errors = new List<Exception>();
        transceiver.OnConnectionError += errors.Add;
        await transceiver.StartAsync();

        using var first = new TcpClient();
        using var second = new TcpClient();
        // Both clients connect before either writes, so the tunnel has to keep two connections
        // apart at the same time.
        await first.ConnectAsync(IPAddress.Loopback, port);
        await second.ConnectAsync(IPAddress.Loopback, port);
        await first.GetStream().WriteAsync(Encoding.UTF8.GetBytes("first client"));
        await second.GetStream().WriteAsync(Encoding.UTF8.GetBytes("second"));

        // The second client is read first, so replies must not depend on connection order; 6 and
        // 12 are the UTF-8 byte counts of the sent strings.
        Assert.Equal("second", await ReadAsync(second.GetStream(), 6));
        Assert.Equal("first client", await ReadAsync(first.GetStream(), 12));
        // A further round trip shows the first connection still works after its first reply.
        await first.GetStream().WriteAsync(Encoding.UTF8.GetBytes("again"));
        Assert.Equal("again", await ReadAsync(first.GetStream(), 5));
        Assert.Empty(errors);
    }

    [Fact]
    public async Task UnknownDeviceIsReportedAsConnectionError()
    {
        var token = await TokenAsync();
        var port = FreeTcpPort();
        await using var transceiver = new TcpTransceiver("GW-UNKNOWN", "1", () => Task.FromResult<string?>(token), port);
        // TrySetResult keeps only the first reported error; the error appears only after a client
        // connects.
        var error = new TaskCompletionSource<Exception>();
        transceiver.OnConnectionError += ex => error.TrySetResult(ex);
        await transceiver.StartAsync();

        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, port);
        Assert.Contains(TunnelErrorCodes.GatewayUnavailable, (await error.Task.WaitAsync(Patience)).Message);
    }

    [Fact]
    public async Task UdpDatagramComesBackToItsSender()
    {
        var token = await TokenAsync();
        int port;
        using (var probe = new UdpClient(0))
            port = ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
        await using var transceiver = new UdpTransceiver("GW-0001", "1", () => Task.FromResult(token), port);
        await transceiver.StartAsync();

        using var sender = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        await sender.SendAsync(Encoding.UTF8.GetBytes("ping"), new IPEndPoint(IPAddress.Loopback, port));
        var answer = await sender.ReceiveAsync().WaitAsync(Patience);
        Assert.Equal("ping", Encoding.UTF8.GetString(answer.Buffer));

        // Stop releases the port before it returns.
        transceiver.Stop();
        // The assertion is that StartAsync can bind the same port again without throwing.
        await using var again = new UdpTransceiver("GW-0001", "1", () => Task.FromResult(token), port);
        await again.StartAsync();
    }

    [Fact]
    public async Task LogMessageReachesTheLoggingService()
    {
        ApplicationLogger.LogMessage(await TokenAsync(), "tunnel log test");

        var deadline = DateTime.UtcNow + Patience;
        // The loop polls every 50 ms until the entry appears or Patience runs out. The final check
        // is stricter, since it also requires the "message: " prefix.
        while (!_stub.State.Logs.Any(l => l.Contains("anna@example.com") && l.Contains("tunnel log test")) && DateTime.UtcNow < deadline)
            await Task.Delay(50);
        Assert.Contains(_stub.State.Logs, l => l.Contains("anna@example.com") && l.Contains("message: tunnel log test"));
    }
}
