/*
 * JSON reply model for fixture lists. EventResponseData wraps a fixtures array, and each
 * EventDetails holds one fixture's teams, league, sport, schedule, images and social handles.
 * Every member except the bitmap is a string, including ids, dates, times and the isFormatted
 * flag, so callers must parse these values themselves.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace CALDAVIO
{
    public class EventResponseData{
        public List<EventDetails> fixtures { get; set; }
    }

    public class EventDetails{
        /// <summary>
        /// Unlike the other members, this holds a decoded Android Bitmap rather than a string, so
        /// an image can travel with its fixture.
        /// </summary>
        public Bitmap SportImage_bitmap { get; set; }

        public string fixturesId { get; set; }

        public string hometeamId { get; set; }

        public string isFormatted { get; set; }

        public string bannerImg { get; set; }

        public string eventImg { get; set; }

        public string awayteamId { get; set; }

        public string leagueId { get; set; }

        public string fixture_date { get; set; }

        public string userId { get; set; }

        public string homeTeam { get; set; }

        public string awayTeam { get; set; }

        public string date { get; set; }

        public string time { get; set; }

        public string league_name { get; set; }

        public string sportName { get; set; }

        public string sportImage { get; set; }

        public string homeTeamImage { get; set; }

        public string awayTeamImage { get; set; }

        public string leagueImage { get; set; }

        public string backgroundImage { get; set; }

        public string sportBackgroundImage { get; set; }

        public string tvChannelLogo { get; set; }

        public string leagueTwitter { get; set; }

        public string homeTwitter { get; set; }

        public string awayTwitter { get; set; }

    }
}
