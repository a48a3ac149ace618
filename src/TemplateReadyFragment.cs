using System.Linq;
using System.Net;
using Android.Graphics;
using Android.OS;
using Android.Views;
using CALDAVIO.Fragments;

namespace CALDAVIO
{
    /// <summary>
    /// The template made from the fixture chosen in the catalogue (sport, country, league, teams):
    /// the create screen filled from the clsCommon selections, with the chosen league's image in the
    /// league slot and the admin advert banner. Back first closes an open preview.
    /// </summary>
    public class TemplateReadyFragment : CreateTemplateFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            new clsAdvBanner(this).callAdvBanner();
            if (!string.IsNullOrEmpty(clsCommon.SelectedLeagueBackground))
                ShowLeagueImage(clsCommon.SelectedLeagueBackground);
            return view;
        }

        async void ShowLeagueImage(string url)
        {
            try
            {
                byte[] bytes = await new WebClient().DownloadDataTaskAsync(new System.Uri(url));
                clsCommon.CurrentImageCaptureFor = clsCommon.ImageCaptureFor.League;
                UpdateUI(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
            }
            catch
            {
            }
        }

        public bool IsPreviewOpen()
        {
            return FragmentManager.Fragments.Any(f => f is PreviewFragment);
        }

        public void HidePreview()
        {
            FragmentManager.PopBackStack();
        }
    }
}
