namespace CALDAVIO
{
    public class clsBuySubscription
    {
        public clsBuySubscription(HomeFragment obj)
        {
        }

        public clsBuySubscription(UpgradeFragment obj)
        {
        }

        public clsBuySubscription(UpdateFinalFragment obj)
        {
        }

        public void callBuySubscription(string stype, string days)
        {
        }
    }

    public class BuySubscriptionResponse
    {
    }
}
