/*
 * LinearLayout that measures square: the width spec is passed for both dimensions, so height
 * follows width.
 */
using Android.Content;
using Android.Widget;


namespace CALDAVIO.Helper {
	public class SquareLayout : LinearLayout
	{
		public SquareLayout(Context context) : base(context)   {
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Set a square layout.
			base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
		}
	}
}
