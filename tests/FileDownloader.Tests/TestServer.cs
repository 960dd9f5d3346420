/*
 * An HTTP server for tests. The constructor finds a free loopback port, starts listening on it and
 * runs Listen on a background thread. Each request is logged as a line in Requests under a lock,
 * then handled on the thread pool by the test's handler, after which the response is closed.
 * ServeFile and Send are the building blocks handlers use. Dispose closes the listener, which also
 * ends Listen.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FileDownloader.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that hands each request to the test's handler and keeps a
    /// line per request ("GET /path bytes=10-").
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Action<HttpListenerContext> handler;
        /// <summary>
        /// Read it under lock (Requests), as the listener thread appends to it.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public readonly string Prefix;

        public TestServer(Action<HttpListenerContext> handler)
        {
            this.handler = handler;
            // Binding to port 0 lets the OS pick a free port. The probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Prefix = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is closed, which ends the thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                lock (Requests)
                    Requests.Add((context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Request.Headers["Range"]).Trim());
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // Exceptions are swallowed, such as writing to a connection that ServeFile
                    // aborted or the client closed.
                    try { handler(context); context.Response.Close(); }
                    catch (Exception) { }
                });
            }
        }

        /// <summary>
        /// Serves data with Range support, a chunk at a time with a pause between chunks; the
        /// connection is dropped once dropAt bytes of the file have gone out (-1: never).
        /// </summary>
        public static void ServeFile(HttpListenerContext context, byte[] data, int delay, long dropAt)
        {
            var response = context.Response;
            var range = context.Request.Headers["Range"];
            // Only "bytes=N-" ranges are read. "bytes=300000-" minus its first 6 characters is
            // "300000-", which parses to 300000.
            long start = range == null ? 0 : long.Parse(range.Substring(6).TrimEnd('-'));
            response.Headers["Accept-Ranges"] = "bytes";
            response.ContentType = "application/zip";
            if (range != null)
            {
                response.StatusCode = 206;
                // For start 300000 of 1,000,000 bytes this sends "bytes 300000-999999/1000000" and
                // a length of 700,000.
                response.Headers["Content-Range"] = string.Format("bytes {0}-{1}/{2}", start, data.Length - 1, data.Length);
            }
            response.ContentLength64 = data.Length - start;
            // HEAD gets the same headers without a body.
            if (context.Request.HttpMethod == "HEAD")
                return;
            for (long position = start; position < data.Length; position += 16384)
            {
                // The check runs before each chunk, so the cut falls on the first chunk boundary
                // at or past dropAt.
                if (dropAt >= 0 && position >= dropAt)
                {
                    response.Abort();
                    return;
                }
                response.OutputStream.Write(data, (int)position, (int)Math.Min(16384, data.Length - position));
                Thread.Sleep(delay);
            }
        }

        public static void Send(HttpListenerContext context, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
