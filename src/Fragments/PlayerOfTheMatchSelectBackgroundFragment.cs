namespace CALDAVIO.Fragments
{
    /// <summary>The Player of the Match graphic's background picker.</summary>
    public class PlayerOfTheMatchSelectBackgroundFragment : SelectBackgroundFragment
    {
    }
}
