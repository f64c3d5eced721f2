// Stand-in for the company's PHP API: __main.php, __upload.php and the image folders, data in memory from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class ApiServer
    {
        const int NEW = 0x100, UPDATE = 0x200, DELETE = 0x300, FIND = 0x400, LIST = 0x500, GET_COUNT = 0x900;

        static readonly Dictionary<int, string> tables = new Dictionary<int, string>
        {
            { 2, "Announcement" }, { 3, "Category" }, { 4, "Group" }, { 5, "MemberGroup" }, { 6, "Member" },
            { 9, "Recourse" }, { 11, "Simple_Message" }, { 12, "SocialNetwork" }, { 13, "About" }
        };

        class Session
        {
            public int MemberId, Level;
            public string Identifier, Provider;
        }

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly Dictionary<string, List<JObject>> data = new Dictionary<string, List<JObject>>();
        readonly Dictionary<string, JObject> defaults = new Dictionary<string, JObject>();
        readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public int Port { get; }

        public ApiServer(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;

            string folder = Path.GetDirectoryName(typeof(ApiServer).Assembly.Location);
            string text = File.ReadAllText(Path.Combine(folder, "seed.json")).Replace("{host}", "127.0.0.1:" + port);
            JObject seed = JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            foreach (JProperty table in ((JObject)seed["Defaults"]).Properties())
                defaults[table.Name] = (JObject)table.Value;
            foreach (JProperty table in ((JObject)seed["Tables"]).Properties())
                data[table.Name] = table.Value.Children<JObject>().ToList();
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "seed")))
                images[Path.GetFileName(file)] = File.ReadAllBytes(file);

            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>Copies of the rows a table holds now, for tests.</summary>
        public List<JObject> Rows(string table)
        {
            lock (gate)
                return data[table].Select(r => (JObject)r.DeepClone()).ToList();
        }

        async Task listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => serve(context));
            }
        }

        void serve(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                string path = request.Url.AbsolutePath;
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }

                int status = 200;
                string type = "application/json; charset=utf-8";
                byte[] answer = null;
                Match image = Regex.Match(path, "^/(gallery|media|galtatra|app)/Images/(Thumbnails/)?([^/]+)$");
                if (path.EndsWith("__main.php"))
                {
                    answer = Encoding.UTF8.GetBytes(handle(readPackage(request.ContentType, body)).ToString(Formatting.None));
                }
                else if (path.EndsWith("__upload.php"))
                {
                    int stored = 0;
                    lock (gate)
                        foreach (var part in multipart(request.ContentType ?? "", body).Where(p => p.FileName.Length > 0))
                        {
                            images[Path.GetFileName(part.FileName)] = part.Data;
                            stored++;
                        }
                    status = stored > 0 ? 200 : 400;
                    answer = Encoding.UTF8.GetBytes(new JObject { ["AffectedRows"] = stored }.ToString(Formatting.None));
                }
                else if (image.Success)
                {
                    string name = Uri.UnescapeDataString(image.Groups[3].Value);
                    lock (gate)
                        images.TryGetValue(name, out answer);
                    string extension = Path.GetExtension(name).ToLowerInvariant();
                    type = extension == ".png" ? "image/png" : extension == ".jpg" || extension == ".jpeg" ? "image/jpeg" : "application/octet-stream";
                    if (answer == null)
                        status = 404;
                }
                else
                {
                    status = 404;
                }

                context.Response.StatusCode = status;
                // No keep-alive: a request sent on an idle connection as the listener closes it would be lost.
                context.Response.KeepAlive = false;
                if (answer != null)
                {
                    context.Response.ContentType = type;
                    context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                context.Response.Close();
            }
            catch
            {
                try { context.Response.StatusCode = 500; context.Response.Close(); } catch { }
            }
        }

        static string readPackage(string contentType, byte[] body)
        {
            contentType = contentType ?? "";
            if (contentType.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
                {
                    int i = pair.IndexOf('=');
                    if (i > 0 && WebUtility.UrlDecode(pair.Substring(0, i)) == "galtatra_jpck")
                        return WebUtility.UrlDecode(pair.Substring(i + 1));
                }
                return null;
            }
            if (contentType.StartsWith("multipart/form-data"))
            {
                var part = multipart(contentType, body).FirstOrDefault(p => p.Name == "galtatra_jpck");
                return part.Data == null ? null : Encoding.UTF8.GetString(part.Data);
            }
            return Encoding.UTF8.GetString(body);
        }

        static List<(string Name, string FileName, byte[] Data)> multipart(string contentType, byte[] body)
        {
            var parts = new List<(string Name, string FileName, byte[] Data)>();
            Match boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
                return parts;
            byte[] mark = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = body.AsSpan().IndexOf(mark);
            while (start >= 0)
            {
                int headerStart = start + mark.Length + 2;
                if (headerStart > body.Length || body[headerStart - 2] == '-')
                    break;
                int headerEnd = body.AsSpan(headerStart).IndexOf(blank);
                if (headerEnd < 0)
                    break;
                headerEnd += headerStart;
                int next = body.AsSpan(headerEnd).IndexOf(mark);
                if (next < 0)
                    break;
                next += headerEnd;
                string headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart);
                parts.Add((Regex.Match(headers, ";\\s*name=\"?([^\";\r\n]*)").Groups[1].Value,
                    Regex.Match(headers, ";\\s*filename=\"?([^\";\r\n]*)").Groups[1].Value,
                    body.AsSpan(headerEnd + 4, next - 2 - headerEnd - 4).ToArray()));
                start = next;
            }
            return parts;
        }

        JObject handle(string package)
        {
            JObject request = null;
            try { request = JsonConvert.DeserializeObject<JObject>(package ?? ""); } catch { }
            request = request ?? new JObject();
            JObject response = new JObject
            {
                ["Command"] = request["Command"], ["Result"] = 0, ["AffectedRows"] = 0, ["Cuid"] = 0,
                ["Seal"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["Sequence"] = request["Sequence"] ?? 0
            };
            int result;
            lock (gate)
            {
                try { result = execute((int?)request["Command"] ?? 0, request["Container"] as JObject ?? new JObject(), response); }
                catch { result = -98; }
            }
            if (result != 0)
            {
                response.Remove("Container");
                response["AffectedRows"] = 0;
                response["Cuid"] = 0;
            }
            response["Result"] = result;
            return response;
        }

        static int reply(JObject response, JToken container, int affectedRows, int cuid = 0)
        {
            response["Container"] = container;
            response["AffectedRows"] = affectedRows;
            response["Cuid"] = cuid;
            return 0;
        }

        int execute(int command, JObject c, JObject response)
        {
            if ((command & 0x0FFF0000) != 0x0ECE0000)
                return -14;
            bool generic = (command & 0x4000) != 0;
            int fn = command & 0x3FFF, cmd = command & 0x3F00, cid = command & 0xFF;
            if (generic && fn == 1)
                return login(c, response);

            string key = (string)c["SessionKey"] ?? "";
            if (generic && fn == 3)
            {
                int ended = sessions.Remove(key) ? 1 : 0;
                return reply(response, new JObject { ["AffectedRows"] = ended }, ended);
            }
            if (!sessions.TryGetValue(key, out Session s))
                return -7;
            if (!allowed(s, generic ? -1 : cmd, generic ? fn : cid, c))
                return -2;
            if (generic)
                return function(s, fn, c, response);
            if (!tables.TryGetValue(cid, out string name))
                return -4;
            return table(s, cmd, name, c, response);
        }

        // Guests read the catalogue and apply; members also chat and change their own account; the owner does all.
        static bool allowed(Session s, int cmd, int id, JObject c)
        {
            if (s.Level == -1 || (cmd == -1 && id == 32))
                return true;
            if (cmd == -1)
                return s.Level > 0 && (id == 28 || id == 31);
            bool read = cmd == FIND || cmd == LIST;
            if ((read && (id == 2 || id == 3 || id == 4 || id == 12 || id == 13)) || (cmd == NEW && id == 9))
                return true;
            // Anyone may count the members with a phone number (an applicant's phone asks whether it was accepted).
            if (cmd == GET_COUNT && id == 6 && c["Bindings"]?["Password"] == null)
                return true;
            if (s.Level < 1)
                return false;
            if (id == 11)
                return read || cmd == NEW || cmd == UPDATE;
            return id == 6 && (cmd == UPDATE || cmd == GET_COUNT) && (int?)c["Bindings"]?["_Id"] == s.MemberId;
        }

        int login(JObject c, JObject response)
        {
            string identity = (string)c["Identity"] ?? "";
            JObject bindings = c["Bindings"] as JObject ?? new JObject();
            int owner = (int?)bindings["OwnerId"] ?? 13;
            JObject member = null;
            if (identity.Length > 0)
            {
                member = data["Member"].FirstOrDefault(r => (string)r["GSM"] == identity && (int)r["_Owner"] == owner);
                if (member == null || !string.Equals((string)member["Password"], (string)c["Password"], StringComparison.OrdinalIgnoreCase))
                    return -16;
                if ((string)member["Banned"] == "Yes")
                    return -11;
            }
            JObject account = member ?? defaults["Member"];
            Session s = new Session
            {
                MemberId = member == null ? 0 : (int)member["_Id"],
                Level = member == null ? 0 : (int)member["Level"],
                Identifier = (string)bindings["Identifier"],
                Provider = (string)bindings["Provider"]
            };
            string key = Guid.NewGuid().ToString("N");
            sessions[key] = s;

            string euid = (string)bindings["EUID"];
            if (string.IsNullOrEmpty(euid))
                euid = member == null ? Guid.NewGuid().ToString("N") : "";
            int self = s.Level > 0 ? s.MemberId : owner;
            int me = s.Level == -1 ? 0 : s.MemberId;
            IEnumerable<JObject> groups = data["Group"].Where(g => (int)g["_Owner"] == owner && (string)g["Visibility"] == "Visible");
            if (s.Level >= 0)
                groups = groups.Where(g => inGroup(s.MemberId, g["_Id"]));

            JObject container = new JObject
            {
                ["ServerTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["SessionKey"] = key,
                ["Certificated"] = account["Certificated"],
                ["Name"] = account["Name"],
                ["GSM"] = account["GSM"],
                ["email"] = account["email"],
                ["Gender"] = account["Gender"],
                ["Level"] = s.Level,
                ["License"] = account["License"],
                ["EUID"] = euid,
                ["Categories"] = new JArray(data["Category"].Where(r => (int)r["_Owner"] == owner && (string)r["Visibility"] == "Visible").Select(r => r.DeepClone())),
                ["Groups"] = new JArray(groups.Select(r => r.DeepClone())),
                ["Counters"] = new JObject
                {
                    ["RecourseCount"] = data["Recourse"].Count(r => (int)r["_Owner"] == owner),
                    ["SimpleMessageCount"] = s.Level == 0 ? 0 : data["Simple_Message"].Count(m => (int)m["_Owner"] == owner
                        && (int)m["To"] == me && (int)m["From"] != me && (string)m["Status"] == "Pending")
                },
                ["SocialNetworks"] = (data["SocialNetwork"].FirstOrDefault(r => (int)r["_Member"] == self) ?? new JObject(defaults["SocialNetwork"]) { ["_Member"] = self }).DeepClone(),
                ["About"] = (data["About"].FirstOrDefault(r => (int)r["_Owner"] == self) ?? new JObject(defaults["About"]) { ["_Owner"] = self }).DeepClone()
            };
            return reply(response, container, 1, s.MemberId);
        }

        int function(Session s, int fn, JObject c, JObject response)
        {
            JObject where = c["Bindings"] as JObject ?? new JObject();
            switch (fn)
            {
                case 22:
                    return table(s, LIST, "Member", c, response);
                case 23:
                    {
                        List<JObject> chats = data["Simple_Message"].Where(m => (int)m["_Group"] == 0 && matches(m, where))
                            .GroupBy(m => (int)m["From"] == 0 ? (int)m["To"] : (int)m["From"])
                            .Select(g => g.OrderBy(m => (int)m["_Id"]).Last())
                            .OrderByDescending(m => (int)m["_Id"])
                            .Select(m =>
                            {
                                int partner = (int)m["From"] == 0 ? (int)m["To"] : (int)m["From"];
                                JObject member = data["Member"].FirstOrDefault(r => (int)r["_Id"] == partner) ?? defaults["Member"];
                                return new JObject
                                {
                                    ["_Id"] = partner, ["Name"] = member["Name"], ["Image"] = member["Image"], ["Text"] = m["Text"],
                                    ["Status"] = m["Status"], ["SendTime"] = text(m["SendTime"]), ["MesajId"] = m["_Id"]
                                };
                            }).ToList();
                        chats = page(chats, c);
                        return reply(response, new JArray(chats), chats.Count);
                    }
                case 28:
                    {
                        JToken b = c["Bindings"];
                        JObject member = data["Member"].First(r => (int)r["_Id"] == s.MemberId);
                        JObject about = row("About", "_Owner", s.MemberId);
                        JObject social = row("SocialNetwork", "_Member", s.MemberId);
                        member["email"] = (string)b["I"]["InfoText"] ?? "";
                        about["Info"] = (string)b["About"]["AboutText"] ?? "";
                        about["Image"] = member["Image"] = store(b["About"]["Image"]);
                        for (int i = 1; i <= 5; i++)
                            social["SocialNetwork_" + i] = (string)b["Social"]["Social" + i] ?? "";
                        social["WebPage"] = (string)b["Social"]["WebPage"] ?? "";
                        return reply(response, new JObject { ["AffectedRows"] = 1 }, 1);
                    }
                case 31:
                    {
                        int after = (int?)c["Identity"] ?? 0;
                        List<JObject> rows = data["Simple_Message"].Where(m => (int)m["_Id"] > after && matches(m, where))
                            .OrderBy(m => (int)m["_Id"]).Select(m => (JObject)m.DeepClone()).ToList();
                        return reply(response, new JArray(rows), rows.Count);
                    }
                case 32:
                    s.Identifier = (string)where["Identifier"];
                    s.Provider = (string)where["Provider"];
                    return reply(response, new JObject { ["AffectedRows"] = 1 }, 1);
            }
            return -5;
        }

        int table(Session s, int cmd, string name, JObject c, JObject response)
        {
            List<JObject> rows = data[name];
            JToken bindings = c["Bindings"];
            switch (cmd)
            {
                case NEW:
                    {
                        int cuid = 0, count = 0;
                        foreach (JObject values in bindings is JArray list ? list.Children<JObject>().ToArray() : new[] { (JObject)bindings })
                        {
                            JObject added = newRow(name);
                            int id = (int)added["_Id"];
                            set(added, values);
                            added["_Id"] = cuid = id;
                            count++;
                        }
                        return reply(response, new JObject { ["AffectedRows"] = count, ["Cuid"] = cuid }, count, cuid);
                    }
                case UPDATE:
                    {
                        string[] keys = c["Fields"]?.ToObject<string[]>() ?? new[] { "_Id" };
                        JObject where = new JObject(), values = new JObject();
                        foreach (JProperty p in ((JObject)bindings).Properties())
                            (keys.Contains(p.Name) ? where : values).Add(p.Name, p.Value);
                        if (where.Count == 0)
                            return -3;
                        List<JObject> hit = rows.Where(r => matches(r, where)).ToList();
                        foreach (JObject r in hit)
                            set(r, values);
                        return reply(response, new JObject { ["AffectedRows"] = hit.Count }, hit.Count);
                    }
                case DELETE:
                    {
                        int removed = rows.RemoveAll(r => matches(r, (JObject)bindings));
                        return reply(response, new JObject { ["AffectedRows"] = removed }, removed);
                    }
                case GET_COUNT:
                    {
                        int count = rows.Count(r => matches(r, (JObject)bindings));
                        return reply(response, new JObject { ["AffectedRows"] = count }, count);
                    }
                case FIND:
                case LIST:
                    {
                        List<JObject> found = select(s, name, c);
                        if (cmd == FIND)
                            found = found.Take(1).ToList();
                        return reply(response, new JArray(found), found.Count);
                    }
            }
            return -5;
        }

        List<JObject> select(Session s, string name, JObject c)
        {
            JObject where = c["Bindings"] as JObject ?? new JObject();
            IEnumerable<JObject> rows = data[name].Where(r => matches(r, where) || (name == "Simple_Message" && toMembersGroup(r, where)));
            if (name == "Announcement" && s.Level >= 0)
                rows = rows.Where(r => (int)r["Level"] <= s.Level && ((int?)r["_Group"] == 0 || inGroup(s.MemberId, r["_Group"])));
            string partial = (string)c["PartialName"];
            if (!string.IsNullOrEmpty(partial))
            {
                Regex like = new Regex("^" + Regex.Escape(partial).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string column = name == "Announcement" ? "Title" : "Name";
                rows = rows.Where(r => like.IsMatch(text(r[column])));
            }
            string[] order = c["OrderFields"]?.ToObject<string[]>() ?? new[] { "_Id" };
            int direction = (int?)c["OrderDirection"] == 1 ? -1 : 1;
            List<JObject> list = rows.OrderBy(r => r, Comparer<JObject>.Create((x, y) =>
            {
                foreach (string field in order)
                {
                    int d = compare(x[field], y[field]);
                    if (d != 0)
                        return d * direction;
                }
                return 0;
            })).Select(r => (JObject)r.DeepClone()).ToList();
            if (name == "MemberGroup")
                foreach (JObject r in list)
                    r["Name"] = data["Member"].Where(m => (int)m["_Id"] == (int)r["_Member"]).Select(m => m["Name"]).FirstOrDefault() ?? "";
            return page(list, c);
        }

        bool inGroup(int member, JToken group)
        {
            return data["MemberGroup"].Any(m => same(m["_Parent"], group) && (int)m["_Member"] == member);
        }

        /// <summary>A member's conversation with the company (From [m,0], To [0,m], no _Group asked) also holds the messages to m's groups.</summary>
        bool toMembersGroup(JObject row, JObject where)
        {
            if (!(where["From"] is JArray from) || !(where["To"] is JArray) || (int)row["_Group"] == 0)
                return false;
            JObject rest = (JObject)where.DeepClone();
            rest.Remove("From");
            rest.Remove("To");
            return matches(row, rest) && inGroup(from.Values<int>().Max(), row["_Group"]);
        }

        static List<JObject> page(List<JObject> rows, JObject c)
        {
            IEnumerable<JObject> paged = rows.Skip((int?)c["Offset"] ?? 0);
            if (c["Count"] != null)
                paged = paged.Take((int)c["Count"]);
            return paged.ToList();
        }

        JObject newRow(string name)
        {
            JObject added = new JObject { ["_Id"] = nextId(name) };
            if (defaults.TryGetValue(name, out JObject d))
                added.Merge(d);
            data[name].Add(added);
            return added;
        }

        int nextId(string name)
        {
            return data[name].Count == 0 ? 1 : data[name].Max(r => (int)r["_Id"]) + 1;
        }

        JObject row(string name, string column, int id)
        {
            JObject found = data[name].FirstOrDefault(r => (int)r[column] == id);
            if (found == null)
            {
                found = newRow(name);
                found[column] = id;
            }
            return found;
        }

        static void set(JObject row, JObject values)
        {
            foreach (JProperty p in values.Properties())
                row[p.Name] = store(p.Value);
        }

        // Stored the way the app reads them: no JSON null (the app's "null" text instead), dates as "yyyy-MM-dd HH:mm:ss".
        static JToken store(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                return "null";
            return value.Type == JTokenType.Date ? text(value) : value.DeepClone();
        }

        static bool matches(JObject row, JObject where)
        {
            List<JProperty> arrays = new List<JProperty>();
            foreach (JProperty p in where.Properties())
            {
                if (p.Value is JArray)
                    arrays.Add(p);
                else if (!same(row[p.Name], p.Value))
                    return false;
            }
            if (arrays.Count == 0)
                return true;
            // Arrays pair up by index: From [a,b] with To [b,a] means (a to b) or (b to a); one array alone is IN.
            int length = arrays.Max(p => ((JArray)p.Value).Count);
            for (int i = 0; i < length; i++)
                if (arrays.All(p => i < ((JArray)p.Value).Count && same(row[p.Name], p.Value[i])))
                    return true;
            return false;
        }

        static bool same(JToken a, JToken b)
        {
            return string.Equals(text(a), text(b), StringComparison.OrdinalIgnoreCase);
        }

        static int compare(JToken a, JToken b)
        {
            bool numbers = a != null && b != null && (a.Type == JTokenType.Integer || a.Type == JTokenType.Float) && (b.Type == JTokenType.Integer || b.Type == JTokenType.Float);
            return numbers ? ((double)a).CompareTo((double)b) : string.Compare(text(a), text(b), StringComparison.OrdinalIgnoreCase);
        }

        static string text(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                return "";
            if (value.Type == JTokenType.Date)
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            if (value.Type == JTokenType.Float)
                return ((double)value).ToString(CultureInfo.InvariantCulture);
            return value is JValue ? (string)value : value.ToString(Formatting.None);
        }
    }
}
