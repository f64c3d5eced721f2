using SQLite;

namespace GalnoNor.Core
{
    /// <summary>
    /// The signed-in user's own WhoAmI record, kept locally.
    /// </summary>
    public class About
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public string Info { get; set; }

        public string Image { get; set; }
    }
}
