namespace CALDAVIO
{
    public class clsFavLeague
    {
        public clsFavLeague(SelectLeagueFragment obj)
        {
        }

        public void callFavLeague(string leagueId, string isFav)
        {
        }
    }

    public class UpdateUserFavResponseData
    {
    }
}
