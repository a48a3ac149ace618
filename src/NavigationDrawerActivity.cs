/*
 * Hosts the app's main screen: a drawer layout whose left list swaps fragments in one frame, plus
 * header buttons for home, favourites and the menu, and a footer that logs in or out. The drawer
 * menu is built in four variants (premier, paid, signed-in free, signed-out) from stored strings
 * read through clsCommon. Item clicks re-read the same values to map a position to a fragment, so
 * each adapter's item order and the matching switch table must agree. Static state in clsCommon
 * ties this activity to its fragments: back presses and image results are routed to
 * clsCommon.CurrentActiveFragment by searching for a class name. Images returned from other
 * activities are decoded here and passed to that fragment's UpdateUI. The billing methods connect,
 * buy or query, and disconnect, and report each outcome with an alert.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Firebase.Messaging;
using Plugin.InAppBilling;
using CALDAVIO.Fragments;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace CALDAVIO
{
    /// <summary>
    /// Portrait only. Because Orientation and KeyboardHidden are listed in ConfigurationChanges,
    /// those changes do not recreate the activity, so the fields and handlers set in OnCreate
    /// survive them. StateHidden keeps the soft keyboard closed when the screen opens.
    /// </summary>
    [Activity(Label = "CALDAVIO", MainLauncher = false, Icon = "@drawable/icon", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.StateHidden)]
    public class NavigationDrawerActivity : AppCompatActivity

    {
     
        DrawerLayout drawerLayout;
        ListView left_drawer;
        /// <summary>
        /// Drawer list adapter. It is replaced by a fresh instance whenever the menu button is
        /// tapped or RefreshMenuNames runs, so it reflects the stored paid, premier and user id
        /// values at that moment.
        /// </summary>
        clsMenuAdapter objclsMenuAdapter;
        RelativeLayout rl_footer;
        ImageView iv_setting, iv_HomeLogo, iv_menu, iv_cross;
        TextView tv_mainmenu_title, tv_logout;
        /// <summary>
        /// Facebook callback manager created in OnCreate. OnActivityResult forwards every result to
        /// it, so it must exist before any activity started from here returns.
        /// </summary>
        public Xamarin.Facebook.ICallbackManager callbackmanager;
        /// <summary>
        /// Default shared preferences of the application; confirming logout clears the whole file.
        /// </summary>
        ISharedPreferences prefs;
        /// <summary>
        /// Finds the views, picks the first fragment, builds the drawer menu for the user's tier
        /// and attaches every click handler. The handlers read stored values when they are clicked,
        /// not when they are attached.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            SetContentView(Resource.Layout.navigation_drawer);
            rl_footer = FindViewById<RelativeLayout>(Resource.Id.footer_RL);
            left_drawer = FindViewById<ListView>(Resource.Id.left_drawer);
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            iv_HomeLogo = FindViewById<ImageView>(Resource.Id.HomeLogo_IV);
            iv_setting = FindViewById<ImageView>(Resource.Id.Setting_IV);
            iv_menu = FindViewById<ImageView>(Resource.Id.Menu_IV);
            iv_cross = FindViewById<ImageView>(Resource.Id.Cross_IV);
            tv_mainmenu_title = FindViewById<TextView>(Resource.Id.tv_mainmenu_title);
            tv_logout = FindViewById<TextView>(Resource.Id.tv_logout);
            callbackmanager = Xamarin.Facebook.CallbackManagerFactory.Create();
            // Null unless the launching intent carries a "source" extra.
            string source = Intent.GetStringExtra("source");

            // When the static flag is false, it is set to true before opening the profile screen.
            // This redirect therefore happens once, until other code resets the flag.
            if (!clsCommon.IsPurchesedFailed)
            {
                clsCommon.IsPurchesedFailed = true;
                showFragment(new ManageProfileFragment(), "ManageProfileFragment", true);
            }
            else
            {
                // A launch carrying a "source" extra opens the notifications screen; any other
                // launch opens home.
                if (source == null)
                {
                    showFragment(new HomeFragment(), "HomeFragment", true);
                }
                else
                {
                    showFragment(new PushNotificationFragment(), "PushNotificationFragment", true);
                }
            }
   
            // CreateFromAsset needs this font file in the app's assets. The typeface is applied
            // only to the drawer title.
            Android.Graphics.Typeface customTypeface = Android.Graphics.Typeface.CreateFromAsset(Assets, "BPreplayBold.otf");
            tv_mainmenu_title.Typeface = customTypeface;

            iv_cross.Click += delegate(object sender, EventArgs e) {
                drawerLayout.CloseDrawer(GravityCompat.Start);

            };

			// Tier selection, repeated in the menu button handler and RefreshMenuNames. isPaid and
			// isPremier both "true" gives the premier menu, and isPaid alone gives the paid menu.
			// A non-empty stored user id gives the free menu; anything else gives the signed-out
			// menu. Flags are compared as exact, case-sensitive text.
			if (clsCommon.GetString("isPaid").Equals("true"))
			{
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    objclsMenuAdapter = new clsMenuAdapter(this, "paid", "premier");

                }
                else
                {
                    objclsMenuAdapter = new clsMenuAdapter(this, "paid");
                }
			}
			else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
			{
				objclsMenuAdapter = new clsMenuAdapter(this, "free");
			}
			else
			{
				objclsMenuAdapter = new clsMenuAdapter(this);
			}
			// The footer label is chosen once here from the stored email and is not refreshed when
			// the drawer reopens.
			if (clsCommon.GetString(clsCommon.UserEmailString) == null || clsCommon.GetString(clsCommon.UserEmailString) == "")
			{
                tv_logout.Text = "LOG IN / SIGN UP";
			}
			else
			{
				tv_logout.Text = "LOGOUT";
			}
			left_drawer.Adapter = objclsMenuAdapter;
			// Positions are mapped per tier at click time and must match the item order
			// clsMenuAdapter produces for that tier. The premier menu has nine rows, with the
			// profile at 0. The other three have ten rows, with UpdateFinalFragment at 0 and every
			// later item shifted by one. For example, settings is position 2 for premier but 3
			// otherwise.
			left_drawer.ItemClick += delegate (object sender1, AdapterView.ItemClickEventArgs e1)
			{
				// The drawer is closed before navigating so the new fragment is not hidden behind
				// it.
				drawerLayout.CloseDrawer(GravityCompat.Start);
				if (clsCommon.GetString("isPaid").Equals("true"))
				{
                    if (clsCommon.GetString("isPremier").Equals("true"))
                    {
                        switch (e1.Position)
                        {
                            case 0: 
                                showFragment(new ManageProfileFragment(), "ManageProfileFragment", true);
                                break;
                            case 1:
                                showFragment(new ManageTeamFragment(), "ManageTeamFragment", true);
                                break;
                            case 2:
                                showFragment(new SettingsFragment(), "SettingsFragment", true);
                                break;
                            case 3:
                                showFragment(new PushNotificationFragment(), "PushNotificationFragment", true);
                                break;
                            case 4:
                                showFragment(new ContactUsFragment(), "ContactUsFragment", true);
                                break;
                            case 5:
                                showFragment(new TermsFragment(), "TermsFragment", true);
                                break;
                            case 6:
                                showFragment(new PrivacyPolicyFragment(), "PrivacyPolicyFragment", true);
                                break;
                            case 7:
                                clsCommon.AskForRating(this);
                                break;
                            case 8:
                                showFragment(new LiveChatFragment(), "LiveChatFragment", true);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Paid but not premier: ten rows, with UpdateFinalFragment first and the
                        // rest one position later than in the premier table.
                        switch (e1.Position)
                        {
                            case 0:
                                showFragment(new UpdateFinalFragment(), "UpdateFinalFragment", true);
                                break;
                            case 1:
                                showFragment(new ManageProfileFragment(), "ManageProfileFragment", true);
                                break;
                            case 2:
                                showFragment(new ManageTeamFragment(), "ManageTeamFragment", true);
                                break;
                            case 3:
                                showFragment(new SettingsFragment(), "SettingsFragment", true);
                                break;
                            case 4:
                                showFragment(new PushNotificationFragment(), "PushNotificationFragment", true);
                                break;
                            case 5:
                                showFragment(new ContactUsFragment(), "ContactUsFragment", true);
                                break;
                            case 6:
                                showFragment(new TermsFragment(), "TermsFragment", true);
                                break;
                            case 7:
                                showFragment(new PrivacyPolicyFragment(), "PrivacyPolicyFragment", true);
                                break;
                            case 8:
                                clsCommon.AskForRating(this);
                                break;
                            case 9:
                                showFragment(new LiveChatFragment(), "LiveChatFragment", true);
                                break;
                            default:
                                break;
                        }
                    }
				}
				else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
				{
					// Signed-in free users get the same ten-row mapping as paid non-premier users.
					switch (e1.Position)
					{
						case 0:
						showFragment(new UpdateFinalFragment(), "UpdateFinalFragment", true);
						break;
						case 1:
						showFragment(new ManageProfileFragment(), "ManageProfileFragment", true);
						break;
						case 2:
						showFragment(new ManageTeamFragment(), "ManageTeamFragment", true);
						break;
						case 3:
						showFragment(new SettingsFragment(), "SettingsFragment", true);
						break;
						case 4:
						showFragment(new PushNotificationFragment(), "PushNotificationFragment", true);
						break;
						case 5:
						showFragment(new ContactUsFragment(), "ContactUsFragment", true);
						break;
						case 6:
						showFragment(new TermsFragment(), "TermsFragment", true);
						break;
						case 7:
						showFragment(new PrivacyPolicyFragment(), "PrivacyPolicyFragment", true);
						break;
						case 8:
						clsCommon.AskForRating(this);
						break;
                        case 9:
							showFragment(new LiveChatFragment(), "LiveChatFragment", true);
							break;
                        default:
						break;
					}
				}
				else
				{
					// Signed-out menu: identical to the free mapping except row 4.
					switch (e1.Position)
					{
						case 0:
						showFragment(new UpdateFinalFragment(), "UpdateFinalFragment", true);
						break;
						case 1:
						showFragment(new ManageProfileFragment(), "ManageProfileFragment", true);
						break;
						case 2:
						showFragment(new ManageTeamFragment(), "ManageTeamFragment", true);
						break;
						case 3:
						showFragment(new SettingsFragment(), "SettingsFragment", true);
						break;
						case 4:
						// Row 4 shows a login prompt for signed-out users instead of opening
						// notifications.
						clsCommon.ShowAlertLogin(this, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
						break;
						case 5:
						showFragment(new ContactUsFragment(), "ContactUsFragment", true);
						break;
						case 6:
						showFragment(new TermsFragment(), "TermsFragment", true);
						break;
						case 7:
						showFragment(new PrivacyPolicyFragment(), "PrivacyPolicyFragment", true);
						break;
						case 8:
						clsCommon.AskForRating(this);
						break;
						case 9:
                            showFragment(new LiveChatFragment(), "LiveChatFragment", true);
							break;
                        default:
						break;
					}
				}
			};

			// The footer acts as log in or log out, depending on whether an email is stored at
			// click time.
			rl_footer.Click += delegate (object sender, EventArgs e)
			{
				drawerLayout.CloseDrawer(GravityCompat.Start);

				// No email stored: identity values are reset to empty and the tier flags to
				// "false", then the landing screen opens. Finishing this activity means back does
				// not return here.
				if (clsCommon.GetString(clsCommon.UserEmailString) == null || clsCommon.GetString(clsCommon.UserEmailString) == "")
				{
					clsCommon.SaveString(clsCommon.UserIDString, "");
					clsCommon.SaveString(clsCommon.UserEmailString, "");
					clsCommon.SaveString(clsCommon.UserNameString, "");
					clsCommon.SaveString("isPaid", "false");
                    clsCommon.SaveString("isPremier", "false");
					clsCommon.SaveString("DontShowAnyMoreForUpgrade", "false");
                    this.StartActivity(typeof(LandingActivity));
                    this.Finish();
				}
				else
				{
					// Signed in: a custom confirmation dialog without a title is shown. Touches
					// outside it do not dismiss it, so only its two buttons close it.
					View dialogView = LayoutInflater.Inflate(Resource.Layout.RefreshAlert, null);
					Android.App.AlertDialog alertDialog = new Android.App.AlertDialog.Builder(this).Create();
					alertDialog.Window.RequestFeature(WindowFeatures.NoTitle);
					alertDialog.SetView(dialogView);
					alertDialog.SetCanceledOnTouchOutside(false);
					TextView headerText = dialogView.FindViewById<TextView>(Resource.Id.tv_header);
					TextView dialogText = dialogView.FindViewById<TextView>(Resource.Id.tv_message);
					headerText.Text = "Confirmation";
					dialogText.Text = clsMessage.Logout_Confirmation;
					Button btnCancel = dialogView.FindViewById<Button>(Resource.Id.btnCancel);
					// Cancel only closes the dialog; nothing stored changes.
					btnCancel.Click += delegate
					{
						alertDialog.Dismiss();
					};
					Button btnRefresh = dialogView.FindViewById<Button>(Resource.Id.btnRefresh);
					// Confirm removes the identity, tier and Twitter values and resets both tweet
					// tokens to "0". It then clears the session, wipes the default preferences and
					// returns to the landing screen.
					btnRefresh.Click += delegate
					{
						alertDialog.Dismiss();

						clsCommon.RemoveData(clsCommon.UserIDString);
						clsCommon.RemoveData(clsCommon.UserEmailString);
						clsCommon.RemoveData(clsCommon.UserNameString);
						clsCommon.RemoveData("isPaid");
                        clsCommon.RemoveData("isPremier");
						clsCommon.RemoveData(clsCommon.TwitterString);
						clsCommon.RemoveData(clsCommon.TwitterSettingsString);
						clsCommon.SetTweetAccessToken("0");
						clsCommon.SetTweetAccessTokenSecret("0");
						clsCommon.ClearSession();
						clsCommon.SaveString("DontShowAnyMoreForUpgrade", "false");



						// Clear followed by Apply empties the entire default preferences file, not
						// only the keys removed above, and writes it asynchronously.
						var edit = prefs.Edit();
						edit.Clear();
						edit.Apply();
						this.StartActivity(typeof(LandingActivity));
						this.Finish();
					};
					alertDialog.Show();
				}


			};

			// Each tap pushes a new HomeFragment onto the back stack, even when home is already
			// showing.
			iv_HomeLogo.Click += delegate (object sender, EventArgs e)
			{
				showFragment(new HomeFragment(), "HomeFragment", true);

			};
			iv_setting.Click += delegate (object sender, EventArgs e)
			{
				// Favourites need a stored user id; without one, a login prompt with the upgrade
				// message appears.
				if (!String.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
				{
					// Builds its own transaction instead of calling showFragment and adds an
					// unnamed back stack entry, so back returns to the previous screen.
					FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();
					transaction.Replace(Resource.Id.fragment_frame, new FavLeagueFragment());
					transaction.AddToBackStack(null);
					// Commit the transaction
					transaction.Commit();


				}
				else
				{
					clsCommon.ShowAlertLogin(this, clsMessage.Fav_Need_to_Upgrade, clsMessage.CALDAVIO_head_popup);
				}
			};







			// The menu is rebuilt on every open, so a login or purchase since the last open shows
			// in its rows.
			iv_menu.Click += delegate (object sender, EventArgs e)
			{

				if (clsCommon.GetString("isPaid").Equals("true"))
				{
                    if (clsCommon.GetString("isPremier").Equals("true"))
                    {
                        objclsMenuAdapter = new clsMenuAdapter(this, "paid", "premier");

                    }
                    else
                    {
                        objclsMenuAdapter = new clsMenuAdapter(this, "paid");
                    }
				}
				else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
				{
					objclsMenuAdapter = new clsMenuAdapter(this, "free");
				}
				else
				{
					objclsMenuAdapter = new clsMenuAdapter(this);
				}
				left_drawer.Adapter = objclsMenuAdapter;

				drawerLayout.OpenDrawer(GravityCompat.Start);

			};



		}

		/// <summary>
		/// Replaces whatever is in fragment_frame with newFragment and records the change on the
		/// back stack. Any exception from the transaction is caught and ignored, leaving the
		/// current screen in place.
		/// </summary>
		private void showFragment(Fragment newFragment, string fragmentTag, bool addToBackStack)
		{
			try
			{
			
				FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.fragment_frame, newFragment);
				// Both branches add an entry, so back always reverses the replacement. The flag
				// only decides whether the entry is named with fragmentTag.
				if (addToBackStack)
				{
					transaction.AddToBackStack(fragmentTag);
				}
				else {
					transaction.AddToBackStack(null);
				}
				// Commit the transaction
				transaction.Commit();
			}
			catch (System.Exception)
			{

			}

		}

		/// <summary>
		/// Back handling depends on the fragment clsCommon reports as active. With none registered,
		/// the default behaviour applies.
		/// </summary>
		public override void OnBackPressed()
		{
			if (clsCommon.CurrentActiveFragment != null)
			{
                // Fragments are recognised by a substring of their ChildFragmentManager's text. A
                // class whose name contains another listed name would match that test too, so the
                // order of these checks matters.
                if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("TemplateReadyFragment"))
				{
					TemplateReadyFragment fragment = (TemplateReadyFragment)clsCommon.CurrentActiveFragment;
					// An open preview is closed first; only the next back press leaves this
					// fragment.
					if (fragment.IsPreviewOpen())
					{
						fragment.HidePreview();
					}
					else
					{
						var fragmentManager = this.FragmentManager;
						// Pops one entry when more than one exists; otherwise the default back
						// behaviour runs.
						if (fragmentManager.BackStackEntryCount > 1)
						{
							fragmentManager.PopBackStack();
						}
						else
						{
							// quit
							base.OnBackPressed();
						}
					}

				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("PushNotificationFragment"))
                {
                    // Leaving notifications restarts this activity without animation. The new
                    // instance runs OnCreate without the "source" extra, so it does not reopen the
                    // notifications screen.
                    Intent intent = new Intent(this, typeof(NavigationDrawerActivity));
                    intent.AddFlags(Android.Content.ActivityFlags.NoAnimation);

                    this.Finish();
                    this.StartActivity(intent);

                }
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("HomeFragment"))
                {
					var fragmentManager = this.SupportFragmentManager;
					// Every showFragment call adds an entry, including the one for the first
					// screen, so a count of 1 means only home remains. In that case the task is
					// moved to the background instead of the activity finishing, which keeps its
					// state.
					if (fragmentManager.BackStackEntryCount > 1)
					{
						fragmentManager.PopBackStack();
					}
					else
					{
						this.MoveTaskToBack(true);
					}
				}
				else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("PreparePostFragment"))
				{
					var fragmentManager = this.FragmentManager;
					if (fragmentManager.BackStackEntryCount > 1)
					{
						fragmentManager.PopBackStack();
					}
					else
					{
						// quit
						base.OnBackPressed();
					}
				}
				else
				{
					base.OnBackPressed();
				}
			}
			else
			{
				base.OnBackPressed();
			}
		}

		/// <summary>
		/// Every result first goes to the Facebook callback manager. A forced full collection, with
		/// large object heap compaction for that one collection, runs before any bitmap is decoded.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			callbackmanager.OnActivityResult(requestCode, (int)resultCode, data);

            System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

			// Stays null when a request is cancelled or decoding fails. That null is still passed
			// to the fragment's UpdateUI below.
			Bitmap bitmap = null;
			// Request 5 decodes the file at clsCommon.CurrentImagePath, but only when the result
			// is Ok and mImageCaptureUri and its Path are non-null.
			if (requestCode == 5)
			{
				if (resultCode == Result.Ok)
				{
					if (clsCommon.mImageCaptureUri != null)
					{
						if (clsCommon.mImageCaptureUri.Path != null)
						{
							bitmap = getBitmap(clsCommon.CurrentImagePath);
							// The file is deleted once decoded, so the copy getBitmap rewrote is
							// not kept; the image now exists only as the in-memory bitmap.
							Java.IO.File imageFile = new Java.IO.File(clsCommon.CurrentImagePath);
							imageFile.Delete();

						}
					}
				}
			}
			else if (requestCode == 6)
			{
				// Request 6: any Java exception shows its message as a toast and leaves bitmap
				// null.
				try
				{
					switch (resultCode)
					{
						case Result.Ok:
							{
								// data.Data is read only on Ok. The stream from the content
								// resolver is handed to clsCommon.ImageCompressor to produce the
								// bitmap.
								var stream = ContentResolver.OpenInputStream(data.Data);

                                bitmap = clsCommon.ImageCompressor(stream);
								break;
							}
						default:
							{
								break;
							}
					}
				}
				catch (Java.Lang.Exception ex)
				{
					Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
				}
			}
            else if (requestCode == 13)
            {
                try
                {
                    switch (resultCode)
                    {
                        case Result.Ok:
                            {
                                // Request 13 expects the whole image as a byte array in the
                                // "image" extra and decodes all of it.
                                byte[] byteArray = data.GetByteArrayExtra("image");
                                bitmap = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                catch (Java.Lang.Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            }

			else if (requestCode == clsCommon.FB_REQUEST)
			{
				callbackmanager.OnActivityResult(requestCode, (int)resultCode, data);
			}
			// Requires clsCommon.CurrentActiveFragment to be set, because its class name chooses
			// which UpdateUI receives the bitmap.
			if (requestCode == 5 || requestCode == 6 || requestCode == 13)
			{
                // The three specific background fragments are tested before plain
                // SelectBackgroundFragment, because each of their names contains that text. Moving
                // the plain test earlier would route their results to the wrong cast. Any fragment
                // not named here is cast to NewsFlashFragment, which only succeeds if it is one.
                if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("CreateTemplateFragment"))
				{
					CreateTemplateFragment fragment = (CreateTemplateFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("TeamSheetSelectBackgroundFragment"))
				{
                    CALDAVIO.Fragments.TeamSheetSelectBackgroundFragment fragment = (CALDAVIO.Fragments.TeamSheetSelectBackgroundFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("PlayerOfTheMatchSelectBackgroundFragment"))
				{
                    CALDAVIO.Fragments.PlayerOfTheMatchSelectBackgroundFragment fragment = (CALDAVIO.Fragments.PlayerOfTheMatchSelectBackgroundFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ResultSelectBackgroundFragment"))
				{
                    CALDAVIO.Fragments.ResultSelectBackgroundFragment fragment = (CALDAVIO.Fragments.ResultSelectBackgroundFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("SelectBackgroundFragment"))
				{
					SelectBackgroundFragment fragment = (SelectBackgroundFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
				else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("TemplateReadyFragment"))
				{
					TemplateReadyFragment fragment = (TemplateReadyFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
				else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ScheduleDetailsFragment"))
				{
					ScheduleDetailsFragment fragment = (ScheduleDetailsFragment)clsCommon.CurrentActiveFragment;
					fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ManageProfileFragment"))
				{
                    CALDAVIO.Fragments.ManageProfileFragment fragment = (CALDAVIO.Fragments.ManageProfileFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
				}
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("PreparePostFragment"))
                {
					setCallBack();
                    PreparePostFragment fragment = (PreparePostFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
                }
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ManageTeamFragment"))
                {
					setCallBack();
                    CALDAVIO.Fragments.ManageTeamFragment fragment = (CALDAVIO.Fragments.ManageTeamFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
                }
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("TeamSheetFragment"))
                {
					setCallBack();
                    CALDAVIO.Fragments.TeamSheetFragment fragment = (CALDAVIO.Fragments.TeamSheetFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
                }
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("PlayerOfTheMatchFragment"))
                {
					setCallBack();
                    CALDAVIO.Fragments.PlayerOfTheMatchFragment fragment = (CALDAVIO.Fragments.PlayerOfTheMatchFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
                }
                else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ResultFragment"))
                {
					setCallBack();
                    CALDAVIO.Fragments.ResultFragment fragment = (CALDAVIO.Fragments.ResultFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
                }
				else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("ChooseBackgroundFragment"))
				{
					setCallBack();
					CALDAVIO.Fragments.ChooseBackgroundFragment fragment = (CALDAVIO.Fragments.ChooseBackgroundFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
				}
				else if (clsCommon.CurrentActiveFragment.ChildFragmentManager.ToString().Contains("GraphicsKitNewFragment"))
				{
					setCallBack();
					CALDAVIO.Fragments.GraphicsKitNewFragment fragment = (CALDAVIO.Fragments.GraphicsKitNewFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
				}          
				else
				{
					setCallBack();
					CALDAVIO.Fragments.NewsFlashFragment fragment = (CALDAVIO.Fragments.NewsFlashFragment)clsCommon.CurrentActiveFragment;
                    fragment.UpdateUI(bitmap);
				}
				// Drops this method's reference once the fragment has received the bitmap.
				bitmap = null;
			}
		}

		private void setCallBack()
		{
			var loginResult = new FacebookLoginResult();
		}

        /// <summary>
        /// Loads the image at path, downscaled to roughly 512 pixels on its longer side, and
        /// rotates it upright from its EXIF orientation. It overwrites the file with the result as
        /// JPEG and returns the bitmap. A null path, or a Java exception shown as a toast, gives
        /// null.
        /// </summary>
        private Bitmap getBitmap(string path)
        {
			if (path != null)
			{
				Android.Net.Uri uri = getImageUri(path);
				Stream inputStream = null;
				try
				{
					int REQUIRED_SIZE = 512;
					inputStream = ContentResolver.OpenInputStream(uri);
					BitmapFactory.Options o = new BitmapFactory.Options();
					// The first pass reads only the dimensions. It consumes the stream, so the
					// stream is closed and reopened for the real decode.
					o.InJustDecodeBounds = true;
					BitmapFactory.DecodeStream(inputStream, null, o);
					inputStream.Close();

					// The scale is 2 raised to the rounded base-2 log of (longest side / 512).
					// Example: 3000×4000 gives 512/4000 = 0.128, an exponent of about 2.97 rounded
					// to 3, and scale 8, decoding about 375×500. A 1024 side gives scale 2. A 700
					// side rounds to exponent 0, so scale stays 1.
					int scale = 1;
					if (o.OutHeight > REQUIRED_SIZE || o.OutWidth > REQUIRED_SIZE)
					{
						scale = (int)Java.Lang.Math.Pow(2, Java.Lang.Math.Round(Java.Lang.Math.Log(REQUIRED_SIZE / (double)Java.Lang.Math.Max(o.OutHeight, o.OutWidth)) / Java.Lang.Math.Log(0.5)));
					}

					BitmapFactory.Options o2 = new BitmapFactory.Options();
					o2.InSampleSize = scale;
					inputStream = ContentResolver.OpenInputStream(uri);
					Bitmap bitmap = BitmapFactory.DecodeStream(inputStream, null, o2);
					inputStream.Close();

					Matrix bitmapMatrix = new Matrix();
					ExifInterface exif = new ExifInterface(path);
					// EXIF orientations 6, 3 and 8 are the standard codes for 90°, 180° and 270°
					// clockwise rotation. Any other value, including the default 1 when the tag is
					// missing, leaves the pixels as they are; mirrored codes also fall to the
					// default.
					var orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);

					switch (orientation)
					{
						case 6:
							bitmapMatrix.PostRotate(90);
							break;
						case 3:
							bitmapMatrix.PostRotate(180);
							break;
						case 8:
							bitmapMatrix.PostRotate(270);
							break;
						default:
							bitmapMatrix.PostRotate(0);
							break;
					}

					// Filtering smooths the rotated pixels. With the identity matrix from the
					// default case, the result keeps the original size.
					Bitmap rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, bitmapMatrix, true);

					// The source file is replaced by the downscaled, rotated image, so later reads
					// of path see the upright version.
					if (System.IO.File.Exists(path))
					{
						System.IO.File.Delete(path);
					}
					using FileStream outFile = new FileStream(path, FileMode.Create);
					// JPEG at quality 100. The using declaration also disposes the stream when the
					// method exits.
					rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, outFile);
					outFile.Close();
					return rotatedBitmap;
				}
				catch (Java.Lang.Exception e)
				{
					Toast.MakeText(this, e.Message, ToastLength.Long).Show();
					return null;
				}
				finally
				{
					// Runs on every exit, so the stream is closed even when decoding throws. It
					// may already have been closed above.
					inputStream?.Close();
				}
			}
			else
			{
				return null;
			}
        }

        /// <summary>
        /// Turns a plain file path into a file URI that the content resolver can open.
        /// </summary>
        private Android.Net.Uri getImageUri(string path)
        {
			return Android.Net.Uri.FromFile(new Java.IO.File(path));
		}

		/// <summary>
		/// Buys productId as a subscription and returns true only when the store returns a
		/// purchase. Every failure shows an alert and returns false. The finally block disconnects
		/// on every path, early returns included.
		/// </summary>
		public async Task<bool> PurchasePro(string productId, string payload)
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				// Connect to IAB
				var connected = await billing.ConnectAsync(true);

				// Without a connection, no purchase is attempted.
				if (!connected)
				{ 
					//we are offline or can't connect, don't try to purchase
					clsCommon.ShowAlert(this, "We are offline or can't connect, don't try to purchase", "CALDAVIO");
					return false;
				}
				var purchase = await billing.PurchaseAsync(productId, ItemType.Subscription);

				//possibility that a null came through.
				if (purchase == null)
				{
					//did not purchase
					clsCommon.ShowAlert(this, "Purchase failed.", clsMessage.CALDAVIO_head_popup);
					return false;
				}
				else
				{
					//purchased!
					clsCommon.ShowAlert(this, "Successfully purchesed", clsMessage.CALDAVIO_head_popup);

					// The purchase is handed to the active fragment with tier "pro"; the cast
					// requires that fragment to be an UpgradeFragment.
					UpgradeFragment frag = (UpgradeFragment)clsCommon.CurrentActiveFragment;
					frag.BuySubscriptionResponse(purchase, "pro");
					return true;
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{   //Billing Exception handle this based on the type
				var error = string.Empty;
				// Four store errors get fixed messages. Any other error falls back to the
				// exception's own message.
				switch (purchaseEx.PurchaseError)
				{
					case PurchaseError.AppStoreUnavailable:
						error = "Currently the app store seems to be unavailble. Try again later.";
						break;
					case PurchaseError.BillingUnavailable:
						error = "Billing seems to be unavailable, please try again later.";
						break;
					case PurchaseError.PaymentInvalid:
						error = "Payment seems to be invalid, please try again.";
						break;
					case PurchaseError.PaymentNotAllowed:
						error = "Payment does not seem to be enabled/allowed, please try again.";
						break;
				}

				//Show Error to User
				if (error != string.Empty)
				{
					clsCommon.ShowAlert(this, error, clsMessage.CALDAVIO_head_popup);
				}
				else {
					clsCommon.ShowAlert(this, purchaseEx.Message, clsMessage.CALDAVIO_head_popup);
				}
				return false;
			}
			catch (Java.Lang.Exception ex)
			{
				//Something else has gone wrong
				clsCommon.ShowAlert(this, "Something else has gone wrong Sam3 !", clsMessage.CALDAVIO_head_popup);
				return false;
			}
			finally
			{
				await billing.DisconnectAsync();
			}
		}


		/// <summary>
		/// Same flow as PurchasePro, except that the tier text "premier" is passed to
		/// BuySubscriptionResponse and the generic failure message differs.
		/// </summary>
		public async Task<bool> PurchasePremier(string productId, string payload)
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				// Connect to IAB
				var connected = await billing.ConnectAsync(true);

				if (!connected)
				{ 
					//we are offline or can't connect, don't try to purchase
					clsCommon.ShowAlert(this, "We are offline or can't connect, don't try to purchase", "CALDAVIO");
					return false;
				}
				var purchase = await billing.PurchaseAsync(productId, ItemType.Subscription);

				//possibility that a null came through.
				if (purchase == null)
				{
					//did not purchase
					clsCommon.ShowAlert(this, "Purchase failed.", clsMessage.CALDAVIO_head_popup);
					return false;
				}
				else
				{
					//purchased!
					clsCommon.ShowAlert(this, "Successfully purchesed", clsMessage.CALDAVIO_head_popup);

					UpgradeFragment frag = (UpgradeFragment)clsCommon.CurrentActiveFragment;
					frag.BuySubscriptionResponse(purchase, "premier");
					return true;
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{   //Billing Exception handle this based on the type
				var error = string.Empty;
				switch (purchaseEx.PurchaseError)
				{
					case PurchaseError.AppStoreUnavailable:
						error = "Currently the app store seems to be unavailble. Try again later.";
						break;
					case PurchaseError.BillingUnavailable:
						error = "Billing seems to be unavailable, please try again later.";
						break;
					case PurchaseError.PaymentInvalid:
						error = "Payment seems to be invalid, please try again.";
						break;
					case PurchaseError.PaymentNotAllowed:
						error = "Payment does not seem to be enabled/allowed, please try again.";
						break;
				}

				//Show Error to User
				if (error != string.Empty)
				{
					clsCommon.ShowAlert(this, error, clsMessage.CALDAVIO_head_popup);
				}
				else
				{
					clsCommon.ShowAlert(this, purchaseEx.Message, clsMessage.CALDAVIO_head_popup);
				}
				return false;
			}
			catch (Java.Lang.Exception ex)
			{
				//Something else has gone wrong
				clsCommon.ShowAlert(this, "Something else has gone wrong", clsMessage.CALDAVIO_head_popup);
				return false;
			}
			finally
			{
				await billing.DisconnectAsync();
			}
		}

		/// <summary>
		/// Returns true only if the store reports a purchase whose ProductId equals productId
		/// exactly (ordinal, case-sensitive). Offline shows an alert and returns false. A billing
		/// exception returns false without an alert. The connection is closed on every path.
		/// </summary>
		public async Task<bool> WasItemsPurchased(string productId)
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				// Connect to IAB
				var connected = await billing.ConnectAsync(true);

				if (!connected)
				{
					//we are offline or can't connect, don't try to purchase
					clsCommon.ShowAlert(this, "We are offline or can't connect, don't try to purchase", "CALDAVIO");
					return false;
				}
				// Queries the in-app item type, not the subscription type used by PurchasePro and
				// PurchasePremier.
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				//possibility that a null came through.
				if (purchases != null)
				{
					if (purchases.Any(p => p.ProductId == productId)) return true;
				}
				return false;
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{   //Billing Exception handle this based on the type
				return false;
			}
			catch (Java.Lang.Exception ex)
			{
				//Something else has gone wrong
				clsCommon.ShowAlert(this, "Something else has gone wrong", clsMessage.CALDAVIO_head_popup);
				return false;
			}
			finally
			{
				await billing.DisconnectAsync();
			}
		}

        /// <summary>
        /// Rebuilds the drawer adapter with the same tier rules as OnCreate, so the menu rows
        /// follow the current stored paid, premier and user id values. The footer label is not
        /// updated here.
        /// </summary>
        public void RefreshMenuNames()
        {
            if (clsCommon.GetString("isPaid").Equals("true"))
			{
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    objclsMenuAdapter = new clsMenuAdapter(this, "paid", "premier");

                }
                else
                {
                    objclsMenuAdapter = new clsMenuAdapter(this, "paid");
                }
			}
			else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
			{
				objclsMenuAdapter = new clsMenuAdapter(this, "free");
			}
			else
			{
				objclsMenuAdapter = new clsMenuAdapter(this);
			}
			left_drawer.Adapter = objclsMenuAdapter;
        }

        

	}

}
