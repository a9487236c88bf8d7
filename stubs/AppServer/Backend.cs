// Stand-in for the app's PHP backend (database.php and its query script, and the video files): a small working replacement on HttpListener, not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace AppServer {
    public class Backend : IDisposable {
        private const string DatabasePointer = "query";
        private static readonly string[] TableNames = { "users", "adress", "videos" };
        private static readonly string[] ReservedKeys = { "dbname", "hash_valid", "action", "havereturn", "scriptname" };

        private class Table {
            public List<string> Columns = new List<string>();
            public List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        }

        private readonly int port;
        private readonly string dataFolder;
        private readonly object tablesLock = new object();
        private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
        private string hash;
        private HttpListener listener;
        /// <summary>Milliseconds the query script takes before it answers, as a slow server would; none by default.</summary>
        public int queryDelay;

        public Backend(int port, string dataFolder) {
            this.port = port;
            this.dataFolder = dataFolder;
        }

        public string BaseAddress {
            get { return "http://127.0.0.1:" + port + "/"; }
        }

        public void Start() {
            hash = Guid.NewGuid().ToString("N");
            lock (tablesLock) {
                tables.Clear();
                foreach (string name in TableNames) {
                    tables[name] = LoadTable(Path.Combine(dataFolder, name + ".csv"));
                }
            }
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose() {
            if (listener != null) {
                listener.Close();
                listener = null;
            }
        }

        private static Table LoadTable(string path) {
            Table table = new Table();
            string[] lines = File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Trim().Length > 0).ToArray();
            table.Columns.AddRange(lines[0].Trim().Split(','));
            foreach (string line in lines.Skip(1)) {
                string[] values = line.TrimEnd('\r').Split(',');
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int i = 0; i < table.Columns.Count; i++) {
                    row[table.Columns[i]] = i < values.Length ? values[i] : "";
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private void Serve() {
            HttpListener current = listener;
            while (true) {
                HttpListenerContext context;
                try {
                    context = current.GetContext();
                } catch (Exception) {
                    return; // listener stopped
                }
                ThreadPool.QueueUserWorkItem(_ => {
                    try {
                        Handle(context);
                    } catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException) {
                        // Dispose closed the listener while this reply was being written: it goes nowhere
                    }
                });
            }
        }

        private void Handle(HttpListenerContext context) {
            HttpListenerResponse response = context.Response;
            try {
                string rawUrl = context.Request.RawUrl ?? "/";
                int question = rawUrl.IndexOf('?');
                string path = question < 0 ? rawUrl : rawUrl.Substring(0, question);
                string query = question < 0 ? "" : rawUrl.Substring(question + 1);
                string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
                List<KeyValuePair<string, string>> pairs = ParseQuery(query);

                if (name == "database.php") {
                    WriteXml(response, new XElement("root",
                        new XElement("database_pointer", DatabasePointer),
                        new XElement("hash_validation", hash),
                        new XElement("dbname", Find(pairs, "dbname") ?? "")));
                } else if (name == DatabasePointer + ".php") {
                    Thread.Sleep(queryDelay);
                    XElement data = new XElement("data");
                    string answer;
                    lock (tablesLock) {
                        answer = RunQuery(pairs, data);
                    }
                    WriteXml(response, new XElement("root", new XElement("server_answer", answer), data));
                } else {
                    ServeFile(response, name);
                }
            } catch (Exception) {
                response.StatusCode = 500;
            } finally {
                response.Close();
            }
        }

        private static List<KeyValuePair<string, string>> ParseQuery(string query) {
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            foreach (string part in query.Split('&')) {
                if (part.Length == 0) {
                    continue;
                }
                int equals = part.IndexOf('=');
                string key = equals < 0 ? part : part.Substring(0, equals);
                string value = equals < 0 ? "" : part.Substring(equals + 1);
                pairs.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
            }
            return pairs;
        }

        private static string Decode(string text) {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static string Find(List<KeyValuePair<string, string>> pairs, string key) {
            foreach (KeyValuePair<string, string> pair in pairs) {
                if (pair.Key == key) {
                    return pair.Value;
                }
            }
            return null;
        }

        private string RunQuery(List<KeyValuePair<string, string>> pairs, XElement data) {
            if (Find(pairs, "hash_valid") != hash) {
                return "error: wrong hash";
            }
            Table table;
            string tableName = Find(pairs, "scriptname");
            if (tableName == null || !tables.TryGetValue(tableName, out table)) {
                return "error: unknown table";
            }
            List<KeyValuePair<string, string>> fields = pairs.Where(p => !ReservedKeys.Contains(p.Key)).ToList();

            switch (Find(pairs, "action")) {
                case "login":
                case "getAdress":
                case "get":
                    foreach (Dictionary<string, string> row in table.Rows.Where(r => fields.All(f => Matches(r, f)))) {
                        data.Add(new XElement("row", table.Columns.Select(c => new XElement("field",
                            new XElement("field_name", c),
                            new XElement("field_value", row[c])))));
                    }
                    return "success";
                case "insert":
                    if (fields.Count > 0 && table.Rows.Any(r => Matches(r, fields[0]))) {
                        return "existe";
                    }
                    Dictionary<string, string> added = table.Columns.ToDictionary(c => c, c => "");
                    foreach (KeyValuePair<string, string> field in fields.Where(f => added.ContainsKey(f.Key))) {
                        added[field.Key] = field.Value;
                    }
                    if (added.ContainsKey("id")) {
                        int id;
                        int largest = table.Rows.Select(r => int.TryParse(r["id"], out id) ? id : 0).DefaultIfEmpty(0).Max();
                        added["id"] = (largest + 1).ToString();
                    }
                    table.Rows.Add(added);
                    return "success";
                case "update":
                    string userId = Find(fields, "user_id");
                    Dictionary<string, string> user = table.Rows.FirstOrDefault(r => userId != null && r.ContainsKey("id") && r["id"] == userId);
                    if (user == null) {
                        return "error: no such user";
                    }
                    foreach (KeyValuePair<string, string> field in fields.Where(f => f.Key != "user_id" && user.ContainsKey(f.Key))) {
                        user[field.Key] = field.Value;
                    }
                    return "success";
                default:
                    return "error: unknown action";
            }
        }

        private static bool Matches(Dictionary<string, string> row, KeyValuePair<string, string> field) {
            string value;
            return row.TryGetValue(field.Key, out value) && value == field.Value;
        }

        private static void WriteXml(HttpListenerResponse response, XElement xml) {
            byte[] bytes = new UTF8Encoding(false).GetBytes(xml.ToString(SaveOptions.DisableFormatting));
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private void ServeFile(HttpListenerResponse response, string name) {
            string path = Path.Combine(dataFolder, "files", Path.GetFileName(name));
            if (name.Length == 0 || !File.Exists(path)) {
                response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(path);
            response.ContentType = path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "text/xml" : "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
