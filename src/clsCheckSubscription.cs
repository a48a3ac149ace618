namespace CALDAVIO
{
    public class clsCheckSubscription
    {
        public clsCheckSubscription(HomeFragment obj)
        {
        }

        public void callCheckSubscription()
        {
        }
    }

    public class CheckSubscriptionResponse
    {
        public UserSubscription userSubscriptions { get; set; }
    }

    public class UserSubscription
    {
        public int remainDays { get; set; }

        public string stype { get; set; }
    }
}
