/*
 * Uploads an image as multipart form data, together with the saved user id, the apikey and a
 * position, to updateUserAdPosition. Only failures are reported back: to ManageProfileFragment or
 * SettingsFragment, matched by exact type.
 */
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using CALDAVIO.Fragments;
using System;
using System.Net.Http;
using System.Text;

namespace CALDAVIO.Helper
{
    public class clsUpdateUserAdPosition
    {
        Fragment objViewController;
        private string pos;
        private byte[] file_bytes;
        private string imageName;

        public clsUpdateUserAdPosition(Fragment obj, string position, byte[] imageByte, string _imageName)
        {
            objViewController = obj;
            pos = position;
            file_bytes = imageByte;
            imageName = _imageName;
        }

        /// <summary>
        /// async void, so the caller cannot await it. It returns at the first await, and every
        /// exception is caught inside.
        /// </summary>
        public async void callUpdateUserAdPosition()
        {

            try
            {
                using HttpClient httpClient = new HttpClient();
                using MultipartFormDataContent form = new MultipartFormDataContent();

                string userId = clsCommon.GetString(clsCommon.UserIDString);

                form.Add(new StringContent(clsCommon.GetString(clsCommon.UserIDString)), "userId");
                form.Add(new StringContent(clsCommon.APIKEY), "apikey");
                form.Add(new StringContent(pos), "position");

                // The image goes in as a file part named "image" under the given file name. A null
                // byte array throws here and leads to the failure callback.
                form.Add(new ByteArrayContent(file_bytes, 0, file_bytes.Length), "image", imageName);

                using var response = await httpClient.PostAsync(clsCommon.Base_URL + "updateUserAdPosition", form);
                // Throws for any status outside 2xx, which routes a server error to the failure
                // callback.
                response.EnsureSuccessStatusCode();
                httpClient.Dispose();
                string responseText = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception)
            {
                if (objViewController.GetType() == typeof(ManageProfileFragment))
                {
                    (objViewController as ManageProfileFragment).UpdateProfileFailed();
                }
                else if (objViewController.GetType() == typeof(SettingsFragment))
                {
                    (objViewController as SettingsFragment).UpdateProfileFailed();
                }
            }
        }

    }
}
