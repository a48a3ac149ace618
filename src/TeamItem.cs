namespace CALDAVIO
{
    public class TeamItem
    {
        public string FieldName { get; set; }

        public string FieldValue { get; set; }

        public bool IsChecked { get; set; }

        public bool IsPlayer { get; set; }

        public bool IsSub { get; set; }

        public bool IsHeader { get; set; }

        public bool IsTeamBadge { get; set; }

        // The saved player's or sub's id; 0 for a row not saved yet.
        public int Id { get; set; }
    }
}
