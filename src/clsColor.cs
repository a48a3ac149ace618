/*
 * One colour value, held as its hex code string.
 */
namespace CALDAVIO
{
    public class clsColor
    {
        public string colorHexCode { get; set; }
    }
}
