using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class FavLeagueFragment : Fragment
    {
    }
}
