// The backend's data: what seed.json holds and what the endpoints store, all in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace CALDAVIO.Server
{
    public class UserRecord
    {
        public int UserId { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string IsActive { get; set; } = "1";
        public string ActivationCode { get; set; } = "";
        public string Role { get; set; } = "user";
        public string CreatedDate { get; set; }
        public string LoginType { get; set; } = "";
        public string SocialUserId { get; set; } = "";
        public string Name { get; set; } = "";
        public string Birthdate { get; set; } = "";
        public string Age { get; set; } = "";
        public string Gender { get; set; } = "";
        public string Location { get; set; } = "";
        public string ProfilePicture { get; set; } = "";
        public string DeviceType { get; set; } = "";
        public string Udid { get; set; } = "";
        public string Token { get; set; } = "";
        public string LoginToken { get; set; }
        public string TwinterHandle { get; set; } = "";
        public string Adverts { get; set; } = "1";
        public string CaldavioBranding { get; set; } = "1";
        public string AdPosition1 { get; set; }
        public string AdPosition2 { get; set; }
        public string AdPosition3 { get; set; }
    }

    public class LogEntry
    {
        public int UserId { get; set; }
        public string EventName { get; set; }
        public DateTime Time { get; set; }
    }

    public class PasswordReset
    {
        public int UserId { get; set; }
        public string Email { get; set; }
        public DateTime Time { get; set; }
    }

    public class Subscription
    {
        public int UserId { get; set; }
        public string Stype { get; set; }
        public DateTime Start { get; set; }
        public int Days { get; set; }
        public int RemainDays(DateTime now) => Math.Max(0, Days - (int)(now.Date - Start.Date).TotalDays);
    }

    public class SheetName
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Active { get; set; } = 1;
    }

    public class TeamSheetRecord
    {
        public int TeamSheetId { get; set; }
        public int UserId { get; set; }
        public string TeamName { get; set; } = "";
        public string TeamBadge { get; set; } = "";
        public string ManagerName { get; set; } = "";
        public string HomeAddress { get; set; } = "";
        public string OtherInfo { get; set; } = "";
        public string TeamActive { get; set; } = "1";
        public string TeamBadgeActive { get; set; } = "1";
        public string ManagerActive { get; set; } = "1";
        public string HomeAddressActive { get; set; } = "1";
        public string OtherInfoActive { get; set; } = "1";
        public List<SheetName> Players { get; } = new List<SheetName>();
        public List<SheetName> Subs { get; } = new List<SheetName>();
    }

    public class PushNotice
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime At { get; set; }
    }

    public class AdvtPositionSeed
    {
        public string id { get; set; }
        public string title { get; set; }
        public string sortableOrder { get; set; }
        public string image { get; set; }
        public string turl { get; set; }
        public string position { get; set; }
    }

    public class HomebgSeed
    {
        public string id { get; set; }
        public string image { get; set; }
    }

    public class PushSeed
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public int daysAgo { get; set; }
        public string time { get; set; }
    }

    public class SportSeed
    {
        public string sportsId { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string backgroundimage { get; set; }
    }

    public class CountrySeed
    {
        public string CountryId { get; set; }
        public string Country { get; set; }
        public string image { get; set; }
    }

    public class LeagueSeed
    {
        public string leagueId { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string CountryId { get; set; }
        public string sportsId { get; set; }
    }

    public class TeamSeed
    {
        public string teamsId { get; set; }
        public string leagueId { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string twitter_handle { get; set; }
    }

    public class FlyerBackgroundSeed
    {
        public string flyerBackgroundId { get; set; }
        public string backgroundImage { get; set; }
        public string isActive { get; set; }
        public string created_date { get; set; }
    }

    // A fixture's kick-off: daysFromToday at time (local, "HH:mm"), or at start-up when no time is given.
    public class FixtureSeed
    {
        public string fixturesId { get; set; }
        public string hometeamId { get; set; }
        public string awayteamId { get; set; }
        public string leagueId { get; set; }
        public int daysFromToday { get; set; }
        public string time { get; set; }
        public string isFormatted { get; set; } = "0";
        public string bannerImg { get; set; }
        public string eventImg { get; set; }
        public string tvChannelLogo { get; set; }
    }

    public class ImageSeed
    {
        public string imageId { get; set; }
        public string imageDirectory { get; set; }
        public string imageFileName { get; set; }
        public string keywords { get; set; }
    }

    public class Seed
    {
        public List<SportSeed> sports { get; set; } = new List<SportSeed>();
        public List<CountrySeed> countries { get; set; } = new List<CountrySeed>();
        public List<LeagueSeed> leagues { get; set; } = new List<LeagueSeed>();
        public List<TeamSeed> teams { get; set; } = new List<TeamSeed>();
        public List<FlyerBackgroundSeed> flyerBackgrounds { get; set; } = new List<FlyerBackgroundSeed>();
        public List<ImageSeed> imageLibrary { get; set; } = new List<ImageSeed>();
        public List<FixtureSeed> fixtures { get; set; } = new List<FixtureSeed>();
        public List<AdvtPositionSeed> advtPositions { get; set; } = new List<AdvtPositionSeed>();
        public List<HomebgSeed> homebgs { get; set; } = new List<HomebgSeed>();
        public List<PushSeed> pushNotifications { get; set; } = new List<PushSeed>();
    }

    // Lock Sync around any read or change of the lists: requests run concurrently.
    public class BackendState
    {
        public readonly object Sync = new object();
        public Seed Seed { get; }
        public byte[] BlankPng { get; }
        public List<UserRecord> Users { get; } = new List<UserRecord>();
        public List<LogEntry> Logs { get; } = new List<LogEntry>();
        public List<PasswordReset> PasswordResets { get; } = new List<PasswordReset>();
        public Dictionary<int, Subscription> Subscriptions { get; } = new Dictionary<int, Subscription>();
        public List<PushNotice> Notifications { get; } = new List<PushNotice>();
        public List<TeamSheetRecord> TeamSheets { get; } = new List<TeamSheetRecord>();
        // Images uploaded to the server, by their path under /images/.
        public Dictionary<string, byte[]> Uploads { get; } = new Dictionary<string, byte[]>();
        // (userId, leagueId) of each favourite league.
        public HashSet<(int, string)> Favourites { get; } = new HashSet<(int, string)>();

        // How long each answer waits, as on a slow network (0: at once).
        public int DelayMs;

        // The server's clock: the app reads server times as UTC+1.
        public static DateTime Now => DateTime.UtcNow.AddHours(1);

        readonly DateTime started = DateTime.Now;

        public BackendState(Seed seed, byte[] blankPng)
        {
            Seed = seed;
            BlankPng = blankPng;
            foreach (var p in seed.pushNotifications)
                Notifications.Add(new PushNotice
                {
                    Id = p.id, UserId = p.userId, Title = p.title, Description = p.description,
                    At = Now.Date.AddDays(-p.daysAgo).Add(TimeSpan.Parse(p.time ?? "12:00:00", CultureInfo.InvariantCulture))
                });
        }

        public static BackendState Load(string folder)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(folder, "seed.json")),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
            return new BackendState(seed, File.ReadAllBytes(Path.Combine(folder, "images", "blank.png")));
        }

        // A fixture's kick-off in server time (UTC+1), from the machine's local date.
        public DateTime KickOff(FixtureSeed f)
        {
            DateTime local = f.time == null ? started.AddSeconds(-started.Second)
                : started.Date.AddDays(f.daysFromToday).Add(TimeSpan.Parse(f.time, CultureInfo.InvariantCulture));
            return local.ToUniversalTime().AddHours(1);
        }

        public UserRecord FindUser(string userId)
        {
            lock (Sync)
                return int.TryParse(userId, out int id) ? Users.FirstOrDefault(u => u.UserId == id) : null;
        }

        public Subscription SetSubscription(int userId, string stype, int days)
        {
            lock (Sync)
                return Subscriptions[userId] = new Subscription { UserId = userId, Stype = stype, Start = Now, Days = days };
        }

        public PushNotice AddNotification(int userId, string title, string description, DateTime at)
        {
            lock (Sync)
            {
                var n = new PushNotice { Id = Notifications.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, UserId = userId, Title = title, Description = description, At = at };
                Notifications.Add(n);
                return n;
            }
        }
    }
}
