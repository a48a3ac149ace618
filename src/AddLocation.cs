/*
 * A plain data class carrying one settable name string.
 */
namespace CALDAVIO
{
    public class AddLocation
    {
        public string name { get; set; }
    }
}
