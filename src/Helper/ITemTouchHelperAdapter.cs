/*
 * Adapter callbacks for moving an item between positions or dismissing one.
 */
namespace CALDAVIO.Helper
{
    public interface ITemTouchHelperAdapter
    {
        //Item Move
        bool OnItemMove(int fromPosition, int toPosition);

        //ItemDismiss
        void OnItemDismiss(int position);
    }
}
