// The /v3/<name> endpoints and /images/..., answering as the app's client classes read them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CALDAVIO.Server
{
    // One request's fields: form first, then query string; apikey also from the header.
    public class Req
    {
        public HttpContext Http { get; }
        readonly IFormCollection form;

        Req(HttpContext http, IFormCollection form) { Http = http; this.form = form; }

        public static async Task<Req> Read(HttpContext http) =>
            new Req(http, http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null);

        public string this[string key] =>
            form != null && form.TryGetValue(key, out var v) ? v.ToString()
            : Http.Request.Query.TryGetValue(key, out var q) ? q.ToString() : null;

        public string ApiKey
        {
            get
            {
                string h = Http.Request.Headers["apikey"].ToString();
                return string.IsNullOrEmpty(h) ? this["apikey"] : h;
            }
        }

        // Absolute URL of a seeded image path, on the host the request came to.
        public string Image(string path) =>
            string.IsNullOrEmpty(path) || path.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? path
            : $"{Http.Request.Scheme}://{Http.Request.Host}/images/{path.TrimStart('/')}";
    }

    public static class Endpoints
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static object Refuse(string msg) => new { status = 0, msg };

        // Maps /v3/name for GET and POST; a string result is sent as the raw body (e.g. "[]").
        static void Api(WebApplication app, string name, Func<Req, object> handle) =>
            app.MapMethods("/v3/" + name, new[] { "GET", "POST" }, async (HttpContext http) =>
            {
                var req = await Req.Read(http);
                object result = string.IsNullOrEmpty(req.ApiKey) ? Refuse("Invalid API key") : handle(req);
                string body = result as string ?? JsonSerializer.Serialize(result, JsonOptions);
                return Results.Text(body, "application/json", new UTF8Encoding(false));
            });

        public static void Map(WebApplication app, BackendState s)
        {
            app.Use(async (http, next) => { await Task.Delay(s.DelayMs); await next(); });

            app.MapGet("/images/{**path}", (string path) =>
            {
                lock (s.Sync)
                    return Results.File(s.Uploads.TryGetValue(path, out var image) ? image : s.BlankPng, "image/png");
            });

            Api(app, "createUser", r =>
            {
                string email = r["email"]?.Trim(), username = r["username"]?.Trim(), password = r["password"];
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    return Refuse("Please enter email, username and password");
                if (!email.Contains('@'))
                    return Refuse("Please enter a valid email address");
                lock (s.Sync)
                {
                    if (s.Users.Any(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase)))
                        return Refuse("Username already exists");
                    if (s.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                        return Refuse("Email already exists");
                    s.Users.Add(new UserRecord
                    {
                        UserId = s.Users.Select(u => u.UserId).DefaultIfEmpty(0).Max() + 1,
                        Username = username, Email = email, Password = password,
                        CreatedDate = BackendState.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    });
                }
                return new { status = 1, msg = "Your account has been created successfully. Please login to continue." };
            });

            Api(app, "login", r =>
            {
                if (!string.IsNullOrEmpty(r["loginType"]))
                    return SocialLogin(s, r);
                string username = r["username"]?.Trim(), password = r["password"];
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    return Refuse("Please enter username and password");
                lock (s.Sync)
                {
                    var u = s.Users.FirstOrDefault(x => x.LoginType == "" && string.Equals(x.Username, username, StringComparison.OrdinalIgnoreCase));
                    if (u == null || u.Password != password)
                        return Refuse("Invalid username or password");
                    u.DeviceType = r["deviceType"] ?? u.DeviceType;
                    u.Udid = r["udid"] ?? u.Udid;
                    u.Token = r["token"] ?? u.Token;
                    u.LoginToken = Guid.NewGuid().ToString("N");
                    return new { status = 1, msg = "Login successful", user = UserJson(u) };
                }
            });

            Api(app, "checkSocialUserId", r =>
            {
                lock (s.Sync)
                    return s.Users.Any(u => u.LoginType == r["SocialLoginType"] && u.SocialUserId == r["SocialUserId"] && !string.IsNullOrEmpty(u.SocialUserId))
                        ? new { status = 1, msg = "SocialUserId available" }
                        : new { status = 0, msg = "SocialUserId not available" };
            });

            Api(app, "verifyUserName", r =>
            {
                string name = r["userName"]?.Trim();
                if (string.IsNullOrEmpty(name))
                    return new { status = 0, msg = "Please enter a user name", aFlag = 0 };
                lock (s.Sync)
                    return s.Users.Any(u => string.Equals(u.Username, name, StringComparison.OrdinalIgnoreCase))
                        ? new { status = 0, msg = "Username already exists", aFlag = 0 }
                        : new { status = 1, msg = "Username available", aFlag = 1 };
            });

            // Twitter's verify_credentials, for the sign-in stand-in's users: the profile its access token carries.
            app.MapGet("/1.1/account/verify_credentials.json", (HttpContext http) =>
            {
                // No OAuth signature is checked: any request whose oauth_token begins with base64
                // profile JSON gets that profile back, where Twitter answers 401 unless the
                // request is properly signed.
                var token = System.Text.RegularExpressions.Regex.Match(http.Request.Headers["Authorization"].ToString(), "oauth_token=\"([^\"]*)\"");
                try
                {
                    string profile = Uri.UnescapeDataString(token.Groups[1].Value).Split('.')[0];
                    var user = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(Convert.FromBase64String(profile));
                    // The id comes back as a string and profile_image_url is empty; Twitter gives
                    // id as a number, id_str as its string, and the avatar's URL.
                    return Results.Json(new { id = user["id"], name = user["name"], email = user["email"], screen_name = user["screen_name"], profile_image_url = "" });
                }
                catch (FormatException)
                {
                    return Results.Unauthorized();
                }
            });

            Api(app, "SendForgatePasswordLink", r =>
            {
                string email = r["email"]?.Trim();
                if (string.IsNullOrEmpty(email))
                    return Refuse("Please enter your email address");
                lock (s.Sync)
                {
                    var u = s.Users.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (u == null)
                        return Refuse("No account found with this email address");
                    s.PasswordResets.Add(new PasswordReset { UserId = u.UserId, Email = u.Email, Time = BackendState.Now });
                }
                return new { status = 1, msg = "A password reset link has been sent to your email address." };
            });

            Api(app, "getadvtPositions", r => new
            {
                advtPositions = s.Seed.advtPositions.Select(a => new { a.id, a.title, a.sortableOrder, image = r.Image(a.image), a.turl, a.position })
            });

            Api(app, "getHomebgs", r => new { Homebgs = s.Seed.homebgs.Select(h => new { h.id, image = r.Image(h.image) }) });

            Api(app, "loginVerify", r =>
            {
                var u = s.FindUser(r["userId"]);
                if (u == null)
                    return new { status = "0", msg = "User not found" };
                lock (s.Sync)
                    return u.LoginToken != null && u.LoginToken == r["loginToken"]
                        ? new { status = "1" }
                        : (object)new { status = "0", msg = "You are logged in on another device." };
            });

            Api(app, "checkSubscription", r =>
            {
                lock (s.Sync)
                {
                    if (int.TryParse(r["userId"], out int id) && s.Subscriptions.TryGetValue(id, out var sub) && sub.RemainDays(BackendState.Now) > 0)
                        return new { status = 1, msg = "Subscription found", userSubscriptions = new { stype = sub.Stype, remainDays = sub.RemainDays(BackendState.Now) } };
                }
                return Refuse("No subscription found");
            });

            // A purchase the app made in the store: the plan and the days it runs from now.
            Api(app, "buySubscription", r =>
            {
                var u = s.FindUser(r["userId"]);
                if (u == null)
                    return Refuse("User not found");
                if (r["stype"] != "pro" && r["stype"] != "premier" || !int.TryParse(r["days"], out int days) || days <= 0)
                    return Refuse("Please send the plan (pro or premier) and its days");
                s.SetSubscription(u.UserId, r["stype"], days);
                return new { status = 1, msg = "Subscription saved" };
            });

            Api(app, "addLog", r =>
            {
                string eventName = r["eventName"]?.Trim();
                if (string.IsNullOrEmpty(eventName))
                    return Refuse("eventName is required");
                int.TryParse(r["userId"], out int id);
                lock (s.Sync)
                    s.Logs.Add(new LogEntry { UserId = id, EventName = eventName, Time = BackendState.Now });
                return new { status = 1, msg = "Log added" };
            });

            Api(app, "getPNList", r =>
            {
                int.TryParse(r["userId"], out int id);
                lock (s.Sync)
                {
                    var list = s.Notifications.Where(n => n.UserId == 0 || (id > 0 && n.UserId == id)).OrderByDescending(n => n.At)
                        .Select(n => new { id = n.Id, userId = n.UserId, title = n.Title, description = n.Description, pushDateTime = n.At.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) })
                        .ToList();
                    if (list.Count == 0)
                        return "[]";
                    return new { status = 1, msg = "Notifications found", pushNotifications = list };
                }
            });

            // The catalogue: each list filtered by the ids and names sent (an empty id or name filters nothing).
            Api(app, "searchSportsByName", r => List("sportlist", s.Seed.sports.Where(x => Has(x.name, r["name"])).OrderBy(x => x.name)
                .Select(x => new { x.name, backgroundimage = r.Image(x.backgroundimage), image = r.Image(x.image), x.sportsId })));

            Api(app, "searchCountriesByNameAgainstSportId", r => List("countries", s.Seed.countries
                .Where(c => Has(c.Country, r["countryName"]) && s.Seed.leagues.Any(l => l.CountryId == c.CountryId && Is(l.sportsId, r["sportId"])))
                .OrderBy(c => c.Country).Select(c => new { c.Country, image = r.Image(c.image), c.CountryId })));

            Api(app, "getLeagueBySportIdAndCountryId", r =>
            {
                int.TryParse(r["userId"], out int id);
                lock (s.Sync)
                    return List("leagues", s.Seed.leagues.Where(l => Is(l.sportsId, r["sportsId"]) && Is(l.CountryId, r["CountryId"]) && Has(l.name, r["name"]))
                        .OrderBy(l => l.name).Select(l => new
                        {
                            l.name, image = r.Image(l.image), l.leagueId, l.CountryId, l.sportsId,
                            isFav = s.Favourites.Contains((id, l.leagueId)) ? 1 : 0, userId = r["userId"] ?? ""
                        }));
            });

            Api(app, "getTeamByLeagueId", r => Teams(r, s.Seed.teams.Where(t => t.leagueId == r["leagueId"] && Has(t.name, r["name"]))));

            // A team search covers every league of the sport.
            Api(app, "getTeamByLeagueName", r => Teams(r, s.Seed.teams.Where(t => Has(t.name, r["teamName"])
                && s.Seed.leagues.Any(l => l.leagueId == t.leagueId && Is(l.sportsId, r["sportsId"])))));

            Api(app, "getFlyerBackgroundList", r => List("FlyerBackground", s.Seed.flyerBackgrounds.Where(b => b.isActive == "1")
                .Select(b => new { b.flyerBackgroundId, backgroundImage = r.Image(b.backgroundImage), b.isActive, b.created_date })));

            // Fixtures kicking off within [startDate, endDate] (server time; the first two words of each), the team
            // name searched in either team, sorted by kick-off.
            Api(app, "getFixturesWithinSpecifiedDate", r =>
            {
                DateTime start = ServerTime(r["startDate"]) ?? DateTime.MinValue, end = ServerTime(r["endDate"]) ?? DateTime.MaxValue;
                var rows = from f in s.Seed.fixtures
                           let at = s.KickOff(f)
                           let home = s.Seed.teams.First(t => t.teamsId == f.hometeamId)
                           let away = s.Seed.teams.First(t => t.teamsId == f.awayteamId)
                           let league = s.Seed.leagues.First(l => l.leagueId == f.leagueId)
                           let sport = s.Seed.sports.First(x => x.sportsId == league.sportsId)
                           where at >= start && at <= end && (Has(home.name, r["searchByTeamName"]) || Has(away.name, r["searchByTeamName"]))
                               && Has(league.name, r["leagueName"]) && Has(sport.name, r["sportName"])
                           orderby at
                           select new
                           {
                               f.fixturesId, f.hometeamId, f.isFormatted, bannerImg = r.Image(f.bannerImg), eventImg = r.Image(f.eventImg), f.awayteamId,
                               f.leagueId, fixture_date = at.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), userId = "",
                               homeTeam = home.name, awayTeam = away.name, date = "", time = "", league_name = league.name, sportName = sport.name,
                               sportImage = r.Image(sport.image), homeTeamImage = r.Image(home.image), awayTeamImage = r.Image(away.image),
                               leagueImage = r.Image(league.image), backgroundImage = "", sportBackgroundImage = r.Image(sport.backgroundimage),
                               tvChannelLogo = r.Image(f.tvChannelLogo), leagueTwitter = "", homeTwitter = home.twitter_handle, awayTwitter = away.twitter_handle
                           };
                return List("fixtures", rows);
            });

            Api(app, "updateUserProfile", r =>
            {
                var u = s.FindUser(r["userId"]);
                if (u == null)
                    return Refuse("User not found");
                lock (s.Sync)
                {
                    u.TwinterHandle = r["twitter_handle"] ?? u.TwinterHandle;
                    u.Adverts = r["advt_option"] ?? u.Adverts;
                    u.CaldavioBranding = r["caldavio_branding"] ?? u.CaldavioBranding;
                }
                return new { status = 1, msg = "Profile updated" };
            });

            // A logo for advert slot 1, 2 or 3, kept and served under /images/; the next login returns its path.
            Api(app, "updateUserAdPosition", r =>
            {
                var u = s.FindUser(r["userId"]);
                var image = r.Http.Request.HasFormContentType ? r.Http.Request.Form.Files["image"] : null;
                if (u == null || image == null || !new[] { "1", "2", "3" }.Contains(r["position"]))
                    return Refuse("Please send the user, a position 1, 2 or 3 and an image");
                string path = $"adpositions/{u.UserId}_{r["position"]}.png";
                using var bytes = new System.IO.MemoryStream();
                image.CopyTo(bytes);
                lock (s.Sync)
                {
                    s.Uploads[path] = bytes.ToArray();
                    if (r["position"] == "1") u.AdPosition1 = "/images/" + path;
                    else if (r["position"] == "2") u.AdPosition2 = "/images/" + path;
                    else u.AdPosition3 = "/images/" + path;
                }
                return new { status = 1, msg = "Logo uploaded" };
            });

            // The team sheet and its players and subs; each change answers with the sheet as it now is.
            Api(app, "createTeamSheet", r =>
            {
                var u = s.FindUser(r["userId"]);
                if (u == null)
                    return Refuse("User not found");
                lock (s.Sync)
                {
                    var sheet = new TeamSheetRecord { TeamSheetId = s.TeamSheets.Select(t => t.TeamSheetId).DefaultIfEmpty(0).Max() + 1, UserId = u.UserId };
                    s.TeamSheets.Add(sheet);
                    return SheetReply(Fill(sheet, r));
                }
            });

            Api(app, "updateTeamSheet", r => Change(s, r, sheet => Fill(sheet, r)));

            Api(app, "teamsheetAddPlayer", r => Change(s, r, sheet => sheet.Players.Add(new SheetName { Id = NextNameId(s), Name = r["playerName"], Active = Flag(r["playerActive"]) })));
            Api(app, "teamsheetAddSub", r => Change(s, r, sheet => sheet.Subs.Add(new SheetName { Id = NextNameId(s), Name = r["subName"], Active = Flag(r["subActive"]) })));
            Api(app, "teamsheetUpdatePlayer", r => Change(s, r, sheet => Rename(sheet.Players, r["playerId"], r["playerName"], r["playerActive"])));
            Api(app, "teamsheetUpdateSub", r => Change(s, r, sheet => Rename(sheet.Subs, r["subId"], r["subName"], r["subActive"])));
            Api(app, "teamsheetDeletePlayer", r => Change(s, r, sheet => sheet.Players.RemoveAll(p => p.Id.ToString() == r["playerId"])));
            Api(app, "teamsheetDeleteSub", r => Change(s, r, sheet => sheet.Subs.RemoveAll(p => p.Id.ToString() == r["subID"])));

            Api(app, "getTeamSheets", r =>
            {
                int.TryParse(r["userId"], out int id);
                lock (s.Sync)
                {
                    var sheets = s.TeamSheets.Where(t => t.UserId == id).Select(SheetJson).ToList();
                    return sheets.Count == 0 ? "[]" : new { status = 1, teamSheets = sheets };
                }
            });

            // The image library, searched by keywords; no match is an empty list, not "[]".
            Api(app, "getImageDBList", r =>
            {
                var found = s.Seed.imageLibrary.Where(i => Has(i.keywords, r["term"])).ToList();
                int.TryParse(r["limit"], out int limit);
                return new
                {
                    imageDB = found.Take(limit > 0 ? limit : found.Count)
                        .Select(i => new { i.imageId, i.imageDirectory, imageFileName = r.Image(i.imageFileName), i.keywords }),
                    totalRecords = found.Count.ToString(), baseURL = r.Image("/")
                };
            });

            Api(app, "updateFavLeague", r =>
            {
                var u = s.FindUser(r["userId"]);
                string leagueId = r["leagueId"];
                if (u == null)
                    return Refuse("User not found");
                if (!s.Seed.leagues.Any(l => l.leagueId == leagueId))
                    return Refuse("League not found");
                lock (s.Sync)
                {
                    if (r["isFav"] == "1") s.Favourites.Add((u.UserId, leagueId));
                    else s.Favourites.Remove((u.UserId, leagueId));
                }
                return new { status = 1, msg = r["isFav"] == "1" ? "League added to favourites" : "League removed from favourites" };
            });
        }

        static bool Has(string value, string filter) =>
            string.IsNullOrWhiteSpace(filter) || (value ?? "").Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase);

        static DateTime? ServerTime(string value)
        {
            var words = (value ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return words.Length > 0 && DateTime.TryParseExact(string.Join(" ", words.Take(2)), new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var at) ? at : null;
        }

        static bool Is(string value, string id) => string.IsNullOrEmpty(id) || value == id;

        // {"key": [...]}, or the bare "[]" the app reads as no data.
        static object List<T>(string key, IEnumerable<T> items)
        {
            var list = items.ToList();
            return list.Count == 0 ? "[]" : new Dictionary<string, object> { [key] = list };
        }

        static object Teams(Req r, IEnumerable<TeamSeed> teams) =>
            List("teams", teams.OrderBy(t => t.name).Select(t => new { t.teamsId, t.leagueId, t.name, image = r.Image(t.image), t.twitter_handle }));

        // Applies a change to the sheet teamSheetID names (of userId where it is sent).
        static object Change(BackendState s, Req r, Action<TeamSheetRecord> change)
        {
            lock (s.Sync)
            {
                var sheet = s.TeamSheets.FirstOrDefault(t => t.TeamSheetId.ToString() == r["teamSheetID"]
                    && (string.IsNullOrEmpty(r["userId"]) || t.UserId.ToString() == r["userId"]));
                if (sheet == null)
                    return Refuse("Team sheet not found");
                change(sheet);
                return SheetReply(sheet);
            }
        }

        static TeamSheetRecord Fill(TeamSheetRecord t, Req r)
        {
            t.TeamName = r["teamName"] ?? ""; t.TeamBadge = r["teamBadge"] ?? ""; t.ManagerName = r["managerName"] ?? "";
            t.HomeAddress = r["homeAddress"] ?? ""; t.OtherInfo = r["otherInfo"] ?? "";
            t.TeamActive = r["teamActive"] ?? "1"; t.TeamBadgeActive = r["teamBadgeActive"] ?? "1"; t.ManagerActive = r["managerActive"] ?? "1";
            t.HomeAddressActive = r["homeAddressActive"] ?? "1"; t.OtherInfoActive = r["otherInfoActive"] ?? "1";
            return t;
        }

        static void Rename(List<SheetName> names, string id, string name, string active)
        {
            var entry = names.FirstOrDefault(n => n.Id.ToString() == id);
            if (entry != null) { entry.Name = name; entry.Active = Flag(active); }
        }

        static int Flag(string value) => value == "0" ? 0 : 1;

        static int NextNameId(BackendState s) => s.TeamSheets.SelectMany(t => t.Players.Concat(t.Subs)).Select(n => n.Id).DefaultIfEmpty(0).Max() + 1;

        // One shape for both replies the app reads: the sheet in "teamSheets" and in "teamSheet".
        static object SheetReply(TeamSheetRecord t) => new { status = 1, teamSheets = new[] { SheetJson(t) }, teamSheet = SheetJson(t) };

        static object SheetJson(TeamSheetRecord t) => new
        {
            teamSheetID = t.TeamSheetId, userId = t.UserId, teamName = t.TeamName, teamBadge = t.TeamBadge, managerName = t.ManagerName,
            managerActive = t.ManagerActive, homeAddress = t.HomeAddress, otherInfo = t.OtherInfo, teamActive = t.TeamActive,
            teamBadgeActive = t.TeamBadgeActive, homeAddressActive = t.HomeAddressActive, otherInfoActive = t.OtherInfoActive,
            players = t.Players.Select(p => new { playerId = p.Id, teamsheetId = t.TeamSheetId, playerName = p.Name, playerActive = p.Active }),
            subs = t.Subs.Select(p => new { subId = p.Id, teamsheetId = t.TeamSheetId, subName = p.Name, subActive = p.Active })
        };

        // A social login: the user of that network and id, made from the profile sent the first time.
        static object SocialLogin(BackendState s, Req r)
        {
            string type = r["loginType"], id = r["socialUserId"];
            if (string.IsNullOrEmpty(id))
                return Refuse("Please send the social user id");
            lock (s.Sync)
            {
                var u = s.Users.FirstOrDefault(x => x.LoginType == type && x.SocialUserId == id);
                if (u == null)
                {
                    string username = r["username"]?.Trim();
                    if (string.IsNullOrEmpty(username))
                        return Refuse("Please choose a user name");
                    if (s.Users.Any(x => string.Equals(x.Username, username, StringComparison.OrdinalIgnoreCase)))
                        return Refuse("Username already exists");
                    u = new UserRecord
                    {
                        UserId = s.Users.Select(x => x.UserId).DefaultIfEmpty(0).Max() + 1, Username = username, Email = r["email"] ?? "",
                        LoginType = type, SocialUserId = id, Name = r["name"] ?? "", Birthdate = r["birthdate"] ?? "", Age = r["age"] ?? "",
                        Gender = r["gender"] ?? "", Location = r["location"] ?? "", ProfilePicture = r["profilePicture"] ?? "",
                        CreatedDate = BackendState.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    };
                    s.Users.Add(u);
                }
                u.DeviceType = r["deviceType"] ?? u.DeviceType;
                u.Udid = r["udid"] ?? u.Udid;
                u.Token = r["token"] ?? u.Token;
                u.LoginToken = Guid.NewGuid().ToString("N");
                return new { status = 1, msg = "Login successful", user = UserJson(u) };
            }
        }

        static object UserJson(UserRecord u) => new
        {
            userId = u.UserId.ToString(), username = u.Username, password = "", email = u.Email, isActive = u.IsActive,
            activationCode = u.ActivationCode, role = u.Role, createdDate = u.CreatedDate, caldavioBranding = u.CaldavioBranding,
            adverts = u.Adverts, twinterHandle = u.TwinterHandle, loginType = u.LoginType, token = u.Token, birthdate = u.Birthdate,
            age = u.Age, gender = u.Gender, profilePicture = u.ProfilePicture, location = u.Location, name = u.Name,
            socialUserId = u.SocialUserId, loginToken = u.LoginToken, adPosition1 = u.AdPosition1, adPosition2 = u.AdPosition2,
            adPosition3 = u.AdPosition3
        };
    }
}
