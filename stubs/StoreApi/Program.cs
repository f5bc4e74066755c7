// Starts the store's stand-in server (see StoreServer.cs) alone: dotnet run --project stubs/StoreApi -- --port 8085
using System;

namespace PlayerOOB.StoreApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8085;
            int index = Array.IndexOf(args, "--port");
            if (index >= 0 && index + 1 < args.Length)
            {
                port = int.Parse(args[index + 1]);
            }

            using (StoreServer server = StoreServer.Start(port, Console.Out))
            {
                Console.WriteLine("Store stand-in listening on " + server.ProxyAddress + " (use it as http_proxy); Ctrl+C stops it.");
                server.WaitForShutdown();
            }
        }
    }
}
