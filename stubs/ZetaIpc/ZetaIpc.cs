// Stand-in for the ZetaIpc library, which no package registry here serves: only the members this
// program calls. A request is one line of text over a loopback TCP connection, answered by one line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ZetaIpc.Runtime.Server
{
    public class ReceivedRequestEventArgs : EventArgs
    {
        public ReceivedRequestEventArgs(string request)
        {
            Request = request;
        }

        public string Request { get; }
        public string Response { get; set; }
        public bool Handled { get; set; }
    }

    public class IpcServer
    {
        private TcpListener _listener;

        public event EventHandler<ReceivedRequestEventArgs> ReceivedRequest;

        public int Port { get; private set; }

        /// <summary>
        /// Listens on the loopback address; port 0 picks a free port.
        /// </summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Listen) { IsBackground = true, Name = "IpcServer" }.Start();
        }

        private void Listen()
        {
            while (true)
            {
                var client = _listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, new UTF8Encoding(false)))
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
            {
                var args = new ReceivedRequestEventArgs(reader.ReadLine());
                ReceivedRequest?.Invoke(this, args);
                writer.WriteLine(args.Response);
            }
        }
    }
}

namespace ZetaIpc.Runtime.Client
{
    public class IpcClient
    {
        private int _port;
        private int _timeout;

        /// <summary>
        /// A timeout of 0 waits as long as it takes.
        /// </summary>
        public void Initialize(int port, int timeoutMilliseconds)
        {
            _port = port;
            _timeout = timeoutMilliseconds;
        }

        public string Send(string request)
        {
            using (var client = new TcpClient())
            {
                client.ReceiveTimeout = _timeout;
                client.SendTimeout = _timeout;
                client.Connect(IPAddress.Loopback, _port);
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, new UTF8Encoding(false)))
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true })
                {
                    writer.WriteLine(request);
                    return reader.ReadLine();
                }
            }
        }
    }
}
