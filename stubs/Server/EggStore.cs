// Stands in for the data behind the game's web server (eggweb REST): eggs seeded from data/seed.json,
// users, logins and taps, all kept in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Server {
    /// <summary>A request the game must see as failed: answered with Status and a plain-text body.</summary>
    public class ApiError : Exception {
        public int Status;
        public ApiError(int status, string message) : base(message) { Status = status; }
    }

    // Reply classes: field names as the game's ObveZa.Scene.Main classes read them.
    public class CountDown {
        public string userText;
        public string updateDatetime;
    }

    public class EggStatus {
        public int eggId;
        public string eggName;
        public int eggCount, eggCountMax;
        public string insertDatetime, updateDatetime, eventStart, eventEnd;
        public bool isEvent;
        public int eggState01, eggState02, eggState03, eggState04, eggState05;
        public string eggUrl01 = "", eggUrl02 = "", eggUrl03 = "";
        public string imageName01, imageName02, imageName03;
        public string pieceUrl01 = "", pieceUrl02 = "", pieceUrl03 = "";
        public string pieceName01, pieceName02, pieceName03;
        public string bgUrl = "", libUrl = "";
        public List<CountDown> countDownList = new List<CountDown>();
        public bool status = true, eof = true;
        public int lastEggCount;
    }

    public class UserStatus {
        public int userId, user_id;
        public string userPass = "", deviceId, countryCode = "", userName = "";
        public int iconId, userLevel, userState01, userState02, userState03, userState04, userState05, appVer;
        public string model = "", resisteredId = "", comment = "";
        public bool status = true, eof = true;
    }

    public class EggStore {
        class SeedEgg {
            public int eggId, eggCount, eggCountMax, eggState01, dragon;
            public string eggName, eventStart, eventEnd, insertDatetime;
            public bool isEvent;
        }
        class Category { public int catId; public string catName; public string counts; }
        class Seed { public List<SeedEgg> eggs; public List<Category> categories; }
        class Tap { public string deviceId; public int eggId; public int taps; public DateTime time; }

        public const string DateFormat = "yyyy/MM/dd HH:mm:ss";
        public const int CountDownListMax = 10;
        static readonly string[] UserNumbers = { "icon_id", "user_level", "user_state01", "user_state02", "user_state03", "user_state04", "user_state05", "app_ver" };

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
        };

        readonly object gate = new object();
        readonly List<EggStatus> eggs = new List<EggStatus>();
        readonly List<Category> categories;
        readonly Dictionary<string, UserStatus> users = new Dictionary<string, UserStatus>();
        readonly List<(string deviceId, DateTime time)> logins = new List<(string, DateTime)>();
        readonly List<Tap> taps = new List<Tap>();

        public EggStore(string seedFile) {
            Seed seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Options);
            categories = seed.categories;
            foreach (SeedEgg s in seed.eggs) {
                string dragon = "dragon_" + s.dragon, piece = "piece_" + s.dragon;
                eggs.Add(new EggStatus {
                    eggId = s.eggId, eggName = s.eggName, eggCount = s.eggCount, eggCountMax = s.eggCountMax,
                    lastEggCount = s.eggCount, eggState01 = s.eggState01, isEvent = s.isEvent,
                    eventStart = s.eventStart, eventEnd = s.eventEnd, insertDatetime = s.insertDatetime, updateDatetime = s.insertDatetime,
                    imageName01 = dragon + "_1", imageName02 = dragon + "_2", imageName03 = dragon,
                    pieceName01 = piece + "_1", pieceName02 = piece + "_2", pieceName03 = piece + "_3",
                });
            }
        }

        /// <summary>Answers the API path under /eggweb/rest/ (e.g. "egg/loadEggsStatusVer2") with a JSON object, or throws ApiError.</summary>
        public string Call(string name, Dictionary<string, string> form) {
            lock (gate) {
                switch (name) {
                    case "user/updateUserStatus": return Json(UpdateUser(form));
                    case "history/insertUserLogin": return Json(InsertLogin(form));
                    case "egg/loadCurrentEggStatusVer3":
                        Need(form, "device_id");
                        return Json(eggs.Find(e => e.eggCount > 0) ?? throw new ApiError(404, "every egg has hatched"));
                    case "egg/loadPastEggsStatusVer2":
                        Need(form, "device_id");
                        return Json(new { eggList = eggs.FindAll(e => e.eggCount <= 0) });
                    case "egg/loadEggsStatusVer2":
                        Need(form, "device_id");
                        return Json(new { eggList = eggs });
                    case "egg/loadEggStatusByIdVer2":
                        Need(form, "device_id");
                        return Json(FindEgg(NeedNumber(form, "egg_id")));
                    case "useregg/updateEggCountDownVer2": return Json(CountDownEgg(form));
                    case "useregg/loadRankingCategoryList": return Json(new { eggList = categories.ConvertAll(c => new { c.catId, c.catName }) });
                    case "useregg/loadEggRankingList": return Json(Ranking(form));
                    default: throw new ApiError(404, "unknown API path: " + name);
                }
            }
        }

        UserStatus UpdateUser(Dictionary<string, string> f) {
            string deviceId = Need(f, "device_id");
            foreach (string key in UserNumbers) { Number(f, key, 0); }
            if (!users.TryGetValue(deviceId, out UserStatus u)) {
                u = new UserStatus { userId = users.Count + 1, deviceId = deviceId };
                users[deviceId] = u;
            }
            u.user_id = u.userId;
            u.userPass = Text(f, "user_pass", u.userPass);
            u.countryCode = Text(f, "country_code", u.countryCode);
            u.userName = Text(f, "user_name", u.userName);
            u.model = Text(f, "model", u.model);
            u.resisteredId = Text(f, "resistered_id", u.resisteredId);
            u.comment = Text(f, "comment", u.comment);
            u.iconId = Number(f, "icon_id", u.iconId);
            u.userLevel = Number(f, "user_level", u.userLevel);
            u.userState01 = Number(f, "user_state01", u.userState01);
            u.userState02 = Number(f, "user_state02", u.userState02);
            u.userState03 = Number(f, "user_state03", u.userState03);
            u.userState04 = Number(f, "user_state04", u.userState04);
            u.userState05 = Number(f, "user_state05", u.userState05);
            u.appVer = Number(f, "app_ver", u.appVer);
            return u;
        }

        object InsertLogin(Dictionary<string, string> f) {
            string deviceId = Need(f, "device_id");
            Number(f, "user_value01", 0);
            Number(f, "total_playtime", 0);
            logins.Add((deviceId, DateTime.Now));
            return new { deviceId, loginCount = logins.Count(l => l.deviceId == deviceId), status = true, eof = true };
        }

        EggStatus CountDownEgg(Dictionary<string, string> f) {
            string deviceId = Need(f, "device_id");
            EggStatus egg = FindEgg(NeedNumber(f, "egg_id"));
            int sent = NeedNumber(f, "egg_count_down");
            if (sent < 0) { throw new ApiError(400, "egg_count_down is below zero: " + sent); }

            DateTime now = DateTime.Now;
            string time = now.ToString(DateFormat, CultureInfo.InvariantCulture);
            egg.lastEggCount = egg.eggCount;
            egg.eggCount = Math.Max(0, egg.eggCount - sent);
            egg.updateDatetime = time;
            egg.countDownList.Add(new CountDown { userText = NameOf(deviceId) + "さんが" + sent + "回たたきました", updateDatetime = time });
            if (egg.countDownList.Count > CountDownListMax) { egg.countDownList.RemoveAt(0); }
            taps.Add(new Tap { deviceId = deviceId, eggId = egg.eggId, taps = sent, time = now });
            return egg;
        }

        object Ranking(Dictionary<string, string> f) {
            Need(f, "device_id");
            int eggId = FindEgg(NeedNumber(f, "egg_id")).eggId;
            int catId = NeedNumber(f, "category_id");
            Category cat = categories.Find(c => c.catId == catId) ?? throw new ApiError(400, "unknown category: " + catId);

            var rows = taps.Where(t => t.eggId == eggId && (cat.counts != "today" || t.time.Date == DateTime.Today))
                .GroupBy(t => t.deviceId)
                .Select(g => new { deviceId = g.Key, point = cat.counts == "best" ? g.Max(t => t.taps) : g.Sum(t => t.taps), last = g.Max(t => t.time) })
                .OrderByDescending(r => r.point).ThenBy(r => r.last)
                .Select((r, i) => new {
                    rankNo = (i + 1).ToString(CultureInfo.InvariantCulture),
                    point = r.point.ToString(CultureInfo.InvariantCulture),
                    userName = NameOf(r.deviceId),
                    countryCode = users.TryGetValue(r.deviceId, out UserStatus u) ? u.countryCode : "",
                    updateTime = r.last.ToString(DateFormat, CultureInfo.InvariantCulture),
                })
                .ToList();
            return new { rankName = cat.catName, rankList = rows };
        }

        string NameOf(string deviceId) {
            return users.TryGetValue(deviceId, out UserStatus u) && !string.IsNullOrEmpty(u.userName) ? u.userName : deviceId;
        }

        EggStatus FindEgg(int eggId) {
            return eggs.Find(e => e.eggId == eggId) ?? throw new ApiError(400, "unknown egg id: " + eggId);
        }

        static string Json(object value) { return JsonSerializer.Serialize(value, value.GetType(), Options); }

        static string Need(Dictionary<string, string> f, string key) {
            if (!f.TryGetValue(key, out string value)) { throw new ApiError(400, "missing field: " + key); }
            return value;
        }

        static int NeedNumber(Dictionary<string, string> f, string key) {
            string value = Need(f, key);
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) { throw new ApiError(400, "field " + key + " is not a number: " + value); }
            return n;
        }

        static int Number(Dictionary<string, string> f, string key, int current) { return f.ContainsKey(key) ? NeedNumber(f, key) : current; }

        static string Text(Dictionary<string, string> f, string key, string current) { return f.TryGetValue(key, out string value) ? value : current; }
    }
}
