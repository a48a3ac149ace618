/*
 * Forwards two message strings to CALDAVIO.clsMessage, so both classes share one value for each.
 */
namespace CALDAVIO.Helper
{
    public static class clsMessage
    {
        public static string CALDAVIO_head_popup { get => CALDAVIO.clsMessage.CALDAVIO_head_popup; set => CALDAVIO.clsMessage.CALDAVIO_head_popup = value; }
        public static string Enter_Text { get => CALDAVIO.clsMessage.Enter_Text; set => CALDAVIO.clsMessage.Enter_Text = value; }
    }
}
