using Android.Graphics;
using static CALDAVIO.clsCommon;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The Result graphic: both teams and their scores, the score label, date and custom text
    /// (clsCommon's result_* fields, cleared by the home tile), the result logo, and its own
    /// background picker.
    /// </summary>
    public class ResultFragment : GraphicFragment
    {
        protected override Field[] Fields => new[]
        {
            new Field(Resource.Id.tv_teamA, InputBoxFor.HomeTeamName, "Home Team", () => result_home_team, v => result_home_team = v),
            new Field(Resource.Id.tv_home_score, InputBoxFor.TimeOrResult, "Home Score", () => result_home_team_scores, v => result_home_team_scores = v),
            new Field(Resource.Id.tv_teamB, InputBoxFor.AwayTeamName, "Away Team", () => result_away_team, v => result_away_team = v),
            new Field(Resource.Id.tv_away_score, InputBoxFor.TimeOrResult, "Away Score", () => result_away_team_scores, v => result_away_team_scores = v),
            new Field(Resource.Id.tv_result_score, InputBoxFor.CustomLabel, "Full Time", () => result_score, v => result_score = v),
            new Field(Resource.Id.tv_date, InputBoxFor.CustomLabel, "Date", () => result_date, v => result_date = v),
            new Field(Resource.Id.tv_custom_text, InputBoxFor.CustomText, "Custom Text", () => result_custom_text, v => result_custom_text = v),
        };

        protected override Bitmap Logo { get => result_logo; set => result_logo = value; }

        protected override void LoadAdverts() => new clsAdvBanner(this).callAdvBanner();

        protected override AndroidX.Fragment.App.Fragment BackgroundPicker() => new ResultSelectBackgroundFragment();
    }
}
