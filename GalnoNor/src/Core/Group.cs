using SQLite;

namespace GalnoNor.Core
{
    public class Group
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public string Name { get; set; }
    }
}
