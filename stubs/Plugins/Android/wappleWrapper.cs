// Stands in for the Android back-end client com.wapplecloud.libwapple.wappleWrapper: accounts, coins, goods, files, share logs and push ids in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace com.wapplecloud.libwapple
{
    public class wappleWrapper
    {
        public class Account
        {
            public string Id, Email, Password, Nick = "";
            public int Year, Month, Day, Coins;
            public bool IsMale = true;
            public readonly HashSet<string> Purchased = new HashSet<string>();
        }

        public class Good { public string Id, Name; public int Price; }

        public class ShareLog { public string Id, Via, FileId, Email; }

        // Codes of HappyAPI.tError.
        const int UnknownUser = 100, InvalidPassword = 101, EmailIsAlreadyUsed = 103, ParameterMissing = 306,
            PermissionDenied = 403, DataNotFound = 404, InvalidInputValue = 526, NetworkError = 800;
        const string Date = "2014-06-02T00:00:00.000Z";

        public const string ContentUrl = "http://content.local/";

        public static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public static readonly List<ShareLog> ShareLogs = new List<ShareLog>();
        public static readonly List<string> PasswordResets = new List<string>();
        public static readonly Dictionary<string, string> Devices = new Dictionary<string, string>();
        public static Account User { get; private set; }
        // Set by a test: the device is offline, every answer is a network error.
        public static bool Offline;

        static readonly wappleWrapper me = new wappleWrapper();
        static Dictionary<string, string> files;
        static List<Good> goods;

        static wappleWrapper()
        {
            Host.Resetting += () =>
            {
                Accounts.Clear(); ShareLogs.Clear(); PasswordResets.Clear(); Devices.Clear();
                User = null; Offline = false;
            };
        }

        public static wappleWrapper instance() { return me; }

        // stubs/content: the CONTENT_DIR setting, or found above the running program.
        public static string ContentFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CONTENT_DIR");
                if (!string.IsNullOrEmpty(dir)) return dir;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "stubs", "content");
                    if (Directory.Exists(p)) return p;
                }
                return null;
            }
        }

        // Name -> URL of every file the back-end knows: files.json plus each character's bundle.
        public static IReadOnlyDictionary<string, string> Files { get { Load(); return files; } }

        public static IReadOnlyList<Good> Goods { get { Load(); return goods; } }

        static void Load()
        {
            if (files != null) return;
            string dir = ContentFolder;
            var f = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, "files.json")));
            var g = new List<Good>();
            JsonElement prices = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "goods.json"))).RootElement.GetProperty("scenePrices");
            foreach (JsonElement c in JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "characters.json"))).RootElement.EnumerateArray())
            {
                string key = c.GetProperty("key").GetString(), name = c.GetProperty("name").GetString();
                f[key] = c.GetProperty("bundle").GetString();
                if (!c.GetProperty("free").GetBoolean())
                    foreach (JsonProperty p in prices.EnumerateObject())
                        g.Add(new Good { Id = key + p.Name, Name = name + p.Name, Price = p.Value.GetInt32() });
            }
            goods = g; files = f;
        }

        static void Send(string method, string arg)
        {
            com.unity3d.player.UnityPlayer.UnitySendMessage("HappyAPI", method, arg);
        }

        static void Answer(string method, object data)
        {
            Send("onResponse", method + "|" + JsonSerializer.Serialize(new { result = new { data, error = 0, msg = "" } }));
        }

        static void Fail(string method, int code, string msg)
        {
            Send("onError", method + "|" + code + "|" + msg);
        }

        // Offline, a call is answered with the network error before it changes anything.
        static bool Online(string method)
        {
            if (Offline) Fail(method, NetworkError, "network is unreachable");
            return !Offline;
        }

        static bool LoggedIn(string method)
        {
            if (!Online(method)) return false;
            if (User == null) Fail(method, PermissionDenied, "login required");
            return User != null;
        }

        static object UserData(Account a)
        {
            return new { id = a.Id, __auth = new { email = a.Email },
                d = new { nick = a.Nick, year = a.Year, month = a.Month, day = a.Day, gender = a.IsMale ? "male" : "female", coins = a.Coins } };
        }

        static object CoinData(Account a) { return new { id = a.Id, d = new { coins = a.Coins } }; }

        static object GoodData(Good g)
        {
            return new { id = g.Id, d = new { name = g.Name, desc = g.Name, price = g.Price, purchased = User != null && User.Purchased.Contains(g.Id) } };
        }

        static object FileData(string name)
        {
            string url = files[name], path = Path.Combine(ContentFolder, url.Replace(ContentUrl, ""));
            if (url.StartsWith(ContentUrl) && File.Exists(path)) WWW.Register(url, path);
            return new { id = "f-" + name, __c_at = Date, __u_at = Date,
                d = new { pkg = url, name, categ = Path.GetExtension(url).TrimStart('.'), ver = "1" } };
        }

        static IEnumerable<T> Page<T>(IEnumerable<T> all, int skip, int limit)
        {
            return all.Skip(skip).Take(limit > 0 ? limit : int.MaxValue);
        }

        // Set-up
        public void create(object context, string url) { }

        public void setLocale(string locale) { }

        // User
        public void createUser(string email, string password)
        {
            if (!Online("createUser")) return;
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) { Fail("createUser", ParameterMissing, "email and password required"); return; }
            if (Accounts.ContainsKey(email)) { Fail("createUser", EmailIsAlreadyUsed, "email is already used"); return; }
            Account a = new Account { Id = "u" + (Accounts.Count + 1), Email = email, Password = password };
            Accounts[email] = a;
            Answer("createUser", UserData(a));
        }

        public void updateUserInfo(string nick, int year, int month, int day, bool isMale)
        {
            if (!LoggedIn("updateUserInfo")) return;
            User.Nick = nick ?? ""; User.Year = year; User.Month = month; User.Day = day; User.IsMale = isMale;
            Answer("updateUserInfo", UserData(User));
        }

        public void getUserMeInfo()
        {
            if (LoggedIn("getUserMeInfo")) Answer("getUserMeInfo", UserData(User));
        }

        public void getUserMeCoin()
        {
            if (LoggedIn("getUserMeCoin")) Answer("getUserMeCoin", CoinData(User));
        }

        public void modifyUserMeCoin(int delta)
        {
            if (!LoggedIn("modifyUserMeCoin")) return;
            if (User.Coins + delta < 0) { Fail("modifyUserMeCoin", InvalidInputValue, "not enough coins"); return; }
            User.Coins += delta;
            Answer("modifyUserMeCoin", CoinData(User));
        }

        public void findPassword(string email)
        {
            if (!Online("findPassword")) return;
            PasswordResets.Add(email);
            if (email == null || !Accounts.ContainsKey(email)) Fail("findPassword", UnknownUser, "unknown user");
            else Answer("findPassword", new { email });
        }

        // Auth
        public void login(string email, string password)
        {
            if (!Online("login")) return;
            Account a;
            if (email == null || !Accounts.TryGetValue(email, out a)) { Fail("login", UnknownUser, "unknown user"); return; }
            if (a.Password != password) { Fail("login", InvalidPassword, "invalid password"); return; }
            User = a;
            Answer("login", UserData(a));
        }

        public void logout()
        {
            if (!Online("logout")) return;
            string id = User == null ? "" : User.Id;
            User = null;
            Answer("logout", new { id });
        }

        // File
        public void getFileInfoWithName(string name)
        {
            if (!Online("getFileInfoWithName")) return;
            Load();
            if (name == null || !files.ContainsKey(name)) Fail("getFileInfoWithName", DataNotFound, "no such file");
            else Answer("getFileInfoWithName", FileData(name));
        }

        public void logMessageSend(string via, string fileID)
        {
            if (!Online("logMessageSend")) return;
            ShareLog log = new ShareLog { Id = "log" + (ShareLogs.Count + 1), Via = via, FileId = fileID, Email = User == null ? null : User.Email };
            ShareLogs.Add(log);
            Answer("logMessageSend", new { id = log.Id, d = new { via = via ?? "", file = fileID ?? "" } });
        }

        // Goods
        public void listGoods(string order, int skip, int limit, string sortBy, string op)
        {
            if (!Online("listGoods")) return;
            Load();
            Answer("listGoods", Page(goods, skip, limit).Select(GoodData).ToArray());
        }

        public void buyGoodWithID(string goodID)
        {
            Load();
            if (!LoggedIn("buyGoodWithID")) return;
            Good g = goods.FirstOrDefault(x => x.Id == goodID);
            if (g == null) { Fail("buyGoodWithID", DataNotFound, "no such good"); return; }
            if (User.Purchased.Contains(g.Id)) { Fail("buyGoodWithID", InvalidInputValue, "already purchased"); return; }
            if (User.Coins < g.Price) { Fail("buyGoodWithID", InvalidInputValue, "not enough coins"); return; }
            User.Coins -= g.Price;
            User.Purchased.Add(g.Id);
            Answer("buyGoodWithID", GoodData(g));
        }

        public void usePromotionCode(string promoCode)
        {
            if (LoggedIn("usePromotionCode")) Fail("usePromotionCode", DataNotFound, "no such promotion code");
        }

        // Push
        public void registerDeviceUUID(string uuid)
        {
            if (!Online("registerDeviceUUID")) return;
            if (string.IsNullOrEmpty(uuid)) { Fail("registerDeviceUUID", ParameterMissing, "uuid required"); return; }
            Devices[uuid] = User == null ? "" : User.Email;
            Answer("registerDeviceUUID", new { id = uuid });
        }

        public void unregisterDeviceUUID(string uuid)
        {
            if (!Online("unregisterDeviceUUID")) return;
            if (uuid == null || !Devices.Remove(uuid)) Fail("unregisterDeviceUUID", DataNotFound, "no such device");
            else Answer("unregisterDeviceUUID", new { id = uuid });
        }
    }
}
