namespace GalnoNor.Core
{
    /// <summary>
    /// A membership request; Password is already the MD5 fingerprint.
    /// </summary>
    public class Recourse
    {
        public int _Id { get; set; }

        public string GSM { get; set; }

        public string email { get; set; }

        public string Gender { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
    }
}
