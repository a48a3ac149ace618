using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The signed-in user's favourite leagues, behind the settings icon: the league screen over every
    /// sport and country, showing only the leagues marked favourite; the star unmarks one and the
    /// list reloads without it.
    /// </summary>
    public class FavLeagueFragment : SelectLeagueFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            // No sport or country is chosen here, so the league query covers them all.
            clsCommon.ResetAllData();
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            view.FindViewById<TextView>(Resource.Id.tv_PageTitle).Text = "Favourite Leagues";
            return view;
        }

        public override void LeagueListReturn(LeagueResponseData objResponseData)
        {
            objResponseData.leagues = objResponseData.leagues?.Where(l => l.isFav != 0).ToList();
            if (objResponseData.leagues != null && objResponseData.leagues.Count == 0)
                NoDataFound();
            else
                base.LeagueListReturn(objResponseData);
        }
    }
}
