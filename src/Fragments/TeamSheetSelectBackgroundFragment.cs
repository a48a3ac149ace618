namespace CALDAVIO.Fragments
{
    /// <summary>The Team Sheet graphic's background picker.</summary>
    public class TeamSheetSelectBackgroundFragment : SelectBackgroundFragment
    {
    }
}
