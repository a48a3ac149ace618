/*
 * Callback contract: implementers receive a response as a single string.
 */
namespace CALDAVIO.Helper
{
    public interface GenericInterface
    {
        void GetResponse(string response);
    }
}
