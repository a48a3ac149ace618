/*
 * Produces a blurred, slightly smaller copy of a bitmap. The image is scaled to 90% in each
 * dimension without filtering and copied into an output bitmap. It is then run through
 * RenderScript's intrinsic blur at radius 3, and the blurred pixels are copied back into that
 * output, which is returned.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Renderscripts;

namespace CALDAVIO.Helper {
    public class BlurBuilder
    {
        private const float BITMAP_SCALE = 0.9f;
        private const float BLUR_RADIUS = 3f;

        public static Bitmap blur(Context context, Bitmap image)
        {
            // Sizes round to the nearest pixel, so a 1000×801 image becomes 900 wide and
            // Math.Round(720.9) = 721 high.
            int width = (int)Math.Round(image.Width * BITMAP_SCALE);
            int height = (int)Math.Round(image.Height * BITMAP_SCALE);

            Bitmap inputBitmap = Bitmap.CreateScaledBitmap(image, width, height, false);
            Bitmap outputBitmap = Bitmap.CreateBitmap(inputBitmap);

            RenderScript rs = Android.Renderscripts.RenderScript.Create(context);
            ScriptIntrinsicBlur theIntrinsic = Android.Renderscripts.ScriptIntrinsicBlur.Create(rs, Android.Renderscripts.Element.U8_4(rs));
            Allocation tmpIn = Android.Renderscripts.Allocation.CreateFromBitmap(rs, inputBitmap);
            Allocation tmpOut = Android.Renderscripts.Allocation.CreateFromBitmap(rs, outputBitmap);
            theIntrinsic.SetRadius(BLUR_RADIUS);
            theIntrinsic.SetInput(tmpIn);
            theIntrinsic.ForEach(tmpOut);
            tmpOut.CopyTo(outputBitmap);

            return outputBitmap;
        }


    }
}
