/*
 * Backs a RecyclerView of editable name rows whose heights share a given total height, with a
 * modal text dialog for editing. The adapter holds the caller's list by reference. setValues swaps
 * in a list and the height to share; until it runs, rvHeight is zero and rows get zero height.
 * Tapping a row's text opens ShowInputBoxAlert through ItemClickedListener, and isShowing keeps a
 * second dialog from opening. Accepting text writes it into the row's model, accepting empty text
 * removes the row, and a row's add button appends blank models until maxLimit is reached.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Renderscripts;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper
{
    public class clsNameListAdapter : RecyclerView.Adapter
    {

        Fragment mContext;
        List<NameListModel> mListValues;
        /// <summary>
        /// Row count at which the add button stops appending and shows an alert instead.
        /// </summary>
        int maxLimit;
        /// <summary>
        /// True while an input dialog is open; the close button, acceptance and cancelling set it
        /// back to false.
        /// </summary>
        bool isShowing;
        string hint;
        /// <summary>
        /// Total height divided among the rows in OnBindViewHolder; zero until setValues runs.
        /// </summary>
        int rvHeight;

        public clsNameListAdapter(Fragment context, List<NameListModel> values, string hint, int maxLimit)
        {
            this.maxLimit = maxLimit;
            this.hint = hint;
            // mListValues is still null at this point, so values is always stored, as the same
            // list object the caller holds.
            if (mListValues == null)
            {
                mListValues = values;
            }
            mContext = context;
        }

        /// <summary>
        /// Returns the live list; after a row is removed the adapter holds a new list, so a list
        /// fetched earlier no longer matches it.
        /// </summary>
        public List<NameListModel> getValues()
        {
            return mListValues;
        }
        public void setValues(List<NameListModel> nameLists, int rvHeight)
        {
            mListValues = nameLists;
            this.rvHeight = rvHeight;
        }

        public override int ItemCount
        {
            // Reads Count directly, so a list must be set before RecyclerView queries the adapter.
            get { return mListValues.Count; }
        }
        public override long GetItemId(int position)
        {
            // Ids are positions, so an item's id changes when rows before it are added or removed.
            return position;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var view = holder as viewHolder;
            if (view != null)
            {
                // The font is loaded from the app assets on each bind and applied to both text
                // views.
                Typeface tf = Typeface.CreateFromAsset(mContext.Activity.Assets, "BPreplayBold.otf");
                view.tv_namelist_text.Typeface = tf;
                view.tv_nameList_number.Typeface = tf;
                if (mListValues.Count > 10 && clsCommon.GetString(clsCommon.SQUAD_ON_KEY) != "true")
                {
                    // Heights use integer division. With rvHeight 1000, 12 rows and squad mode
                    // off, each row gets (1000 - 10) / 12 = 82. With 8 rows, each row gets 1000 /
                    // 8 = 125.
                    view.ll_player_container.LayoutParameters.Height = (rvHeight - 10) / mListValues.Count;
                } else
                {
                    view.ll_player_container.LayoutParameters.Height = rvHeight / mListValues.Count;
                }
                if (mListValues[position] != null)
                {
                    
                    // A null value becomes empty text, so the hint set below shows through.
                    view.tv_namelist_text.Text = (mListValues[position].value ?? "").ToUpper();
                    // The add button is hidden on final rows and shown again on the others, as
                    // views are recycled.
                    if (mListValues[position].isFinal == 1)
                    {
                        view.iv_namelist_btn.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        view.iv_namelist_btn.Visibility = ViewStates.Visible;
                    }
                    // When clsCommon.GetString(SQUAD_ON_KEY) is "true", row numbers are hidden;
                    // otherwise position 0 shows "1", position 1 shows "2", and so on.
                    if (clsCommon.GetString(clsCommon.SQUAD_ON_KEY) == "true")
                    {
                        view.tv_nameList_number.Visibility = ViewStates.Gone;
                    } else
                    {
                        view.tv_nameList_number.Visibility = ViewStates.Visible;
                        view.tv_nameList_number.Text = (position + 1).ToString();
                    }
                }
                view.tv_namelist_text.Hint = hint;
                // A view gets its Click handlers on its first bind only; a recycled row reads its
                // position when tapped.
                if (!view.tv_namelist_text.HasOnClickListeners)
                {
                    view.tv_namelist_text.Click += delegate
                    {
                        ItemClickedListener(view.tv_namelist_text, view.AdapterPosition, view.iv_namelist_btn);
                    };
                }

                if (!view.iv_namelist_btn.HasOnClickListeners)
                {
                    view.iv_namelist_btn.Click += delegate
                    {
                        // With maxLimit 5 and 3 rows, a blank model goes in at index 3 and the
                        // count becomes 4; at 5 rows the alert is shown and nothing is added.
                        if (mListValues.Count < maxLimit)
                        {
                            var index = mListValues.Count;
                            mListValues.Add(new NameListModel());
                            NotifyItemInserted(index);
                        }
                        else
                        {
                            clsCommon.ShowAlert(mContext.Activity, "Maximum number of items reached.", "CALDAVIO");
                        }

                    };
                }


            }
        }

        /// <summary>
        /// isShowing is set after ShowInputBoxAlert returns; while it is true, further taps on any
        /// row do nothing.
        /// </summary>
        void ItemClickedListener(TextView view ,int position,ImageView btn)
        {
            if (!isShowing)
            {
                this.ShowInputBoxAlert(hint, view , position,btn,true);
                isShowing = true;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
        {
            // attachToRoot is false because RecyclerView adds the row view to the list itself.
            var itemView = LayoutInflater.From(viewGroup.Context).Inflate(Resource.Layout.nameList_row, viewGroup, false);
            viewHolder vh = new viewHolder(itemView);
            return vh;
        }
        /// <summary>
        /// Holds a row's views, looked up once per inflated row so binds do not search the layout
        /// again.
        /// </summary>
        internal class viewHolder : RecyclerView.ViewHolder
        {

            public LinearLayout ll_player_container;
            public ImageView iv_namelist_btn;
            public TextView tv_namelist_text;
            public TextView tv_nameList_number;
            public viewHolder(View itemView) : base(itemView)
            {

                this.iv_namelist_btn = ((ImageView)itemView.FindViewById(Resource.Id.ivBtn));
                this.tv_namelist_text = ((TextView)itemView.FindViewById(Resource.Id.tvName));
                this.tv_nameList_number = ((TextView)itemView.FindViewById(Resource.Id.ivNumber));
                this.ll_player_container = itemView.FindViewById<LinearLayout>(Resource.Id.playerContainer);
            }
        }

       
       /// <summary>
       /// Edits one row. Accepting non-empty text copies it to the row's TextView and model.
       /// Accepting empty text removes row pos when isBlank is true, or shows an alert and keeps
       /// the dialog open when it is false. The only caller here passes true.
       /// </summary>
       private void ShowInputBoxAlert(string hintText, TextView text, int pos, ImageView img, bool isBlank)
        {
            
            try
            {
                View alertLayout = mContext.Activity.LayoutInflater.Inflate(Resource.Layout.input_box_layout, null);
                AlertDialog builder = new AlertDialog.Builder(mContext.Activity)
                               .Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Color.Red);
                builder.SetView(alertLayout);
                // Outside taps do not close the dialog; it closes through the close button, the
                // accept button or a cancel such as the back key.
                builder.SetCanceledOnTouchOutside(false);
                // Dismiss does not raise CancelEvent, so the buttons below clear isShowing
                // themselves.
                builder.CancelEvent += delegate { isShowing = false; };


                var editText = alertLayout.FindViewById<EditText>(Resource.Id.alertInputText);
                editText.Hint = hintText;

                TextView head = alertLayout.FindViewById<TextView>(Resource.Id.dialogTitle);
                head.Text = clsMessage.CALDAVIO_head_popup;
                ImageButton closeBtn = alertLayout.FindViewById<ImageButton>(Resource.Id.clsBtn);
                // Non-empty row text is copied in so the edit starts from the current value.
                if (!text.Text.Equals(""))
                {
                    editText.Text = text.Text;
                }
                closeBtn.Click += delegate
                {
                    clsCommon.HideKeyboard(editText, mContext.Activity);

                    this.isShowing = false;
                    builder.Dismiss();
                };

                Button acceptBtn = alertLayout.FindViewById<Button>(Resource.Id.alertInputOk);
                acceptBtn.Click += delegate
                {
                    if (!string.IsNullOrEmpty(editText.Text))
                    {
                        clsCommon.HideKeyboard(editText, mContext.Activity);

                        builder.Dismiss();
                        text.Text = editText.Text;
                        // pos is the row's position when it was tapped.
                        mListValues[pos].value = editText.Text;
                        isShowing = false;
                        
                    }
                    else
                    {
                        if (isBlank)
                        {
                            clsCommon.HideKeyboard(editText, mContext.Activity);

                            builder.Dismiss();
                            isShowing = false;
                            try
                            {
                                // Removal copies every other row into a new list: with 4 rows and
                                // pos 1, rows 0, 2 and 3 remain, and the whole list is rebound.
                                List<NameListModel> tempList = new List<NameListModel>();
                                for (int i = 0; i < mListValues.Count; i++)
                                {
                                    if (i != pos)
                                    {
                                        tempList.Add(mListValues[i]);
                                    }

                                }
                                mListValues = tempList;
                                NotifyDataSetChanged();
                            } catch
                            {
                                // If building the new list fails, mListValues keeps its old list
                                // and is still rebound.
                                NotifyDataSetChanged();
                            }
                        }
                        else
                        {
                            clsCommon.ShowAlert(mContext.Activity, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                };
                // The keyboard is requested for the edit box before the dialog is shown.
                clsCommon.ShowKeyboard(editText, mContext.Activity);

                builder.Show();

            }
            catch (Exception ex)
            {

            }
        }
    }

    public class NameListModel
    {
        /// <summary>
        /// Row text; null is shown as empty.
        /// </summary>
        public string value;
        /// <summary>
        /// A value of 1 hides the add button on that row; any other value shows it.
        /// </summary>
        public int isFinal;
       
    }
}
