/*
 * Checks every layout resource against the view the app reads from it. A table gives one view id
 * and its expected type for each layout, and the single test inflates each layout and confirms
 * that view is present with that type. Layout and id names are turned into resource ids by
 * reflection over the generated Resource.Layout and Resource.Id classes, so the table must use the
 * exact generated field names. The test first compares the table with the full set of generated
 * layout fields, so every layout needs exactly one row.
 */
using System;
using System.Linq;
using Android.Views;
using Xunit;

namespace CALDAVIO.Tests
{
    public class LayoutTests
    {
        // For each layout: one view the app looks up in it, and the type the app casts it to.
        static readonly (string Layout, string Id, Type Type)[] Lookups =
        {
            ("AlertInputBox", "txt_AlertInputBox", typeof(Android.Widget.EditText)),
            ("CardView_EventsNormal", "tv_team1", typeof(Android.Widget.TextView)),
            ("CardView_EventsSpecial", "iv_banner", typeof(Android.Widget.ImageView)),
            ("CardView_PushNotification", "tv_title", typeof(Android.Widget.TextView)),
            ("EventList_Layout", "spinner_select", typeof(Android.Widget.Spinner)),
            ("ForgotpasswordDialog", "txt_dia_title", typeof(Android.Widget.TextView)),
            ("InpoutBox", "et_input", typeof(Android.Widget.EditText)),
            ("LandingLayout", "btn_sign_up", typeof(Android.Widget.Button)),
            ("Layout_Confirmation_Popup", "tv_header", typeof(Android.Widget.TextView)),
            ("Layout_Settings", "imgBack", typeof(Android.Widget.ImageView)),
            ("Layout_Timezone_view", "imgBack", typeof(Android.Widget.ImageView)),
            ("RefreshAlert", "tv_header", typeof(Android.Widget.TextView)),
            ("TwitterAdditionalData", "et_userName", typeof(Android.Widget.EditText)),
            ("TwitterUserName", "PopUpQuestions", typeof(Android.Widget.TextView)),
            ("activity_aboutus", "webview_aboutus", typeof(Android.Webkit.WebView)),
            ("activity_home_screen", "rl_calendar", typeof(Android.Widget.RelativeLayout)),
            ("activity_term", "webview_terms", typeof(Android.Webkit.WebView)),
            ("alert_background_image_info", "txt_message", typeof(Android.Widget.TextView)),
            ("alert_preview_image", "txt_head", typeof(Android.Widget.TextView)),
            ("alert_preview_image_122", "txt_head", typeof(Android.Widget.TextView)),
            ("choose_background_dialog", "rv_backgrounds", typeof(AndroidX.RecyclerView.Widget.RecyclerView)),
            ("alert_selected_item", "txt_head", typeof(Android.Widget.TextView)),
            ("caldavio_list_search_view", "searchEditText", typeof(Android.Widget.EditText)),
            ("clsMyScheduleRow", "txtLeagueName", typeof(Android.Widget.TextView)),
            ("clsSeelctCountryRow", "txtCountryName", typeof(Android.Widget.TextView)),
            ("clsSelectLeagueRow", "imgCountry", typeof(Android.Widget.ImageView)),
            ("colorcustom", "ccCCardView", typeof(AndroidX.CardView.Widget.CardView)),
            ("custom_alert", "textTitle", typeof(Android.Widget.TextView)),
            ("custom_alert_info", "textTitle", typeof(Android.Widget.TextView)),
            ("custom_alert_login", "textTitle", typeof(Android.Widget.TextView)),
            ("custom_new_features", "textTitle", typeof(Android.Widget.TextView)),
            ("custom_view_image", "imageKeyWords", typeof(Android.Widget.TextView)),
            ("forgetpassworddialog", "et_emailid", typeof(Android.Widget.EditText)),
            ("fragmentSelectTeam", "btn_go", typeof(Android.Widget.Button)),
            ("fragment_contact_us", "imgBack", typeof(Android.Widget.ImageView)),
            ("fragment_push_notification", "ptr_view", typeof(AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)),
            ("frgShare", "btn_post", typeof(Android.Widget.Button)),
            ("graphic_layout", "ll_fields", typeof(Android.Widget.LinearLayout)),
            ("graphics_kit", "btn_kit_edit", typeof(Android.Widget.Button)),
            ("frg_create_template", "imgBack", typeof(Android.Widget.ImageView)),
            ("input_box_layout", "alertInputText", typeof(Android.Widget.EditText)),
            ("item_manageteamsheet", "txt_num", typeof(Android.Widget.TextView)),
            ("item_manageteamsheet_header", "txtID", typeof(Android.Widget.TextView)),
            ("item_manageteamsheet_teambadge", "txthomestate", typeof(Android.Widget.TextView)),
            ("layout_hashtgas_list", "txt_head", typeof(Android.Widget.TextView)),
            ("layout_sport_image_data", "tv_league_name", typeof(Android.Widget.TextView)),
            ("linked_account_page", "imgBack", typeof(Android.Widget.ImageView)),
            ("list_item", "tv_listname", typeof(Android.Widget.TextView)),
            ("login_activity", "et_password", typeof(Android.Widget.EditText)),
            ("lv_location", "location_tv", typeof(Android.Widget.TextView)),
            ("manage_team", "rv_team_sheet", typeof(AndroidX.RecyclerView.Widget.RecyclerView)),
            ("search_color_dialog", "gv_colors", typeof(Android.Widget.GridView)),
            ("manage_profile_layout", "iv_back", typeof(Android.Widget.ImageView)),
            ("nameList_row", "ivBtn", typeof(Android.Widget.ImageView)),
            ("navigation_drawer", "footer_RL", typeof(Android.Widget.RelativeLayout)),
            ("prepare_post", "cb_instagram", typeof(Android.Widget.CheckBox)),
            ("privacypolicy_layout", "webview_privacy", typeof(Android.Webkit.WebView)),
            ("schedule_more_layout", "list_schedule", typeof(Android.Widget.ListView)),
            ("schedulepost", "btnPublish", typeof(Android.Widget.Button)),
            ("search_image_dialog", "gv_images", typeof(Android.Widget.GridView)),
            ("select_country_fragment", "gridCountry", typeof(Android.Widget.GridView)),
            ("select_league_fragment", "tv_select", typeof(Android.Widget.EditText)),
            ("select_sports_fragment", "tv_select", typeof(Android.Widget.EditText)),
            ("show_search_option_dialog", "et_option_search", typeof(Android.Widget.EditText)),
            ("signup_activity_layout", "et_password", typeof(Android.Widget.EditText)),
            ("update_final_fragment_layout", "btn_pro_package", typeof(Android.Widget.Button)),
            ("upgrade_fragment", "btnUpgradeNow", typeof(Android.Widget.Button))

        };

        [Fact]
        public void EveryLayoutInflatesWithTheViewsTheAppLooksUp()
        {
            // Inflation needs only a LayoutInflater built from a new Context; no activity or
            // parent view is involved.
            var inflater = LayoutInflater.From(new Android.Content.Context());
            // Each public static field of Resource.Layout is one layout, so this gives the
            // complete list of layout names, sorted so it can be compared with the table.
            var layouts = typeof(Resource.Layout).GetFields().Select(f => f.Name).OrderBy(n => n).ToArray();
            // Both lists are sorted the same way and compared element by element. The check fails
            // when a layout has no row, when a row names a layout that does not exist, or when a
            // layout appears twice. Adding a layout file therefore means adding a row to Lookups.
            Assert.Equal(layouts, Lookups.Select(l => l.Layout).OrderBy(n => n).ToArray());
            // Rows are checked in table order, and the first failing assertion ends the test, so
            // later rows go unchecked until it passes.
            foreach (var (layout, id, type) in Lookups)
            {
                // GetValue(null) reads the static resource id. If a name has no generated field,
                // GetField returns null and this line throws before any assertion runs. A null
                // parent inflates the layout as its own root.
                var root = inflater.Inflate((int)typeof(Resource.Layout).GetField(layout).GetValue(null), null);
                // The view id is looked up the same way from Resource.Id and searched for in the
                // inflated tree. When the id is absent from that layout, the result is null.
                var view = root.FindViewById((int)typeof(Resource.Id).GetField(id).GetValue(null));
                // IsInstanceOfType accepts subclasses of the expected type but rejects null. The
                // failure message names the layout and the id, and gives the found type or
                // "missing".
                Assert.True(type.IsInstanceOfType(view), $"{layout}: {id} is {view?.GetType().Name ?? "missing"}, the app casts it to {type.Name}");
            }
        }
    }
}
