/*
 * Builds the Team Sheet graphic from GraphicFragment's field rows and adds two RecyclerView name
 * lists, players then subs, to ll_fields. The lists live in clsCommon's TeamsheetPlayerList and
 * TeamsheetSubList, so they outlive the view. OnCreateView seeds each with one blank row when none
 * exists, and OnDestroyView copies the adapters' values back. If a user ID is stored, that first
 * creation also asks clsGetTeamSheet for the saved sheet, whose callback overwrites the active
 * fields and lists.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CALDAVIO.Helper;
using static CALDAVIO.clsCommon;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The Team Sheet graphic: team, manager, opponent, date, time, place and custom text
    /// (clsCommon's Teamsheet* fields, cleared by the home tile), the team badge, the players and
    /// the subs. A signed-in user's saved team sheet fills it: the names and fields marked active.
    /// </summary>
    public class TeamSheetFragment : GraphicFragment
    {
        // The most names each list takes.
        public const int MaxPlayers = 11, MaxSubs = 7;
        /// <summary>
        /// Set in OnCreateView and read by OnDestroyView and GetTeamSheetReturn, so both of those
        /// depend on the view having been created.
        /// </summary>
        clsNameListAdapter playersAdapter, subsAdapter;
        // The height each list's rows share.
        int NamesHeight => (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 300, Resources.DisplayMetrics);

        /// <summary>
        /// Each Field ties a view id, its input box kind and hint to a getter and setter on
        /// clsCommon's static fields, so the values survive the fragment being rebuilt.
        /// </summary>
        protected override Field[] Fields => new[]
        {
            new Field(Resource.Id.tv_team_name, InputBoxFor.HomeTeamName, "Team Name", () => TeamsheetTeamName, v => TeamsheetTeamName = v),
            new Field(Resource.Id.tv_manager, InputBoxFor.CustomLabel, "Manager", () => TeamsheetManager, v => TeamsheetManager = v),
            new Field(Resource.Id.tv_vs, InputBoxFor.VsName, "Vs", () => TeamsheetVS, v => TeamsheetVS = v),
            new Field(Resource.Id.tv_date, InputBoxFor.CustomLabel, "Date", () => TeamsheetDate, v => TeamsheetDate = v),
            new Field(Resource.Id.tv_time, InputBoxFor.TimeOrResult, "Time", () => TeamsheetTime, v => TeamsheetTime = v),
            new Field(Resource.Id.tv_location, InputBoxFor.CustomLabel, "Location", () => TeamsheetLocation, v => TeamsheetLocation = v),
            new Field(Resource.Id.tv_custom_text, InputBoxFor.CustomText, "Custom Text", () => TeamsheetCustomText, v => TeamsheetCustomText = v),
        };

        protected override Bitmap Logo { get => TeamsheetTeamLogo; set => TeamsheetTeamLogo = value; }

        protected override void LoadAdverts() => new clsAdvBanner(this).callAdvBanner();

        protected override AndroidX.Fragment.App.Fragment BackgroundPicker() => new TeamSheetSelectBackgroundFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            // Only a null list is reseeded. Later views reuse the stored lists, so the saved sheet
            // is requested once per null list.
            if (TeamsheetPlayerList == null)
            {
                TeamsheetPlayerList = new List<NameListModel> { new NameListModel() };
                TeamsheetSubList = new List<NameListModel> { new NameListModel() };
                // With no stored user ID, both lists stay a single blank row.
                if (!string.IsNullOrEmpty(GetString(UserIDString)))
                    new clsGetTeamSheet(this).callGetTeamSheet();
            }
            // Players are appended to ll_fields before subs, below whatever the base view already
            // placed there.
            playersAdapter = AddNames(Resource.Id.rv_players, TeamsheetPlayerList, "Player Name", MaxPlayers);
            subsAdapter = AddNames(Resource.Id.rv_subs, TeamsheetSubList, "Sub Name", MaxSubs);
            return view;
        }

        public override void OnDestroyView()
        {
            // The adapters may hold new lists after a name was removed.
            TeamsheetPlayerList = playersAdapter.getValues();
            TeamsheetSubList = subsAdapter.getValues();
            base.OnDestroyView();
        }

        clsNameListAdapter AddNames(int id, List<NameListModel> names, string hint, int maxLimit)
        {
            // Built in code rather than inflated. It takes the resource id so the list can still
            // be found by that id.
            var rv_names = new RecyclerView(Activity) { Id = id };
            rv_names.SetLayoutManager(new LinearLayoutManager(Activity));
            var adapter = new clsNameListAdapter(this, names, hint, maxLimit);
            adapter.setValues(names, NamesHeight);
            rv_names.SetAdapter(adapter);
            ll_fields.AddView(rv_names);
            return adapter;
        }

        public void GetTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
            // Only the first saved sheet is used. A null response, a null list or an empty list
            // leaves everything unchanged.
            var sheet = objResponseData?.teamSheets?.FirstOrDefault();
            if (sheet == null)
                return;
            // The active flags are compared with the string "1". An active but null name becomes
            // "", which clears the field.
            if (sheet.teamActive == "1") TeamsheetTeamName = (sheet.teamName ?? "").ToUpper();
            if (sheet.managerActive == "1") TeamsheetManager = (sheet.managerName ?? "").ToUpper();
            if (sheet.homeAddressActive == "1") TeamsheetLocation = (sheet.homeAddress ?? "").ToUpper();
            if (sheet.otherInfoActive == "1") TeamsheetCustomText = (sheet.otherInfo ?? "").ToUpper();
            // The badge is replaced only when it is active and non-empty. Otherwise the current
            // logo stays.
            if (sheet.teamBadgeActive == "1" && !string.IsNullOrEmpty(sheet.teamBadge)) TeamsheetTeamLogo = StringToBitMap(sheet.teamBadge);
            // Player flags are compared with the int 1. With 14 active players, Names keeps the
            // first 11.
            TeamsheetPlayerList = Names(sheet.players?.Where(p => p.playerActive == 1).Select(p => p.playerName), MaxPlayers);
            TeamsheetSubList = Names(sheet.subs?.Where(s => s.subActive == 1).Select(s => s.subName), MaxSubs);
            // Both adapters get the new lists and are notified, and ShowFields then redraws the
            // text rows with the overwritten values.
            playersAdapter.setValues(TeamsheetPlayerList, NamesHeight);
            subsAdapter.setValues(TeamsheetSubList, NamesHeight);
            playersAdapter.NotifyDataSetChanged();
            subsAdapter.NotifyDataSetChanged();
            ShowFields();
        }

        static List<NameListModel> Names(IEnumerable<string> names, int maxLimit)
        {
            // With no names, including a null sequence, one blank NameListModel is added, so a
            // list is never empty.
            var list = (names ?? new string[0]).Take(maxLimit).Select(n => new NameListModel { value = n }).ToList();
            if (list.Count == 0)
                list.Add(new NameListModel());
            return list;
        }

        /// <summary>
        /// A failure only alerts. The lists keep their blank rows.
        /// </summary>
        public void GetTeamSheetFailed()
        {
            ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
    }
}
