/*
 * Loads the signed-in user's team sheet and turns it into one flat row list for the adapter. Each
 * edit is sent through a request class whose Return or Failed callback comes back here. Most
 * successful answers rebuild every row through Show, and the sheet it keeps supplies the id that
 * each player and sub request needs. The player rows lie between dragStart and dragEnd, and a
 * reorder is stored as a chain of player renames, one request at a time, each answer sending the
 * next. Being the active fragment lets the gallery's answer reach UpdateUI as the new badge.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// The signed-in user's saved team sheet (drawer "MANAGE TEAM"): the team's fields with their
    /// toggles and badge, saved with Save (created the first time), and the players and subs, each
    /// change sent at once. Players are dragged up and down among themselves.
    /// </summary>
    public class ManageTeamFragment : AndroidX.Fragment.App.Fragment, IOnStartDragListener
    {
        clsManageTeamSheetAdapter adapter;
        ItemTouchHelper itemTouchHelper;
        /// <summary>
        /// The saved sheet, or null until one is loaded or created. Save creates while it is null
        /// and updates afterwards, and every player and sub request takes its teamSheetID.
        /// </summary>
        clsGetTeamSheet.TeamSheet sheet;
        /// <summary>
        /// Indexes in items of the first and last player row. With no players dragEnd is dragStart
        /// - 1, so the count dragEnd - dragStart + 1 is 0.
        /// </summary>
        int dragStart, dragEnd;

        /// <summary>
        /// The team badge: taken from the saved sheet only while nothing is set, replaced by a
        /// gallery pick, and encoded into Save's request.
        /// </summary>
        public Bitmap CaptureImage { get; set; }
        List<TeamItem> items = new List<TeamItem>();
        // Players renamed in turn so the saved order follows a drag (a player keeps its place, not its id).
        readonly Queue<TeamItem> reordered = new Queue<TeamItem>();
        /// <summary>
        /// True from posting StoreOrder until it runs, so several sets in a row lead to a single
        /// StoreOrder.
        /// </summary>
        bool orderPending;

        /// <summary>
        /// Set by the adapter after a drag moved a row; the new order is stored once the drag ends.
        /// </summary>
        public List<TeamItem> lstTeamItem
        {
            get => items;
            set
            {
                items = value;
                if (!orderPending)
                {
                    orderPending = true;
                    // Even a zero delay runs StoreOrder on a later turn of this thread's looper,
                    // after the current callback has returned.
                    new Handler().PostDelayed(StoreOrder, 0);
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Being the active fragment is what routes the gallery's answer to UpdateUI.
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Taken back on resume, as another screen may have become the active fragment
            // meanwhile.
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.manage_team, container, false);
            RecyclerView rv_team_sheet = view.FindViewById<RecyclerView>(Resource.Id.rv_team_sheet);
            // This screen is passed both as the adapter's owner and as its drag listener, whose
            // OnStartDrag starts the touch helper's drag.
            adapter = new clsManageTeamSheetAdapter(this, lstTeamItem, this);
            rv_team_sheet.SetLayoutManager(new LinearLayoutManager(Activity));
            rv_team_sheet.SetAdapter(adapter);
            itemTouchHelper = new ItemTouchHelper(new SimpleItemTouchHelperCallback(adapter, adapter));
            itemTouchHelper.AttachToRecyclerView(rv_team_sheet);
            view.FindViewById<ImageView>(Resource.Id.imgBack).Click += delegate { Activity.OnBackPressed(); };
            view.FindViewById<Button>(Resource.Id.btn_save).Click += delegate { Save(); };

            // Draws a blank sheet's rows at once; with sheet null every toggle starts on, since
            // null != "0" holds.
            Show(null);
            // Without a stored user id no request is sent and the rows stay blank.
            if (string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
            }
            else
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                new clsGetTeamSheet(this).callGetTeamSheet();
            }
            return view;
        }

        /// <summary>
        /// The rows of a sheet (or of a new one): the team's fields, the players, then the subs with
        /// one empty row to add a sub while there is room.
        /// </summary>
        void Show(clsGetTeamSheet.TeamSheet saved)
        {
            // A null answer keeps the sheet already held, so a reply without a sheet does not lose
            // its id.
            sheet = saved ?? sheet;
            // A badge picked but not yet saved is not replaced by the server's copy.
            if (CaptureImage == null && !string.IsNullOrEmpty(sheet?.teamBadge))
                CaptureImage = clsCommon.StringToBitMap(sheet.teamBadge);
            var items = new List<TeamItem>
            {
                new TeamItem { IsHeader = true, FieldValue = "Team" },
                new TeamItem { FieldName = "Team Name", FieldValue = sheet?.teamName, IsChecked = sheet?.teamActive != "0" },
                new TeamItem { IsTeamBadge = true, FieldName = "Team Badge", IsChecked = sheet?.teamBadgeActive != "0" },
                new TeamItem { FieldName = "Manager", FieldValue = sheet?.managerName, IsChecked = sheet?.managerActive != "0" },
                new TeamItem { FieldName = "Home Address", FieldValue = sheet?.homeAddress, IsChecked = sheet?.homeAddressActive != "0" },
                new TeamItem { FieldName = "Other Info", FieldValue = sheet?.otherInfo, IsChecked = sheet?.otherInfoActive != "0" },
                new TeamItem { IsHeader = true, FieldValue = "Players" },
            };
            // The seven rows above (two headers and five fields) put the first player at index 7.
            dragStart = items.Count;
            items.AddRange((sheet?.players ?? new List<clsGetTeamSheet.myPlayers>()).Select(p =>
                new TeamItem { IsPlayer = true, Id = p.playerId, FieldName = "Player Name", FieldValue = p.playerName, IsChecked = p.playerActive == 1 }));
            // Example: three players fill indexes 7 to 9, so dragEnd is 9; with no players it is
            // 6.
            dragEnd = items.Count - 1;
            items.Add(new TeamItem { IsHeader = true, FieldValue = "Subs" });
            var subs = sheet?.subs ?? new List<clsGetTeamSheet.mySubs>();
            items.AddRange(subs.Select(s => new TeamItem { IsSub = true, Id = s.subId, FieldName = "Sub Name", FieldValue = s.subName, IsChecked = s.subActive == 1 }));
            // The blank row is how a sub is added: editing it while its Id is 0 sends an add. Once
            // there are MaxSubs subs the blank row is left out.
            if (subs.Count < TeamSheetFragment.MaxSubs)
                items.Add(new TeamItem { IsSub = true, FieldName = "Sub Name", IsChecked = true });
            // this. is needed because the local list shadows the field.
            this.items = items;
            adapter.updateValue(items, dragStart, dragEnd);
        }

        /// <summary>
        /// The saved players in their order on screen: the n-th of them is stored under the n-th
        /// smallest id, as the server lists players in the order of their ids.
        /// </summary>
        void StoreOrder()
        {
            orderPending = false;
            // Rows with Id 0 were never added on the server and take no part.
            var players = items.Skip(dragStart).Take(dragEnd - dragStart + 1).Where(p => p.Id > 0).ToList();
            var ids = players.Select(p => p.Id).OrderBy(id => id).ToList();
            // Example: ids 5, 3, 8 on screen against sorted 3, 5, 8. The player shown first is
            // queued under id 3 and the one shown second under id 5, while id 8 is already in
            // place and sends nothing.
            for (int i = 0; i < players.Count; i++)
                if (players[i].Id != ids[i])
                    reordered.Enqueue(new TeamItem { Id = ids[i], FieldValue = players[i].FieldValue, IsChecked = players[i].IsChecked });
            // Starts the chain; UpdatePlayerReturn sends each next rename.
            StoreNextPlayer();
        }

        /// <summary>
        /// Sends one queued rename and returns true, or returns false when the queue is empty or no
        /// sheet is held.
        /// </summary>
        bool StoreNextPlayer()
        {
            if (reordered.Count == 0 || sheet == null)
                return false;
            TeamItem player = reordered.Dequeue();
            clsCommon.ShowLoader(Activity, "Processing...");
            new clsUpdatePlayer(this).callUpdatePlayer(sheet.teamSheetID, player.FieldValue, player.IsChecked ? 1 : 0, player.Id);
            return true;
        }

        /// <summary>
        /// Team field rows are found by FieldName, which only they carry uniquely, and First throws
        /// if Show built no row with that name. A null value is sent as an empty string.
        /// </summary>
        string Value(string name) => lstTeamItem.First(i => i.FieldName == name).FieldValue ?? "";
        /// <summary>
        /// Toggles go out as "1" or "0" strings, like the sheet's own *Active fields.
        /// </summary>
        string Active(string name) => lstTeamItem.First(i => i.FieldName == name).IsChecked ? "1" : "0";

        void Save()
        {
            if (string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                return;
            }
            // With no badge an empty string is sent.
            string badge = CaptureImage != null ? clsCommon.BitMapToString(CaptureImage) : "";
            clsCommon.ShowLoader(Activity, "Processing...");
            // The create answer goes through ShowSaved, which keeps the new sheet, so the next
            // Save updates it.
            if (sheet == null)
                new clsCreateTeamSheet(this).callCreateTeamSheet(Value("Team Name"), Active("Team Name"), badge, Active("Team Badge"), Value("Manager"), Active("Manager"),
                    Value("Home Address"), Active("Home Address"), Value("Other Info"), Active("Other Info"));
            else
                new clsUpdateTeamSheet(this).callUpdateTeamSheet(Value("Team Name"), Active("Team Name"), badge, Active("Team Badge"), Value("Manager"), Active("Manager"),
                    Value("Home Address"), Active("Home Address"), Value("Other Info"), Active("Other Info"), sheet.teamSheetID);
        }

        // Players and subs are sent with the sheet's id, so the sheet is saved first.
        bool Saved()
        {
            if (sheet == null)
                clsCommon.ShowAlert(Activity, "Please save your team sheet first.", clsMessage.CALDAVIO_head_popup);
            return sheet != null;
        }

        public void AddPlayerBtnClick()
        {
            if (!Saved())
                return;
            // Example: players at 7 to 9 count 3. At MaxPlayers no row is added.
            if (dragEnd - dragStart + 1 >= TeamSheetFragment.MaxPlayers)
            {
                clsCommon.ShowAlert(Activity, "Maximum number of items reached.", clsMessage.CALDAVIO_head_popup);
                return;
            }
            // The new row goes right after the last player, before the Subs header, and widens the
            // drag range to include it. It has Id 0, so nothing is sent until its name is entered.
            items.Insert(++dragEnd, new TeamItem { IsPlayer = true, FieldName = "Player Name", IsChecked = true });
            adapter.updateValue(items, dragStart, dragEnd);
        }

        public void EditBtnClick(int position)
        {
            TeamItem item = lstTeamItem[position];
            // The input box trims, so a blank entry arrives as an empty string.
            GraphicFragment.AskText(Activity, item.FieldName, item.FieldValue, text =>
            {
                // Team fields change only on screen here; they reach the server with Save.
                if (!item.IsPlayer && !item.IsSub)
                {
                    item.FieldValue = text;
                    adapter.NotifyDataSetChanged();
                }
                else if (text != "" && Saved())
                {
                    // Reached only for a non-blank name on a saved sheet. Id 0 marks a row not yet
                    // added, so that row is added rather than updated.
                    clsCommon.ShowLoader(Activity, "Processing...");
                    int active = item.IsChecked ? 1 : 0;
                    if (item.IsPlayer && item.Id == 0) new clsAddPlayer(this).callAddPlayer(sheet.teamSheetID, text, active);
                    else if (item.IsPlayer) new clsUpdatePlayer(this).callUpdatePlayer(sheet.teamSheetID, text, active, item.Id);
                    else if (item.Id == 0) new clsAddSub(this).callAddSub(sheet.teamSheetID, text, active);
                    else new clsUpdateSub(this).callUpdateSub(sheet.teamSheetID, text, active, item.Id);
                }
            });
        }

        public void ToggleOnOff(int position, bool isOn)
        {
            TeamItem item = lstTeamItem[position];
            // Team fields and rows not yet added have Id 0 and send nothing here.
            if (item.Id == 0 || sheet == null)
                return;
            clsCommon.ShowLoader(Activity, "Processing...");
            // The current name goes with the new state, as the update request carries both.
            if (item.IsPlayer) new clsUpdatePlayer(this).callUpdatePlayer(sheet.teamSheetID, item.FieldValue, isOn ? 1 : 0, item.Id);
            else new clsUpdateSub(this).callUpdateSub(sheet.teamSheetID, item.FieldValue, isOn ? 1 : 0, item.Id);
        }

        public void DeletePlayerBtnClick(int position)
        {
            clsCommon.ShowLoader(Activity, "Processing...");
            // The row's server id is what gets deleted; the answer rebuilds every row.
            new clsDeletePlayer(this).callDeletePlayer(sheet.teamSheetID, lstTeamItem[position].Id);
        }

        public void DeleteSubBtnClick(int position)
        {
            clsCommon.ShowLoader(Activity, "Processing...");
            new clsDeleteSub(this).callDeleteSub(sheet.teamSheetID, lstTeamItem[position].Id);
        }

        public void TeamBadgeEditBtnClick()
        {
            // The picked image reaches UpdateUI because this screen is the active fragment.
            ChooseBackgroundFragment.OpenGallery(Activity);
        }

        /// <summary>
        /// The picked team badge, shown in its row and sent with the next Save.
        /// </summary>
        public void UpdateUI(Bitmap bitmap)
        {
            if (bitmap == null)
                return;
            CaptureImage = bitmap;
            // The rows are redrawn; the badge is sent only with the next Save.
            adapter.NotifyDataSetChanged();
        }

        public void OnStartDrag(RecyclerView.ViewHolder viewHolder)
        {
            itemTouchHelper.StartDrag(viewHolder);
        }

        void ShowSaved(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
            clsCommon.HideLoader();
            // The first sheet of the answer is shown; a null answer or an empty list keeps the
            // sheet already held.
            Show(objResponseData?.teamSheets?.FirstOrDefault());
        }

        /// <summary>
        /// Shared by every failed request: closes the loader and shows the time-out alert.
        /// </summary>
        void Failed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void GetTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);

        // Also the answer when no sheet is saved yet ("No saved Team Sheet Found"): the rows stay empty.
        public void GetTeamSheetFailed() => clsCommon.HideLoader();

        public void CreateTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void CreateTeamSheetFailed() => Failed();

        /// <summary>
        /// The update's answer carries a single sheet rather than a list.
        /// </summary>
        public void UpdateTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseDataAfterUpdate objResponseData)
        {
            clsCommon.HideLoader();
            Show(objResponseData?.teamSheet);
        }

        public void UpdateTeamSheetFailed() => Failed();
        public void AddPlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void AddPlayerFailed() => Failed();
        public void AddSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void AddSubFailed() => Failed();
        public void UpdatePlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
            // While renames from a reorder are queued, each answer sends the next one. Only the
            // last answer, or the answer to a single edit or toggle, rebuilds the rows.
            if (!StoreNextPlayer())
                ShowSaved(objResponseData);
        }

        public void UpdatePlayerFailed() => Failed();
        public void UpdateSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void UpdateSubFailed() => Failed();
        /// <summary>
        /// Each reply below carries the whole sheet and rebuilds every row, so deleting a sub
        /// brings back the blank row while there is room.
        /// </summary>
        public void DeletePlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void DeletePlayerFailed() => Failed();
        public void DeleteSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData) => ShowSaved(objResponseData);
        public void DeleteSubFailed() => Failed();
    }
}
