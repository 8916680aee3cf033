/*
 * Accepts HTTP requests with HttpListener and returns each request body as a frame, holding the
 * request context so a reply can be sent later. Each context is queued under a SHA-256 of its
 * body. GetContext hashes the frame it is given and dequeues the oldest context with that hash, so
 * identical bodies are matched in arrival order. The caller must pass back the same bytes
 * ReadAsync returned, and ConnectAsync must start the listener before ReadAsync.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communication.Protocols.HTTP;

public class HTTPServer : IFrameReader, IDisposable
{
    private readonly HttpListener _listener;
    private bool disposedValue;

    public HTTPServer(string prefix, params string[] prefixes)
    {
        _listener = new();
        _listener.Prefixes.Add(prefix);

        foreach (var additionalPrefix in prefixes)
        {
            _listener.Prefixes.Add(additionalPrefix);
        }
    }

    public bool IsConnected => _listener.IsListening;

    public Task ConnectAsync()
    {
        _listener.Start();

        return Task.CompletedTask;
    }

    public void Disconnect() => _listener.Stop();

    public async ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel)
    {
        // GetContextAsync takes no token, so cancel only affects copying the body.
        var context = await _listener.GetContextAsync();

        var stream = context.Request.InputStream;
        using var body = new MemoryStream();
        await stream.CopyToAsync(body, 81920, cancel);
        // The whole body is buffered in memory; an empty body gives an empty array, which is
        // hashed like any other.
        byte[] buffer = body.ToArray();

        var checksum = GetChecksum(buffer);

        // If another reader adds the same key between TryGetValue and TryAdd, TryAdd fails and
        // this call throws.
        if (!_responseQueues.TryGetValue(checksum, out var queue))
        {
            queue = [];
            if (!_responseQueues.TryAdd(checksum, queue))
            {
                throw new DataMisalignedException("Could not add new queue to response queues.");
            }
        }

        queue.Enqueue(context);
        return new(buffer);
    }

    public HttpListenerContext GetContext(ReadOnlySequence<byte> received)
    {
        var data = received.ToArray();
        var checksum = GetChecksum(data);

        if (_responseQueues.TryGetValue(checksum, out var queue)
            && queue.TryDequeue(out var context))
        {
            if (queue.Count == 0)
            {
                _responseQueues.TryRemove(checksum, out _);
            }

            return context;
        }

        // Thrown when the frame was never read here or all contexts for its hash were already
        // taken.
        throw new DataMisalignedException("Could not find a response context for the given message.");
    }

    private readonly ConcurrentDictionary<string, ConcurrentQueue<HttpListenerContext>> _responseQueues = [];

    private static readonly SHA256 ChecksumGenerator = SHA256.Create();

    private static string GetChecksum(byte[] received)
    {
        // The lock serializes use of the one shared SHA256 instance, and the Base64 text of the
        // hash is the dictionary key.
        lock (ChecksumGenerator) return Convert.ToBase64String(ChecksumGenerator.ComputeHash(received));
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _listener.Stop();
                _listener.Close();
            }

            disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
