namespace CALDAVIO.Fragments
{
    /// <summary>The Result graphic's background picker.</summary>
    public class ResultSelectBackgroundFragment : SelectBackgroundFragment
    {
    }
}
