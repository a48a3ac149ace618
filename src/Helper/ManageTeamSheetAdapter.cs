/*
 * Adapter for an editable team-sheet list. GetItemViewType shows each TeamItem as a header, a
 * team-badge row or a normal row. Row buttons pass clicks to the owning fragment, cast to
 * ManageTeamFragment, together with the row's current adapter position.
 * SimpleItemTouchHelperCallback drives drag reordering: it accepts a move only inside
 * DRAG_START_INDEX..DRAG_END_INDEX and only between rows of the same type, then calls OnItemMove.
 * OnItemMove swaps the two entries and hands the list back to the fragment.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CALDAVIO.Fragments;
using System.Collections.Generic;

namespace CALDAVIO.Helper
{
    public class clsManageTeamSheetAdapter : RecyclerView.Adapter, ITemTouchHelperAdapter, IOnStartDragListener
    {
        private Fragment context;

        /// <summary>
        /// The list being shown. OnItemMove and OnItemDismiss change it in place, and updateValue
        /// replaces it.
        /// </summary>
        private List<TeamItem> values;
        public int TYPE_TEAM_BADGE = 1;
        public int TYPE_NORMAL = 2;
        private readonly IOnStartDragListener _mDragStartListener;
        /// <summary>
        /// Keeps the int default 0, which stays distinct from TYPE_TEAM_BADGE (1) and TYPE_NORMAL
        /// (2).
        /// </summary>
        public int TYPE_HEADER;
        /// <summary>
        /// Inclusive range of positions that rows may be dragged into. The start index is also
        /// where player numbering begins.
        /// </summary>
        public int DRAG_START_INDEX;
        public int DRAG_END_INDEX;

        internal class ManageTeamItemViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_index, tv_item_value;
            public ImageView iv_edit_icon, iv_move_icon, iv_delete_icon;
            public ToggleButton tb_toggle_btn;

            public ManageTeamItemViewHolder(View itemView) : base(itemView)
            {
                tv_index = itemView.FindViewById<TextView>(Resource.Id.txt_num);
                tv_item_value = itemView.FindViewById<TextView>(Resource.Id.tv_item_value);
                iv_edit_icon = itemView.FindViewById<ImageView>(Resource.Id.whichisEditEnabled);
                tb_toggle_btn = itemView.FindViewById<ToggleButton>(Resource.Id.btn_compose_email);
                iv_move_icon = itemView.FindViewById<ImageView>(Resource.Id.btn_move_icon);
                iv_delete_icon = itemView.FindViewById<ImageView>(Resource.Id.iv_del);
            }
        }

        internal class ManageTeamItemTeamBadgeViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_team_badge_head;
            public ImageView iv_team_badge_preview, iv_team_badge;
            public ToggleButton tb_team_badge;

            public ManageTeamItemTeamBadgeViewHolder(View itemView) : base(itemView)
            {
                tv_team_badge_head = itemView.FindViewById<TextView>(Resource.Id.txthomestate);
                iv_team_badge_preview = itemView.FindViewById<ImageView>(Resource.Id.Petrol);
                iv_team_badge = itemView.FindViewById<ImageView>(Resource.Id.whichisADDTeamBadge);
                tb_team_badge = itemView.FindViewById<ToggleButton>(Resource.Id.btn_compose);
            }
        }

        internal class ManageTeamItemHeaderViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_header_title;
            public Button btn_plus;

            public ManageTeamItemHeaderViewHolder(View itemView) : base(itemView)
            {
                tv_header_title = itemView.FindViewById<TextView>(Resource.Id.txtID);
                btn_plus = itemView.FindViewById<Button>(Resource.Id.whichisButton);
            }
        }

        public clsManageTeamSheetAdapter(Fragment mContext, List<TeamItem> mValues, IOnStartDragListener mDragStartListener)
        {
            context = mContext;
            values = mValues;
            _mDragStartListener = mDragStartListener;
        }

        /// <summary>
        /// Swaps in the new list, asks for every row to be rebound, and stores the new drag range.
        /// </summary>
        public void updateValue(List<TeamItem> mValues, int startIndex, int endIndex)
        {
            values = mValues;
            NotifyDataSetChanged();

            DRAG_START_INDEX = startIndex;
            DRAG_END_INDEX = endIndex;
        }

        /// <summary>
        /// Points at whichever normal row was bound most recently. Each bind of a normal row
        /// overwrites it.
        /// </summary>
        ManageTeamItemViewHolder _reOrderViewHolder;
        public override int ItemCount
        {
            get
            {
                return values.Count;
            }
        }
        /// <summary>
        /// Fills a row according to its view type. Holders are recycled and bound many times, so
        /// each click handler is attached only when the view has none yet. The handlers read
        /// holder.AdapterPosition when the click happens, so they act on the row's current position
        /// even after drags.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder.ItemViewType == TYPE_HEADER)
            {
                ManageTeamItemHeaderViewHolder headerViewHolder = holder as ManageTeamItemHeaderViewHolder;
                headerViewHolder.tv_header_title.Text = values[position].FieldValue;

                // Only the header whose FieldValue is exactly "Players" shows the add button.
                // Other headers make it Invisible, which keeps its space in the layout.
                if (values[position].FieldValue == "Players")
                {
                    headerViewHolder.btn_plus.Visibility = ViewStates.Visible;

                    if (!headerViewHolder.btn_plus.HasOnClickListeners)
                    {
                        headerViewHolder.btn_plus.Click += delegate
                        {
                            (context as ManageTeamFragment).AddPlayerBtnClick();
                        };
                    }
                }
                else
                {
                    headerViewHolder.btn_plus.Visibility = ViewStates.Invisible;
                }
                
            }
            else if (holder.ItemViewType == TYPE_TEAM_BADGE)
            {
                ManageTeamItemTeamBadgeViewHolder teamBadgeViewHolder = holder as ManageTeamItemTeamBadgeViewHolder;

                teamBadgeViewHolder.tv_team_badge_head.Hint = values[position].FieldName;

                teamBadgeViewHolder.tb_team_badge.Checked = values[position].IsChecked;

                // The preview is shown only when the fragment holds a captured image. Otherwise
                // its visibility is left as it was.
                if ((context as ManageTeamFragment).CaptureImage != null)
                {
                    teamBadgeViewHolder.iv_team_badge_preview.Visibility = ViewStates.Visible;
                    teamBadgeViewHolder.iv_team_badge_preview.SetImageBitmap((context as ManageTeamFragment).CaptureImage);
                }

                if (!teamBadgeViewHolder.iv_team_badge.HasOnClickListeners)
                {
                    teamBadgeViewHolder.iv_team_badge.Click += delegate {
                        (context as ManageTeamFragment).TeamBadgeEditBtnClick();
                    };
                }

            }
            else
            {
                _reOrderViewHolder = (holder as ManageTeamItemViewHolder);

                if (values[position].IsPlayer || values[position].IsSub)
                {
                    _reOrderViewHolder.iv_move_icon.Visibility = ViewStates.Visible;

                    // Players are numbered from the start of the drag range. For example, with
                    // DRAG_START_INDEX 5, position 5 shows "1" and position 7 shows "3". Subs get
                    // no number.
                    if (values[position].IsPlayer)
                        _reOrderViewHolder.tv_index.Text = (position - DRAG_START_INDEX + 1).ToString();
                    else
                        _reOrderViewHolder.tv_index.Text = "";

                    // The delete icon appears only for player or sub rows that already hold a
                    // value.
                    if((values[holder.AdapterPosition].IsPlayer || values[holder.AdapterPosition].IsSub) && !string.IsNullOrEmpty(values[holder.AdapterPosition].FieldValue))
                    {
                        _reOrderViewHolder.iv_delete_icon.Visibility = ViewStates.Visible;

                        if (!_reOrderViewHolder.iv_delete_icon.HasOnClickListeners)
                        {
                            _reOrderViewHolder.iv_delete_icon.Click += delegate {

                                // Whether the row is a player or a sub is decided at click time
                                // from the row's current position, so the matching delete call is
                                // made even after the row has moved.
                                if(values[holder.AdapterPosition].IsPlayer)
                                    (context as ManageTeamFragment).DeletePlayerBtnClick(holder.AdapterPosition);
                                else
                                    (context as ManageTeamFragment).DeleteSubBtnClick(holder.AdapterPosition);

                            };
                        }
                    }else
                    {
                        // Gone hides the icon and removes its space from the layout.
                        _reOrderViewHolder.iv_delete_icon.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _reOrderViewHolder.iv_delete_icon.Visibility = ViewStates.Gone;
                    _reOrderViewHolder.iv_move_icon.Visibility = ViewStates.Gone;

                    _reOrderViewHolder.tv_index.Text = "";
                }

                _reOrderViewHolder.tv_item_value.Hint = values[position].FieldName;
                _reOrderViewHolder.tv_item_value.Text = values[position].FieldValue;

                _reOrderViewHolder.tb_toggle_btn.Checked = values[position].IsChecked;

                if (!_reOrderViewHolder.tb_toggle_btn.HasOnClickListeners)
                {
                    // Writes the new checked state into the list before telling the fragment. The
                    // state is read from the holder's toggle button at the moment of the click.
                    _reOrderViewHolder.tb_toggle_btn.Click += (o, e) =>
                    {
                        if ((holder as ManageTeamItemViewHolder).tb_toggle_btn.Checked)
                        {
                            values[holder.AdapterPosition].IsChecked = true;
                            (context as ManageTeamFragment).ToggleOnOff(holder.AdapterPosition, true);
                        }
                        else
                        {
                            values[holder.AdapterPosition].IsChecked = false;
                            (context as ManageTeamFragment).ToggleOnOff(holder.AdapterPosition, false);
                        }
                    };
                }

                if (!_reOrderViewHolder.iv_edit_icon.HasOnClickListeners)
                {
                    _reOrderViewHolder.iv_edit_icon.Click += delegate {
                        (context as ManageTeamFragment).EditBtnClick(holder.AdapterPosition);
                    };
                }
            }
        }

        /// <summary>
        /// IsHeader is checked first, so an item flagged as both a header and a team badge is shown
        /// as a header.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (values[position].IsHeader)
            {
                return TYPE_HEADER;
            }
            else if (values[position].IsTeamBadge)
            {
                return TYPE_TEAM_BADGE;
            }
            else
            {
                return TYPE_NORMAL;
            }
        }
        /// <summary>
        /// TYPE_NORMAL and TYPE_TEAM_BADGE get their own layouts. Any other view type, including
        /// TYPE_HEADER, gets the header layout.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.From(parent.Context);

            if (viewType == TYPE_NORMAL)
            {
                ViewGroup itemView = (ViewGroup)inflater.Inflate(Resource.Layout.item_manageteamsheet, parent, false);

                RecyclerView.ViewHolder viewHolder = new ManageTeamItemViewHolder(itemView);

                return viewHolder;

            }
            else if(viewType == TYPE_TEAM_BADGE)
            {
                ViewGroup itemView = (ViewGroup)inflater.Inflate(Resource.Layout.item_manageteamsheet_teambadge, parent, false);

                ManageTeamItemTeamBadgeViewHolder viewHolder = new ManageTeamItemTeamBadgeViewHolder(itemView);

                return viewHolder;

            }else
            {
                ViewGroup itemView = (ViewGroup)inflater.Inflate(Resource.Layout.item_manageteamsheet_header, parent, false);

                ManageTeamItemHeaderViewHolder viewHolder = new ManageTeamItemHeaderViewHolder(itemView);

                return viewHolder;
            }

        }
        /// <summary>
        /// Exchanges the two entries, which for neighbouring positions is the same as a move. For
        /// example, moving 6 to 7 swaps those two rows. The list is then handed to the fragment's
        /// lstTeamItem so the fragment sees the new order.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            var player = values[fromPosition];
            values[fromPosition] = values[toPosition];
            values[toPosition] = player;

            (context as ManageTeamFragment).lstTeamItem = values;

            NotifyItemMoved(fromPosition, toPosition);
            return true;
        }

        /// <summary>
        /// Removes the entry and animates the removal. Swipes are disabled in GetMovementFlags, so
        /// the callback below never triggers this.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            var player = values[position];
            values.Remove(player);
            NotifyItemRemoved(position);
        }

        /// <summary>
        /// Passes the drag start on to the listener given to the constructor.
        /// </summary>
        public void OnStartDrag(RecyclerView.ViewHolder viewHolder)
        {
            _mDragStartListener.OnStartDrag(viewHolder);
        }

    }

    /// <summary>
    /// Receives the adapter twice: through the interface, for moves and dismissals, and as the
    /// concrete type, to read its drag range.
    /// </summary>
    public class SimpleItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        private readonly ITemTouchHelperAdapter _mAdapter;
        private clsManageTeamSheetAdapter objAdapter;

        public SimpleItemTouchHelperCallback(ITemTouchHelperAdapter adapter, clsManageTeamSheetAdapter teamSheetAdapter)
        {
            _mAdapter = adapter;
            objAdapter = teamSheetAdapter;
        }
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // Allows dragging up and down only. The swipe flags are 0, so rows cannot be swiped
            // away.
            return MakeMovementFlags(ItemTouchHelper.Up | ItemTouchHelper.Down, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Refuses targets outside the inclusive range. For example, with a range of 5..9,
            // targets 4 and 10 are rejected, so a row cannot be dragged past the range's ends.
            if (target.LayoutPosition < objAdapter.DRAG_START_INDEX || target.LayoutPosition > objAdapter.DRAG_END_INDEX)
                return false;

            // Rows can only trade places with rows of the same view type.
            if (viewHolder.ItemViewType != target.ItemViewType)
            {
                return false;
            }

            // The range check uses LayoutPosition, but the swap uses AdapterPosition.
            _mAdapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);

            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            _mAdapter.OnItemDismiss(viewHolder.AdapterPosition);
        }
    }

}
