// Stand-in for the hosted PBX (HTTP API and event socket), the Realworks web service and the
// Exact Online REST API, none of which can be had here. It serves from data.json the routes the
// program calls, on the loopback ports it is given, and prints each request it acts on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace PbxStandIn
{
    public class StandIn : IDisposable
    {
        private readonly JObject _data;
        private readonly HttpListener _http = new HttpListener();
        private readonly WebSocketServer _events;
        private readonly ConcurrentDictionary<string, bool> _tokens = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<EventSocket, string> _subscribers = new ConcurrentDictionary<EventSocket, string>();

        /// <summary>
        /// Every request the stand-in acted on, as printed.
        /// </summary>
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

        public StandIn(int httpPort, int eventPort, string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
            _http.Prefixes.Add($"http://127.0.0.1:{httpPort}/");
            _http.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            _events = new WebSocketServer(IPAddress.Loopback, eventPort, false);
            _events.AddWebSocketService<EventSocket>("/", socket => { socket.StandIn = this; socket.EmitOnPing = true; });
            _events.Log.Level = LogLevel.Fatal;
            _events.Start();
        }

        public static void Main(string[] args)
        {
            using (new StandIn(int.Parse(args[0]), int.Parse(args[1]), args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")))
            {
                Console.WriteLine($"Stand-in listening: HTTP on 127.0.0.1:{args[0]}, event socket on 127.0.0.1:{args[1]}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _http.Close();
            _events.Stop();
        }

        private void Log(string line)
        {
            Received.Enqueue(line);
            Console.WriteLine(line);
        }

        private void Listen()
        {
            while (_http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            object reply;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                status = Route(request.HttpMethod, path, request, body, out reply);
            }
            catch (Exception ex)
            {
                status = 500;
                reply = new { error = ex.Message };
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply ?? new { }));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int Route(string method, string[] path, HttpListenerRequest request, string body, out object reply)
        {
            reply = null;
            var account = (JObject)_data["account"];
            var user = (JObject)_data["user"];
            var route = string.Join("/", path.Take(2));

            if (method == "PUT" && route == "v2/user_auth")
            {
                var data = JObject.Parse(body)["data"];
                var known = _data["credentials"].Any(c => (string)c["credentials"] == (string)data["credentials"] && (string)c["account_name"] == (string)data["account_name"]);
                Log($"user_auth {data["account_name"]}: {(known ? "signed in" : "refused")}");
                if (!known)
                    return 401;
                reply = Token();
                return 201;
            }
            if (route == "v2/token_auth")
            {
                if (!_tokens.ContainsKey(request.Headers["X-Auth-Token"] ?? ""))
                    return 401;
                Log("token_auth: token refreshed");
                reply = Token();
                return 200;
            }
            if (route == "ring")
            {
                return Ring(request.QueryString["number"], request.QueryString["extension"], request.QueryString["call_id"] ?? Guid.NewGuid().ToString(), out reply);
            }
            if (route == "drop")
            {
                var sockets = _subscribers.Keys.ToList();
                sockets.ForEach(s => s.Drop());
                Log($"dropped {sockets.Count} socket(s)");
                return 200;
            }
            if (route == "webservices/rest")
            {
                // .../ippbx/signaleergesprek/{owner}/{server}/{authkey}/{callid}/{caller}/{internal}/{format}/{confirm}/{timestamp}
                var realworks = _data["realworks"];
                var known = path[4] == (string)realworks["owner"] && path[5] == (string)realworks["server"] && path[6] == (string)realworks["authkey"];
                Log($"realworks signaleergesprek owner {path[4]} server {path[5]}: call {path[7]} from {path[8]} to {path[9]}{(known ? "" : " refused: unknown key")}");
                return known ? 200 : 400;
            }
            if (route == "api/v1")
            {
                var exact = _data["exact"];
                if (request.Headers["Authorization"] != "Bearer " + exact["access_token"])
                    return 401;
                Log("exact " + string.Join("/", path.Skip(2)));
                // Any path under api/v1 other than current gets the divisions from data.json,
                // whatever the division, endpoint or query options; the real Exact Online API
                // answers each endpoint with its own data and applies the query options.
                reply = new { d = new { results = path[2] == "current" ? new JArray(new JObject { ["CurrentDivision"] = exact["current_division"] }) : exact["divisions"] } };
                return 200;
            }
            if (route == "v2/accounts")
            {
                if (!_tokens.ContainsKey(request.Headers["X-Auth-Token"] ?? ""))
                    return 401;
                if (path[2] != (string)account["id"] || (path.Length > 4 && path[3] == "users" && path[4] != (string)user["id"]))
                    return 404;
                switch (path.Length > 3 ? path[3] + "/" + path.Length : "")
                {
                    case "":
                        reply = new { data = account, status = "success" };
                        return 200;
                    case "users/5":
                        reply = new { data = user, status = "success" };
                        return 200;
                    case "lists/6":
                        if (path[4] != (string)user["dynamic_cid_list"])
                            return 404;
                        reply = new { data = _data["list_entries"], status = "success" };
                        return 200;
                    case "users/7":
                        var cid = request.QueryString["cid-number"] == null ? user["caller_id"]["external"]
                            : new JObject { ["name"] = request.QueryString["cid-name"], ["number"] = request.QueryString["cid-number"] };
                        Log($"quickcall {path[6]} from {user["presence_id"]} as {cid["name"]} ({cid["number"]})");
                        reply = new { data = new { outbound_callee_id_number = path[6], outbound_caller_id_name = cid["name"], outbound_caller_id_number = cid["number"] }, status = "success" };
                        return 200;
                }
            }
            return 404;
        }

        private object Token()
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = true;
            var account = _data["account"];
            return new
            {
                auth_token = token,
                status = "success",
                data = new { account_id = account["id"], owner_id = _data["user"]["id"], reseller_id = account["reseller_id"], account_name = account["name"] }
            };
        }

        /// <summary>
        /// Sends a CHANNEL_CREATE for the leg that rings the extension to the account's subscribers.
        /// </summary>
        private int Ring(string number, string extension, string callId, out object reply)
        {
            var account = _data["account"];
            var message = JsonConvert.SerializeObject(new
            {
                action = "event",
                subscribed_key = "call.CHANNEL_CREATE.*",
                name = "CHANNEL_CREATE",
                routing_key = $"call.{account["id"]}.CHANNEL_CREATE.{callId}",
                data = new
                {
                    call_direction = "outbound",
                    call_id = callId,
                    caller_id_number = number,
                    caller_id_name = number,
                    callee_id_number = extension,
                    presence_id = $"{extension}@{account["realm"]}",
                    event_name = "CHANNEL_CREATE",
                    timestamp = DateTime.UtcNow.Ticks
                }
            });
            // Sockets are picked by account alone, so each one gets the event whatever binding it
            // subscribed to; the real event socket sends only the events that match a socket's
            // bindings.
            var sockets = _subscribers.Where(s => s.Value == (string)account["id"]).Select(s => s.Key).ToList();
            sockets.ForEach(s => s.Push(message));
            Log($"ring {extension} from {number} (call {callId}) to {sockets.Count} socket(s)");
            reply = new { call_id = callId, sockets = sockets.Count };
            return 200;
        }

        private class EventSocket : WebSocketBehavior
        {
            public StandIn StandIn;
            private readonly List<string> _bindings = new List<string>();

            public void Push(string message)
            {
                Send(message);
            }

            public void Drop()
            {
                Sessions.CloseSession(ID, CloseStatusCode.ServerError, "dropped");
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsPing)
                {
                    StandIn.Log("ping");
                    return;
                }
                var message = JObject.Parse(e.Data);
                if ((string)message["action"] != "subscribe" || !StandIn._tokens.ContainsKey((string)message["auth_token"] ?? ""))
                {
                    Send(JsonConvert.SerializeObject(new { action = "reply", request_id = message["request_id"], status = "error" }));
                    return;
                }
                _bindings.Add((string)message["data"]["binding"]);
                StandIn._subscribers[this] = (string)message["data"]["account_id"];
                StandIn.Log($"subscribe {message["data"]["binding"]} for account {message["data"]["account_id"]}");
                Send(JsonConvert.SerializeObject(new { action = "reply", request_id = message["request_id"], status = "success", data = new { subscribed = _bindings } }));
            }

            protected override void OnClose(CloseEventArgs e)
            {
                StandIn._subscribers.TryRemove(this, out _);
            }
        }
    }
}
