using System.Collections.Generic;

namespace CALDAVIO
{
    public class clsBanner
    {
        public clsBanner(HomeFragment obj)
        {
        }

        public void callHomebgs()
        {
        }
    }

    public class HomebgResponseData
    {
        public List<Homebg> Homebgs { get; set; }
    }

    public class Homebg
    {
    }
}
