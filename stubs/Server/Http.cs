// Part of the stand-in for the game's servers: the asset and web server over HTTP (version and
// category XML, CRC list, split bundle files, news, free-play accounts, change password, live casino).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Server
{
    public sealed partial class StandIn
    {
        /// <summary>The key that the live-casino calls sign with, as the client has it.</summary>
        const string EV_PRIVATE_KEY = "YOUR_PRIVATE_KEY";

        sealed class Request
        {
            public string Method;
            public string Path;
            public Dictionary<string, string> Query;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body = new byte[0];
        }

        sealed class Response
        {
            public int Status = 200;
            public string Type = "text/plain; charset=utf-8";
            public byte[] Body;

            public Response(string text, string type = null)
            {
                Body = Encoding.UTF8.GetBytes(text);
                Type = type ?? Type;
            }

            public Response(byte[] body)
            {
                Body = body;
                Type = "application/octet-stream";
            }

            public static Response Fail(int status, string text)
            {
                return new Response(text) { Status = status };
            }
        }

        readonly Dictionary<string, Package> m_packages = new Dictionary<string, Package>();

        string Url
        {
            get { return "http://127.0.0.1:" + HttpPort; }
        }

        /// <summary>
        /// One request a connection: the head up to the blank line, a body of Content-Length.
        /// </summary>
        void ServeHttp(TcpClient client)
        {
            // Each connection carries one request and gets one reply, which is marked Connection:
            // close, and the client is then disposed. An HTTP/1.1 client that keeps the connection
            // open or pipelines requests gets an answer to its first request only.
            using (client)
            {
                try
                {
                    Stream stream = new BufferedStream(client.GetStream());
                    client.ReceiveTimeout = 10000;
                    StringBuilder head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = stream.ReadByte();
                        if (b < 0 || head.Length > 65536)
                        {
                            return;
                        }
                        head.Append((char)b);
                    }
                    string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    string[] first = lines[0].Split(' ');
                    string target = first[1];
                    int mark = target.IndexOf('?');
                    Request request = new Request { Method = first[0], Path = Uri.UnescapeDataString(mark < 0 ? target : target.Substring(0, mark)) };
                    request.Query = Form(mark < 0 ? string.Empty : target.Substring(mark + 1));
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                    }
                    string length;
                    // The body is read only when a Content-Length header is present. A body sent
                    // with Transfer-Encoding: chunked, or with no length at all, reaches Route as
                    // the empty array set in Request.
                    if (request.Headers.TryGetValue("Content-Length", out length))
                    {
                        request.Body = Bralefen.Serialization.Serializer.ReadBytes(stream, int.Parse(length));
                    }
                    Response response;
                    try
                    {
                        lock (m_sync)
                        {
                            response = Route(request);
                        }
                    }
                    catch (Exception e)
                    {
                        Say("http " + request.Path + " failed: " + e);
                        response = Response.Fail(500, e.Message);
                    }
                    Say("http " + request.Method + " " + request.Path + " -> " + response.Status);
                    // The status line uses "OK" for every status below 400 and "Error" for
                    // everything else, instead of the standard reason phrase for each code. For
                    // example, 404 goes out as "404 Error" and 200 as "200 OK".
                    byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + response.Status + (response.Status < 400 ? " OK" : " Error") + "\r\nContent-Type: " + response.Type
                        + "\r\nContent-Length: " + response.Body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(top, 0, top.Length);
                    stream.Write(response.Body, 0, response.Body.Length);
                    stream.Flush();
                }
                catch (Exception)
                {
                }
            }
        }

        Response Route(Request request)
        {
            string path = request.Path;
            string[] part = path.Trim('/').Split('/');
            if (path.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase) && "POST" == request.Method)
            {
                return ChangePassword(request);
            }
            if ((path.StartsWith("/EV/") || path.StartsWith("/Live/")) && "POST" == request.Method)
            {
                return LiveCasino(request);
            }
            // Only GET is served past the POST routes above, so a HEAD or OPTIONS request for the
            // same path gets 405, unlike a general web server that answers HEAD wherever it
            // answers GET.
            if ("GET" != request.Method)
            {
                return Response.Fail(405, "GET only");
            }
            if ("/PlatformWeb/GetFreePlayAccount.ashx" == path)
            {
                return FreePlayAccount(request);
            }
            if ("/IGTrace/Announce.ashx" == path)
            {
                StringBuilder news = new StringBuilder();
                for (int i = 0; i < m_news.Count; i++)
                {
                    news.Append("&msg=" + m_news[i] + "&sn=" + (i + 1));
                }
                return new Response(news.ToString());
            }
            if (2 == part.Length && ("IGLobbyMobileVersion2.xml" == part[1] || "IGLobbyMobileVersion2_FreePlay.xml" == part[1]))
            {
                return new Response(VersionXml(part[0], part[1].Contains("_FreePlay")), "text/xml; charset=utf-8");
            }
            if (2 == part.Length && "DeviceLog.ashx" == part[1])
            {
                string param;
                request.Query.TryGetValue("param", out param);
                Say("device log: " + Encoding.UTF8.GetString(Convert.FromBase64String(param ?? string.Empty)));
                return new Response("OK");
            }
            if (part.Length < 3 || part[1] != Version)
            {
                return Response.Fail(404, "not found");
            }
            if (3 == part.Length && "_AllSceneCrc.bin" == part[2])
            {
                StringBuilder xml = new StringBuilder("<IGGameConfig>");
                foreach (GameDef game in m_games)
                {
                    xml.Append("<" + game.Scene + " crc=\"" + Crc32.CountCrc(FindPackage(game.Scene).Bundle) + "\" />");
                    xml.Append("<" + game.Scene + "_low crc=\"" + Crc32.CountCrc(FindPackage(game.Scene + "_low").Bundle) + "\" />");
                }
                xml.Append("</IGGameConfig>");
                return new Response(CLZF2.Compress(IG_StringConvert.GetBytes(xml.ToString())));
            }
            string name = 3 == part.Length && part[2].EndsWith("_version.bin") ? part[2].Substring(0, part[2].Length - "_version.bin".Length)
                : 4 == part.Length ? part[2] : null;
            Package package = null != name ? FindPackage(name) : null;
            if (null == package)
            {
                return Response.Fail(404, "no package " + name);
            }
            if (3 == part.Length || "apk_version.bin" == part[3])
            {
                return new Response(package.VersionFile());
            }
            int index = package.Parts.Count;
            while (--index >= 0 && package.PartName(index) != part[3])
            {
            }
            return index >= 0 ? new Response(package.Parts[index]) : Response.Fail(404, "no file " + part[3]);
        }

        /// <summary>
        /// A game's scene (or its _low variant) under this version, or the APK of this version.
        /// </summary>
        Package FindPackage(string name)
        {
            Package package;
            if (!m_packages.TryGetValue(name, out package))
            {
                string scene = name.EndsWith("_low") ? name.Substring(0, name.Length - 4) : name;
                if (!m_games.Exists((game) => game.Scene == scene) && name != ApkName + "_" + Version)
                {
                    return null;
                }
                package = new Package(name);
                m_packages[name] = package;
            }
            return package;
        }

        /// <summary>
        /// The version XML that CheckVersion reads, which CategoryEverRun also reads for the
        /// category labels and icons. The free-play list has only the fish games and no live casino.
        /// </summary>
        string VersionXml(string folder, bool freePlay)
        {
            List<GameDef> games = m_games.FindAll((game) => !game.Hidden && (!freePlay || game.IsIn("Fish")));
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<IGGameConfig>\n");
            Action<string, object> add = (tag, value) => xml.Append("  <" + tag + ">" + value + "</" + tag + ">\n");
            add("Version", Version);
            add("Area", "IG");
            add("ApkName", ApkName);
            add("ApkUrl", Url + "/" + folder + "/" + Version + "/");
            add("ServerState", 1);
            add("DeviceLog", 1);
            add("AgreementPage", 1);
            add("FreePlayUrl", Url);
            add("FreePlayServer", "127.0.0.1");
            add("FreePlayPort", TcpPort);
            add("IsOnlyFish", freePlay ? 1 : 0);
            xml.Append("  <LabelOption>\n");
            string[,] labels = { { "Fish", "Label_Fishing" }, { "Multi", "Label_Multi" }, { "Arcade", "Label_Single" }, { "Slot", "Label_Slot" }, { "Casino", "Label_Live" } };
            for (int i = 0, sort = 1; i < labels.GetLength(0); i++)
            {
                if (games.Exists((game) => game.IsIn(labels[i, 0])))
                {
                    xml.Append("    <" + labels[i, 1] + "><Open>1</Open><Sort>" + sort++ + "</Sort></" + labels[i, 1] + ">\n");
                }
            }
            xml.Append("  </LabelOption>\n");
            if (games.Exists((game) => game.IsIn("Casino")))
            {
                add("EvLiveHeader", "Live");
                add("EvLiveUrl", Url);
            }
            for (int i = 0; i < games.Count; i++)
            {
                xml.Append("  <Game Name=\"" + games[i].File + "\"><Sort>" + (i + 1) + "</Sort>" + (games[i].Open ? "<Normal>1</Normal>" : "<NormalLock>1</NormalLock>"));
                foreach (string category in games[i].Categories)
                {
                    xml.Append("<" + category + ">1</" + category + ">");
                }
                xml.Append("</Game>\n");
            }
            return xml.Append("</IGGameConfig>\n").ToString();
        }

        /// <summary>
        /// "result\nname;password": the same device (UUID) keeps its account.
        /// </summary>
        Response FreePlayAccount(Request request)
        {
            string uuid;
            request.Query.TryGetValue("UUID", out uuid);
            string name = "FP" + (string.IsNullOrEmpty(uuid) ? (m_accounts.Count + 1).ToString("D6") : Crc32.CountCrc(Encoding.UTF8.GetBytes(uuid)).ToString("X8"));
            Account account = m_accounts.Find((a) => a.Name == name);
            if (null == account)
            {
                account = new Account { Id = (uint)m_accounts.Count + 1, Name = name, Password = m_random.Next(10000000, 99999999).ToString(), Money = FREE_PLAY_MONEY, Free = true };
                m_accounts.Add(account);
            }
            return new Response("1\n" + account.Name + ";" + account.Password);
        }

        /// <summary>
        /// The SOAP call of both password dialogs (their template holds a method for each; each
        /// method in the Body is answered in turn): the method's fields are found by name (account,
        /// old, new and confirmation, session code), the old password is checked against the
        /// user's, and the reply is &lt;method&gt;Response/&lt;method&gt;Result (0 done, 2100 wrong old password).
        /// </summary>
        Response ChangePassword(Request request)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(Encoding.UTF8.GetString(request.Body));
            XmlElement envelope = doc.DocumentElement;
            StringBuilder answers = new StringBuilder();
            foreach (XmlNode node in envelope.ChildNodes)
            {
                if ("Body" == node.LocalName)
                {
                    foreach (XmlNode method in node.ChildNodes)
                    {
                        if (XmlNodeType.Element == method.NodeType)
                        {
                            answers.Append(AnswerPasswordMethod(method));
                        }
                    }
                }
            }
            if (0 == answers.Length)
            {
                return Response.Fail(400, "no SOAP body");
            }
            string soap = envelope.Prefix.Length > 0 ? envelope.Prefix + ":" : string.Empty;
            string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + soap + "Envelope xmlns" + (soap.Length > 0 ? ":" + envelope.Prefix : string.Empty)
                + "=\"" + envelope.NamespaceURI + "\"><" + soap + "Body>" + answers + "</" + soap + "Body></" + soap + "Envelope>";
            return new Response(reply, (request.Headers.ContainsKey("Content-Type") ? request.Headers["Content-Type"].Split(';')[0] : "text/xml") + "; charset=utf-8");
        }

        /// <summary>
        /// One method of the call, answered from its own fields: &lt;method&gt;Response with its
        /// Result code and sMsgContent.
        /// </summary>
        string AnswerPasswordMethod(XmlNode method)
        {
            string user = null, oldPassword = null, session = null;
            List<string> newPasswords = new List<string>();
            foreach (XmlNode field in method.ChildNodes)
            {
                string key = field.LocalName.ToLowerInvariant();
                if (key.Contains("account"))
                {
                    user = field.InnerText;
                }
                else if (key.Contains("old"))
                {
                    oldPassword = field.InnerText;
                }
                else if (key.Contains("new"))
                {
                    newPasswords.Add(field.InnerText);
                }
                else if (key.Contains("session"))
                {
                    session = field.InnerText;
                }
            }
            Account account = FindAccount(user);
            int code = 0;
            string message = "Password changed";
            if (null != session && !StaticSession.CheckCode(session))
            {
                code = 2102;
                message = "Session code rejected";
            }
            else if (null == account || account.Password != oldPassword)
            {
                code = 2100;
                message = "Old password incorrect";
            }
            else if (0 == newPasswords.Count || newPasswords[0].Length == 0 || newPasswords[0].Length > 15 || newPasswords.Exists((p) => p != newPasswords[0]))
            {
                code = 2101;
                message = "New password invalid";
            }
            else
            {
                account.Password = newPasswords[0];
            }
            Say("change password of " + user + ": " + message);
            string name = method.LocalName;
            return "<" + name + "Response xmlns=\"http://tempuri.org/\"><" + name + "Result>" + code + "</" + name
                + "Result><sMsgContent>" + message + "</sMsgContent></" + name + "Response>";
        }

        /// <summary>
        /// The live-casino calls. Each is signed: sign = Base64(SHA-256 of the form fields sorted
        /// by name, "k=v" joined with '&amp;', then "&amp;PrivateKey=" and the key), as EVgame.cs makes it.
        /// </summary>
        Response LiveCasino(Request request)
        {
            Dictionary<string, string> form = Form(Encoding.UTF8.GetString(request.Body));
            List<string> keys = new List<string>(form.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder signed = new StringBuilder();
            foreach (string key in keys)
            {
                signed.Append(key + "=" + form[key] + "&");
            }
            signed.Append("PrivateKey=" + EV_PRIVATE_KEY);
            string sign, merchant;
            request.Headers.TryGetValue("sign", out sign);
            request.Headers.TryGetValue("merchantName", out merchant);
            if (sign != Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(signed.ToString()))) || string.IsNullOrEmpty(merchant))
            {
                return Response.Fail(401, "{\"code\":401,\"message\":\"bad sign\"}");
            }
            string player;
            form.TryGetValue("PlayerAccount", out player);
            Account account = FindAccount(player);
            if (null == account)
            {
                return Response.Fail(404, "{\"code\":404,\"message\":\"no player\"}");
            }
            string json;
            switch (request.Path)
            {
                case "/EV/player/login":
                    json = "{\"entry\":\"" + Url + "/EV/lobby?category=" + Uri.EscapeDataString(form["GameCategory"]) + "&player=" + Uri.EscapeDataString(account.Name)
                        + "&lang=" + Uri.EscapeDataString(form["Language"]) + "&currency=" + Uri.EscapeDataString(form["Currency"]) + "\"}";
                    break;
                case "/EV/cashier/create":
                    {
                        string action = form["Action"];
                        int amount = "ECR" == action ? account.Money : "EDB" == action ? account.Wallet : -1;
                        if (amount < 0)
                        {
                            return Response.Fail(400, "{\"code\":400,\"message\":\"unknown action\"}");
                        }
                        account.Wallet += "ECR" == action ? amount : -amount;
                        AddMoney(account, "ECR" == action ? -amount : amount);
                        json = "{\"Action\":\"" + action + "\",\"Amount\":" + amount + ",\"Balance\":" + account.Wallet + "}";
                    }
                    break;
                case "/EV/cashier/balance":
                    json = "{\"Balance\":" + account.Wallet + ",\"Credit\":" + account.Money + "}";
                    break;
                case "/Live/entity/config":
                    json = "[{\"Provider\":\"EV\",\"Status\":" + (account.Free ? 1 : 0) + "}]";
                    break;
                default:
                    return Response.Fail(404, "{\"code\":404,\"message\":\"no call\"}");
            }
            return new Response("{\"code\":0,\"data\":" + json + "}", "application/json");
        }

        static Dictionary<string, string> Form(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equal = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((equal < 0 ? pair : pair.Substring(0, equal)).Replace('+', ' '));
                values[key] = equal < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equal + 1).Replace('+', ' '));
            }
            return values;
        }
    }
}
