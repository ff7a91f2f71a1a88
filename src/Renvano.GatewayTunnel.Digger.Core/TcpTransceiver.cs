/*
 * Accepts TCP connections on the given port on every local interface and runs one TcpClientHandler
 * per accepted client on the thread pool, giving each the target device, slave id and token
 * provider. StartAsync creates the cancellation source and listener and starts a background accept
 * loop. DisposeAsync, which Stop calls, cancels that source, stops the listener, stops every live
 * handler and waits for the handlers and then the loop. The handler dictionary is shared by the
 * accept loop, each handler's cleanup and disposal, and the semaphore keeps adding entries apart
 * from the stop-and-wait pass.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Renvano.GatewayTunnel.Contracts.Proxy;

namespace Renvano.GatewayTunnel.Digger.Core
{
    public class TcpTransceiver : IAsyncDisposable
    {
        /// <summary>
        /// Raised on a thread-pool thread for a client reset during accept, for a handler that
        /// fails and for an accept loop that ends unexpectedly; exceptions that arrive after
        /// cancellation end the loop without being reported here.
        /// </summary>
        public event Action<Exception>? OnConnectionError;

        private readonly string _targetDevice;
        private readonly string _slaveId;
        private readonly Func<Task<string?>> _accessTokenProvider;
        private readonly int _port;

        private Task? _tskServerLoop;
        private TcpListener? _server;
        private CancellationTokenSource? _cts;

        /// <summary>
        /// Maps each running handler to the task that runs it; each task removes its own entry when
        /// it finishes.
        /// </summary>
        private ConcurrentDictionary<TcpClientHandler, Task> _tcpClientHandlers = new ConcurrentDictionary<TcpClientHandler, Task>();
        private SemaphoreSlim _lockTcpClientHandlers = new SemaphoreSlim(1);

        /// <summary>
        /// Set once by DisposeAsync; after that StartAsync throws and another DisposeAsync returns
        /// at once.
        /// </summary>
        private bool _disposed;

        public TcpTransceiver(string targetDevice, string slaveId, Func<Task<string?>> accessTokenProvider, int port)
        {
            _targetDevice = targetDevice;
            _slaveId = slaveId;
            _accessTokenProvider = accessTokenProvider;
            _port = port;
        }

        public async Task StartAsync()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(TcpTransceiver));

            // A fresh source per start; the loop, its accept registration and every handler task
            // all use this one token.
            _cts = new CancellationTokenSource();

            _server = new TcpListener(new IPEndPoint(IPAddress.Any, _port));
            _server.Start();

            _tskServerLoop = Task.Run(async () =>
            {
                try
                {
                    while (!_cts.Token.IsCancellationRequested)
                    {
                        TcpClient client;
                        try
                        {
                            // Venter på klient og kan breakes ved cancel
                            using var tcpClientTask = _server.AcceptTcpClientAsync();
                            // Registering Stop on the token makes cancellation stop the listener,
                            // which ends the pending accept with an exception instead of leaving
                            // it blocked; the registration is released once the accept completes.
                            using (_cts.Token.Register(() => _server.Stop()))
                            {
                                client = await tcpClientTask.ConfigureAwait(false);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // Listener disposed → exit loop stille
                            if (_cts.Token.IsCancellationRequested)
                                break;
                            else
                                throw;
                        }
                        catch (SocketException ex) when (ex.SocketErrorCode == SocketError.OperationAborted)
                        {
                            // Windows lyder når listener stoppes under blocking accept
                            if (_cts.Token.IsCancellationRequested)
                                break;
                            else
                                throw;
                        }
                        catch (SocketException ex) when (ex.SocketErrorCode is SocketError.ConnectionReset or SocketError.ConnectionAborted)
                        {
                            // A client that went away before it was accepted ends only its own accept
                            if (_cts.Token.IsCancellationRequested)
                                break;
                            // Only this accept is lost; the loop goes on to accept the next
                            // client.
                            OnConnectionError?.Invoke(ex);
                            continue;
                        }

                        // Waiting with the token means a loop blocked here while disposal holds
                        // the semaphore ends with a cancellation exception, which the outer filter
                        // treats as a normal exit.
                        await _lockTcpClientHandlers.WaitAsync(_cts.Token).ConfigureAwait(false);
                        try
                        {
                            // Session per connection
                            var tcpClientHandler = new TcpClientHandler(client, _targetDevice, _slaveId, _accessTokenProvider);

                            // Adding under the semaphore means DisposeAsync, which holds it while
                            // stopping and awaiting handlers, sees a set that no longer grows.
                            _tcpClientHandlers.TryAdd(tcpClientHandler, Task.Run(async () =>
                            {
                                try
                                {
                                    await tcpClientHandler.HandleAsync().ConfigureAwait(false);
                                }
                                catch (TimeoutException ex)
                                {
                                    OnConnectionError?.Invoke(ex);
                                }
                                catch (Exception ex)
                                {
                                    OnConnectionError?.Invoke(ex);
                                }
                                finally
                                {
                                    // Runs on success and on failure, so a finished handler leaves
                                    // the dictionary either way.
                                    _tcpClientHandlers.TryRemove(tcpClientHandler, out _);
                                }
                            }, _cts.Token));
                        }
                        finally
                        {
                            _lockTcpClientHandlers.Release();
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    // natural exit
                }
                catch (SocketException ex) when (
                    ex.SocketErrorCode == SocketError.OperationAborted ||
                    (_cts?.Token.IsCancellationRequested ?? false))
                {
                    // natural exit
                }
                catch (Exception) when (_cts?.Token.IsCancellationRequested ?? false)
                {
                    // natural exit
                }
                catch (Exception ex)
                {
                    // Any other failure ends the accept loop, so no further clients are accepted.
                    OnConnectionError?.Invoke(ex);
                }
            }, _cts.Token);
        }

        /// <summary>
        /// Stops listening, cancels active client handlers, and releases resources.
        /// </summary>
        public void Stop()
        {
            // The returned ValueTask is not awaited, so Stop returns before the handlers and the
            // loop have finished.
            DisposeAsync();
        }

        public async ValueTask DisposeAsync()
        {
            if (_disposed)
                return;

            _disposed = true;

            try
            {
                // Cancelling before stopping the listener lets the loop recognise the exception
                // from its interrupted accept as a normal exit.
                _cts?.Cancel();
                _server?.Stop();

                // Waits without a token, since the source is already cancelled.
                await _lockTcpClientHandlers.WaitAsync().ConfigureAwait(false);
                try
                {
                    // Every handler is stopped first so the wait below finishes; the concurrent
                    // dictionary tolerates handlers removing themselves during this enumeration.
                    foreach (var h in _tcpClientHandlers)
                        h.Key.Stop();
                    await Task.WhenAll(_tcpClientHandlers.Values).ConfigureAwait(false);
                }
                finally
                {
                    _lockTcpClientHandlers.Release();
                }

                if (_tskServerLoop is not null)
                {
                    // The loop's exceptions are ignored, since it is being shut down.
                    try { await _tskServerLoop.ConfigureAwait(false); } catch { }
                }

                // Disposed only after the handlers and the loop have finished using the semaphore
                // and token.
                _lockTcpClientHandlers?.Dispose();
                _cts?.Dispose();
            }
            catch (Exception) { }
        }
    }

}
