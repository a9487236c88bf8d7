// Starts the backend stand-in (see Backend.cs) on the port given on its command line, bound to 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace AppServer {
    public static class Program {
        public static int Main(string[] args) {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port)) {
                Console.Error.WriteLine("usage: AppServer <port>");
                return 1;
            }
            string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            Backend backend = new Backend(port, dataFolder);
            backend.Start();
            Console.WriteLine("AppServer listening on " + backend.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
