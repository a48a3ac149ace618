/*
 * An empty class that holds no data and declares no members.
 */
namespace CALDAVIO
{
    public class FacebookLoginResult
    {
    }
}
