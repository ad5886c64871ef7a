// Stand-in for the app's outside web hosts: one loopback server used as the HTTP proxy, answering by path.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public class WebServer
    {
        readonly TcpListener listener;
        readonly string flag;
        readonly string root;

        // Where each request is logged (the program's console), if set.
        public TextWriter Log;

        // Port 0 takes a free one; flag is the country the IP service reports.
        public WebServer(int port, string flag, string root = null)
        {
            this.flag = flag;
            this.root = root ?? Path.Combine(AppContext.BaseDirectory, "www");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (Exception)
            {
                // Stop ends the listener, and with it this loop.
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string caller = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    int status;
                    string type = "text/plain";
                    byte[] body = null;
                    if (request.Length < 3 || request[0] != "GET")
                    {
                        status = 405;
                    }
                    else
                    {
                        // A proxy request names the whole URL; only its path counts.
                        string target = request[1];
                        string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target.Split('?')[0];
                        if (path == "/get_ipinfo.do")
                        {
                            type = "application/json";
                            body = Encoding.UTF8.GetBytes("{\"SrcIp\":\"" + caller + "\",\"Flag\":\"" + flag + "\"}");
                        }
                        else if (path == "/ic.asp")
                        {
                            type = "text/html";
                            body = Encoding.UTF8.GetBytes("<html><body>\n<center>IP: [" + caller + "]</center>\n</body></html>\n");
                        }
                        else if (path.StartsWith("/update/", StringComparison.Ordinal) && !path.Contains(".."))
                        {
                            string file = Path.Combine(root, Uri.UnescapeDataString(path.Substring(1)));
                            if (File.Exists(file))
                            {
                                type = "application/octet-stream";
                                body = File.ReadAllBytes(file);
                            }
                        }
                        status = body != null ? 200 : 404;
                    }
                    body = body ?? Encoding.ASCII.GetBytes(status == 404 ? "Not Found" : "Method Not Allowed");
                    Log?.WriteLine(caller + " " + string.Join(" ", request) + " -> " + status);
                    string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Method Not Allowed")
                        + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] h = Encoding.ASCII.GetBytes(head);
                    stream.Write(h, 0, h.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    // A caller that hangs up or a server that stops ends only this request.
                    Log?.WriteLine("request failed: " + e.Message);
                }
            }
        }
    }
}
