// The stand-in web server's program: `Server [PORT] [FLAG]` (or SERVER_PORT / SERVER_FLAG), runs until stopped.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_PORT") ?? "8088";
            string flag = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SERVER_FLAG") ?? "us";
            WebServer server = new WebServer(int.Parse(port), flag);
            server.Log = Console.Out;
            Console.WriteLine("Serving on 127.0.0.1:" + server.Port + " (flag " + flag + "); use HTTP_PROXY=http://127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
