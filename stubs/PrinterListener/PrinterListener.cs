// STUB: stand-in for a network receipt printer (ESC/POS over raw TCP). It listens on the loopback
// address at the port it is given (0 = an ephemeral port, read back from Port) and keeps, per
// connection, the bytes received until the sender closes. Used by tests/CalraLin.Tests and
// examples/Receipt; it prints nothing.
using System.Net;
using System.Net.Sockets;
using System.Threading.Channels;

namespace Stubs;

public sealed class PrinterListener : IDisposable
{
    private readonly TcpListener _listener;
    private readonly Channel<byte[]> _jobs = Channel.CreateUnbounded<byte[]>();

    public PrinterListener(int port = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = AcceptLoopAsync();
    }

    public string Host => ((IPEndPoint)_listener.LocalEndpoint).Address.ToString();
    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    /// <summary>Waits for the next print job: all bytes of one connection.</summary>
    public async Task<byte[]> NextJobAsync(TimeSpan timeout)
    {
        using var cts = new CancellationTokenSource(timeout);
        return await _jobs.Reader.ReadAsync(cts.Token);
    }

    private async Task AcceptLoopAsync()
    {
        try
        {
            while (true)
            {
                TcpClient client = await _listener.AcceptTcpClientAsync();
                _ = ReceiveAsync(client);
            }
        }
        catch (ObjectDisposedException) { }
        catch (SocketException) { }
    }

    private async Task ReceiveAsync(TcpClient client)
    {
        using (client)
        {
            var buffer = new MemoryStream();
            await client.GetStream().CopyToAsync(buffer);
            _jobs.Writer.TryWrite(buffer.ToArray());
        }
    }

    public void Dispose() => _listener.Stop();
}
