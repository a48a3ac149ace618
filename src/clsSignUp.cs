/*
 * Registers a new account with a username, email and password and reports the reply to the sign-up
 * screen. The constructor only stores the values. callSignUp posts them, and
 * GetSignUpCompletedMethod parses SignUpResponseData or reports a failure.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsSignUp
    {
        private string UserName, Email, Password;
        private SignUpActivity objSignUp;

        /// <summary>
        /// Nothing is saved locally here, unlike in the login constructors.
        /// </summary>
        public clsSignUp(string _username, string _email, string _password, SignUpActivity _objSignUp)
        {
            UserName = _username;
            Email = _email;
            Password = _password;
            objSignUp = _objSignUp;
        }

        public void callSignUp()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "createUser");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                // All three values are posted as given, with no local validation.
                nameValueCollection["email"] = Email;
                nameValueCollection["username"] = UserName;
                nameValueCollection["password"] = Password;
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetSignUpCompletedMethod);
                webClient = null;
            }
            catch
            {
                objSignUp.SignUpFailed();
            }
        }

        private void GetSignUpCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // e.Result throws on a failed transfer, sending control to the catch.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    SignUpResponseData myresult = JsonConvert.DeserializeObject<SignUpResponseData>(strResult);
                    resultBytes = null;
                    objSignUp.SignUpReturn(myresult);
                }
                else
                {
                    // A missing reply and any exception both give SignUpFailedSomethingWentWrong,
                    // while errors before the request starts give SignUpFailed. The screen
                    // therefore receives two distinct failure callbacks for the two stages.
                    objSignUp.SignUpFailedSomethingWentWrong();
                }
            }
            catch (Exception)
            {
                objSignUp.SignUpFailedSomethingWentWrong();
            }
        }


      
    }

    /// <summary>
    /// status is an integer; a non-numeric status makes parsing throw and ends in
    /// SignUpFailedSomethingWentWrong.
    /// </summary>
    public class SignUpResponseData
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
    }
}
