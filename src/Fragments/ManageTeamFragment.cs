using System.Collections.Generic;
using Android.Graphics;
using AndroidX.Fragment.App;
using CALDAVIO.Helper;

namespace CALDAVIO.Fragments
{
    public class ManageTeamFragment : Fragment
    {
        public Bitmap CaptureImage { get; set; }

        public List<TeamItem> lstTeamItem { get; set; }

        public void UpdateUI(Bitmap bitmap)
        {
        }

        public void GetTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void GetTeamSheetFailed()
        {
        }

        public void CreateTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void CreateTeamSheetFailed()
        {
        }

        public void UpdateTeamSheetReturn(clsGetTeamSheet.GetTeamSheetResponseDataAfterUpdate objResponseData)
        {
        }

        public void UpdateTeamSheetFailed()
        {
        }

        public void AddPlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void AddPlayerFailed()
        {
        }

        public void AddSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void AddSubFailed()
        {
        }

        public void UpdatePlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void UpdatePlayerFailed()
        {
        }

        public void UpdateSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void UpdateSubFailed()
        {
        }

        public void DeletePlayerReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void DeletePlayerFailed()
        {
        }

        public void DeleteSubReturn(clsGetTeamSheet.GetTeamSheetResponseData objResponseData)
        {
        }

        public void DeleteSubFailed()
        {
        }

        public void AddPlayerBtnClick()
        {
        }

        public void TeamBadgeEditBtnClick()
        {
        }

        public void DeletePlayerBtnClick(int position)
        {
        }

        public void DeleteSubBtnClick(int position)
        {
        }

        public void EditBtnClick(int position)
        {
        }

        public void ToggoleOnOff(int position, bool isOn)
        {
        }
    }
}
