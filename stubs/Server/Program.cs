// Part of the stand-in for the game's servers: the console program.
// dotnet run --project stubs/Server [-- loginPort [httpPort [basePort [version]]]]; the defaults are the
// login and asset-bundle ports of src/StreamingAssets/config.xml (else 17001 and 17080), base any free
// port, and the client's own version (another one asks the client to update).
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int login = 17001, http = 17080, basePort = 0;
            string config = DataFiles.Find("config.xml", Path.Combine("src", "StreamingAssets", "config.xml"));
            if (File.Exists(config))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(config);
                XmlNode node = xml.SelectSingleNode("/GameConfig/Server[@Name='Login']/Port");
                login = null != node ? int.Parse(node.InnerText) : login;
                node = xml.SelectSingleNode("/GameConfig/Assetbundle/Port");
                http = null != node ? int.Parse(node.InnerText) : http;
            }
            else
            {
                StandIn.Say("no src/StreamingAssets/config.xml found, default ports");
            }
            login = args.Length > 0 ? int.Parse(args[0]) : login;
            http = args.Length > 1 ? int.Parse(args[1]) : http;
            basePort = args.Length > 2 ? int.Parse(args[2]) : basePort;
            StandIn server = StandIn.Start(login, http, basePort);
            server.Version = args.Length > 3 ? args[3] : server.Version;
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
