using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace CALDAVIO
{
    public class clsScheduleDetailsBackgroundAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;

        public clsScheduleDetailsBackgroundAdapter(Fragment context, List<FlyerBackground> values)
        {
        }

        public override int ItemCount => 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return null;
        }
    }
}
