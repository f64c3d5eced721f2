using SQLite;

namespace GalnoNor.Core
{
    public class SocialNetwork
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public int _Member { get; set; }

        public string SocialNetwork_1 { get; set; }

        public string SocialNetwork_2 { get; set; }

        public string SocialNetwork_3 { get; set; }

        public string SocialNetwork_4 { get; set; }

        public string SocialNetwork_5 { get; set; }

        public string WebPage { get; set; }
    }
}
