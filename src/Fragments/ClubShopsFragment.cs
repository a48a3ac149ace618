using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class ClubShopsFragment : Fragment
    {
    }
}
