// The host's part: plays Unity's role for the project's scripts (scenes, frames, the player's input).
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The device folder defaults to "device" under the current directory and "--device
        /// &lt;path&gt;" replaces it; any other argument is taken as the script path, and the last
        /// such argument wins. Without a script, commands are read from standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            string device = Path.Combine(Directory.GetCurrentDirectory(), "device");
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--device" && i + 1 < args.Length)
                {
                    device = args[++i];
                }
                else
                {
                    script = args[i];
                }
            }
            Host host = new Host(device);
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            // A line is read before Running is checked, so once quit is requested the line just
            // read is dropped and the loop ends. The method then returns 0.
            while ((line = input.ReadLine()) != null && host.Running)
            {
                host.Execute(line);
            }
            return 0;
        }
    }
}
