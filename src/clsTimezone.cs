/*
 * A plain holder for one time zone entry, listed by clsTimezoneAdapter through its DisplayName.
 */
namespace CALDAVIO
{
    public class clsTimezone
    {
        public string GMT { get; set; }

        public string DisplayName { get; set; }

        public string Id { get; set; }

        public float TimeZone { get; set; }
    }
}
