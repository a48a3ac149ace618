using Android.Graphics;
using static CALDAVIO.clsCommon;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The Player of the Match graphic: the player's name, the opponent, date, kick-off and custom
    /// text (clsCommon's pom_* fields, cleared by the home tile), the badge (SelectedLogo), and its
    /// own background picker.
    /// </summary>
    public class PlayerOfTheMatchFragment : GraphicFragment
    {
        protected override Field[] Fields => new[]
        {
            new Field(Resource.Id.tv_player_name, InputBoxFor.PlayerName, "Player Name", () => pom_player_name, v => pom_player_name = v),
            new Field(Resource.Id.tv_vs, InputBoxFor.VsName, "Vs", () => pom_vs, v => pom_vs = v),
            new Field(Resource.Id.tv_date, InputBoxFor.CustomLabel, "Date", () => pom_date, v => pom_date = v),
            new Field(Resource.Id.tv_time, InputBoxFor.TimeOrResult, "KO", () => pom_ko, v => pom_ko = v),
            new Field(Resource.Id.tv_custom_text, InputBoxFor.CustomText, "Custom Text", () => pom_custom_text, v => pom_custom_text = v),
        };

        protected override Bitmap Logo { get => SelectedLogo; set => SelectedLogo = value; }

        protected override void LoadAdverts() => new clsAdvBanner(this).callAdvBanner();

        protected override AndroidX.Fragment.App.Fragment BackgroundPicker() => new PlayerOfTheMatchSelectBackgroundFragment();
    }
}
