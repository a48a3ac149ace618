/*
 * Sends a login request for either a username and password or a social sign-in, and reports the
 * reply to the screen that started it. One constructor serves the login screen with credentials
 * and the other serves the landing screen with profile data. Both save their values through
 * clsCommon.SaveString before any request is made. callLogin builds the form from whichever fields
 * are non-null and posts it asynchronously. GetLoginCompletedMethod then parses LoginResponseData
 * and calls the matching return or failure method on the stored screen.
 */
using Android.Content;
using Java.IO;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsLogin
    {
        /// <summary>
        /// Each constructor fills only its own group of these fields, leaving the other group null;
        /// callLogin relies on those nulls to decide which form keys to send.
        /// </summary>
        private string UserName, Password, loginType, token, name, email, birthdate, age, gender, location, profilePic, userNameSocial, socialUserId;
        private LoginActivity objLogin;
        private LandingActivity objLanding;
        /// <summary>
        /// The username and password are stored through clsCommon.SaveString as soon as the object
        /// is built, before the server has accepted them.
        /// </summary>
        public clsLogin(string _username, string _password, LoginActivity _objLogin)
        {
            UserName = _username;
            Password = _password;
            objLogin = _objLogin;
            clsCommon.SaveString("UserName", UserName);
            clsCommon.SaveString("Password", Password);
        }

        /// <summary>
        /// Stores eleven social profile values and saves each under its own key. The LoginActivity
        /// field stays null, so results go to the landing screen.
        /// </summary>
        public clsLogin(string _loginType, string _token, string _name, string _email, string _birthdate, string _age, string _gender, string _location, string _profilePic, string _userName, string _socialUserId, LandingActivity _objLanding)
        {
            loginType = _loginType;
            token = _token;
            name = _name;
            email = _email;
            birthdate = _birthdate;
            age = _age;
            gender = _gender;
            location = _location;
            profilePic = _profilePic;
            userNameSocial = _userName;
            socialUserId = _socialUserId;
            objLanding = _objLanding;

            clsCommon.SaveString("loginType", loginType);
            clsCommon.SaveString("Token", token);
            clsCommon.SaveString("Name", name);
            clsCommon.SaveString("Email", email);
            clsCommon.SaveString("Birthdate", birthdate);
            clsCommon.SaveString("Age", age);
            clsCommon.SaveString("Gender", gender);
            clsCommon.SaveString("Location", location);
            clsCommon.SaveString("profilePic", profilePic);
            clsCommon.SaveString("userNameSocial", userNameSocial);
            clsCommon.SaveString("socialUserId", socialUserId);
        }

        public void callLogin()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "login");

                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;
                // deviceType is sent as the fixed value 1 on every call.
                nameValueCollection["deviceType"] = "1";
                // Both udid and token are taken from the stored DEVICE_TOKEN value. The token
                // passed to the social constructor is saved under Token, but it is not what goes
                // into the token field.
                nameValueCollection["udid"] = clsCommon.GetString(clsCommon.DEVICE_TOKEN);
                var serToken = clsCommon.GetString(clsCommon.DEVICE_TOKEN);

                // Each field below is added only when non-null. A password login therefore sends
                // username and password, while a social login sends the profile keys.
                if (UserName != null)
                {
                    nameValueCollection["username"] = UserName;
                }
                if (Password != null)
                {
                    nameValueCollection["password"] = Password;
                }
                if (loginType != null)
                {
                    nameValueCollection["loginType"] = loginType;
                }
                if (serToken != null)
                {
                    nameValueCollection["token"] = serToken;
                }
                if (name != null)
                {
                    nameValueCollection["name"] = name;
                }
                if (email != null)
                {
                    nameValueCollection["email"] = email;
                }
                // userNameSocial also writes the username key, replacing any earlier value. Given
                // the two constructors, only one of the two is set on an instance.
                if (userNameSocial != null)
                {
                    nameValueCollection["username"] = userNameSocial;
                }
                if (birthdate != null)
                {
                    nameValueCollection["birthdate"] = birthdate;
                }
                if (age != null)
                {
                    nameValueCollection["age"] = age;
                }
                if (gender != null)
                {
                    nameValueCollection["gender"] = gender;
                }
                if (location != null)
                {
                    nameValueCollection["location"] = location;
                }
                // The profile picture goes out under the key profilePicture.
                if (profilePic != null)
                {
                    nameValueCollection["profilePicture"] = profilePic;
                }
                if (socialUserId != null)
                {
                    nameValueCollection["socialUserId"] = socialUserId;
                }

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetLoginCompletedMethod);
                webClient = null;
            }
            catch (Exception)
            {
                // Handles errors while building or starting the request: the login screen gets
                // LoginFailedNotFound and the landing screen gets LoginFailed.
                if (objLogin != null)
                {
                    objLogin.LoginFailedNotFound();
                }
                else
                {
                    objLanding.LoginFailed();
                }
            }
        }

        private void GetLoginCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // e.Result throws on a failed or cancelled transfer, which moves control to the
                // catch below.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // There is no [] check here. The reply is parsed straight into status, msg and
                    // user, and passed whole to the screen.
                    LoginResponseData loginresult = JsonConvert.DeserializeObject<LoginResponseData>(strResult);
                    resultBytes = null;

                    if (objLogin != null)
                    {
                        objLogin.LoginReturn(loginresult);
                    }
                    else
                    {
                        objLanding.LoginReturn(loginresult);
                    }
                }
                else
                {
                    if (objLogin != null)
                    {
                        objLogin.LoginFailedNotFound();
                    }
                    else
                    {
                        objLanding.LoginFailed();
                    }
                }
            }
            catch (Exception)
            {
                // In this catch the landing screen gets LoginFailedNotFound, whereas the other two
                // failure paths call its LoginFailed.
                if (objLogin != null)
                {
                    objLogin.LoginFailedNotFound();
                }
                else
                {
                    objLanding.LoginFailedNotFound();
                }
            }
        }
    }

    /// <summary>
    /// Root of the login reply; user is left null when the key is missing.
    /// </summary>
    public class LoginResponseData
    {
        public int status
        {
            get;
            set;
        }
        public string msg
        {
            get;
            set;
        }
        public User user
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Every field is a string, so ids, flags and ages arrive as text and need parsing where used.
    /// </summary>
    public class User
    {
        public string userId { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string isActive { get; set; }
        public string activationCode { get; set; }
        public string role { get; set; }
        public string createdDate { get; set; }
        public string caldavioBranding { get; set; }
        public string adverts { get; set; }
        public string twinterHandle { get; set; }
        public string loginType { get; set; }
        public string token { get; set; }
        public string birthdate { get; set; }
        public string age { get; set; }
        public string gender { get; set; }
        public string profilePicture { get; set; }
        public string location { get; set; }
        public string name { get; set; }
        public string socialUserId { get; set; }
        public string loginToken { get; set; }
        public string adPosition1 { get; set; }
        public string adPosition2 { get; set; }
        public string adPosition3 { get; set; }
    }
}
