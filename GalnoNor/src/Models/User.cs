using SQLite;

namespace GalnoNor.Models
{
    /// <summary>
    /// The one signed-in user kept in the local database. Level: -1 owner, 0 anonymous, 1 member.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Always 1, so saving a user replaces the previous one.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; } = 1;

        public string SessionKey { get; set; }

        public string Certificated { get; set; }

        public string Name { get; set; }

        public string GSM { get; set; }

        public string email { get; set; }

        public string Gender { get; set; }

        public sbyte? Level { get; set; }

        public string License { get; set; }

        public int MemberId { get; set; }

        public string Password { get; set; }

        public string Euid { get; set; }
    }
}
