namespace CALDAVIO
{
    /// <summary>
    /// A fixture's graphic, opened from the event list: the template screen filled from the chosen
    /// fixture (background, badges, league image, teams, date and time). A special event
    /// (IsFormatted "1") keeps its own background.
    /// </summary>
    public class ScheduleDetailsFragment : TemplateReadyFragment
    {
    }
}
