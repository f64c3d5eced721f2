namespace GalnoNor.Core
{
    public class Member
    {
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public sbyte Level { get; set; }

        public string Banned { get; set; }

        public string Certificated { get; set; }

        public string email { get; set; }

        public string Gender { get; set; }

        public string GSM { get; set; }

        public string Password { get; set; }
    }
}
