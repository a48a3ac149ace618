namespace CALDAVIO
{
    public class clsLoginVerify
    {
        public clsLoginVerify(string loginToken, HomeFragment obj)
        {
        }

        public void callLoginVerifyAPI()
        {
        }
    }

    public class LoginVerifyResponseData
    {
        public string status { get; set; }
    }
}
