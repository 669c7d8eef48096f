/*
 * Provides the shared test servers and small helpers. StandInFixture starts one StandIn on two
 * free loopback ports, one for HTTP and one for the event socket. xUnit builds it once for the
 * StandIn collection and disposes it at the end. WaitFor and Received poll rather than read once,
 * since the server handles requests on other threads. DictionaryStore hands plugins their settings
 * and keeps nothing on Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CTI.Core.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CTI.Tests
{
    /// <summary>
    /// The PBX, Realworks and Exact stand-in on free loopback ports, shared by the tests.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string Credentials = "beebbbe28f11011dc00720e5991c1e6c@demo";
        /// <summary>
        /// The test assembly's folder, where data.json and the proxy executable are expected.
        /// </summary>
        public static readonly string Folder = Path.GetDirectoryName(typeof(StandInFixture).Assembly.Location);

        public readonly PbxStandIn.StandIn StandIn;
        public readonly string ApiUrl;
        public readonly string WebSocketUrl;

        public StandInFixture()
        {
            var httpPort = FreePort();
            var eventPort = FreePort();
            StandIn = new PbxStandIn.StandIn(httpPort, eventPort, Path.Combine(StandInFixture.Folder, "data.json"));
            ApiUrl = "http://127.0.0.1:" + httpPort;
            WebSocketUrl = "ws://127.0.0.1:" + eventPort;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system choose a free port; the port is read, and the listener is
            // stopped so the server can bind it.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string Get(string path)
        {
            using (var client = new WebClient())
            {
                return client.DownloadString(ApiUrl + path);
            }
        }

        /// <summary>
        /// Waits up to ten seconds for the condition.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // Checks up to 100 times, 100 ms apart, then once more for the result, so a condition
            // met on the last sleep still counts.
            for (var i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        public bool Received(string text)
        {
            // A substring match over every recorded line, including lines from earlier tests in
            // the collection.
            return WaitFor(() => StandIn.Received.Any(r => r.Contains(text)));
        }

        public void Dispose()
        {
            StandIn.Dispose();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }

    /// <summary>
    /// Settings as the program's configuration store hands them to the plugins.
    /// </summary>
    public class DictionaryStore : Dictionary<string, object>, IConfigurationStore
    {
        public T Get<T>(string key)
        {
            // A missing key throws KeyNotFoundException, and an unboxing cast needs the exact
            // stored type, so an int setting must be stored as int, not long.
            return (T)this[key];
        }

        public void Set(string key, object value)
        {
            this[key] = value;
        }

        /// <summary>
        /// There is nothing to persist, because the dictionary is the whole store.
        /// </summary>
        public void Save()
        {
        }
    }
}
