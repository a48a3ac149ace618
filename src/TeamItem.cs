namespace CALDAVIO
{
    public class TeamItem
    {
        public string FiledName { get; set; }

        public string FiledValue { get; set; }

        public bool IsChecked { get; set; }

        public bool IsPlayer { get; set; }

        public bool IsSub { get; set; }

        public bool IsHeader { get; set; }

        public bool IsTeamBadge { get; set; }
    }
}
