/*
 * Lets a RecyclerView row ask its listener to start a drag.
 */
using AndroidX.RecyclerView.Widget;

namespace CALDAVIO.Helper
{
    public interface IOnStartDragListener
    {
        //Start Drag
        void OnStartDrag(RecyclerView.ViewHolder viewHolder);
    }
}
