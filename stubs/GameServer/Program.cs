// Stand-in for the game's server: starts it on loopback. Usage: GameServer [tPort hPort] (5000 5001 by default).
using System;

static class Program
{
    static void Main(string[] args)
    {
        int tPort = args.Length > 0 ? int.Parse(args[0]) : 5000;
        int hPort = args.Length > 1 ? int.Parse(args[1]) : 5001;
        using (GameServer server = new GameServer(tPort, hPort))
        {
            Console.WriteLine("game server stand-in: tcp 127.0.0.1:" + server.TcpPort + ", http 127.0.0.1:" + server.HttpPort + " (Enter to stop)");
            Console.ReadLine();
        }
    }
}
