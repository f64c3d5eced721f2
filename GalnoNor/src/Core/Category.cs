using SQLite;

namespace GalnoNor.Core
{
    public class Category
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public int _Parent { get; set; }

        public string Name { get; set; }

        public int Index { get; set; }

        public string Visibility { get; set; }
    }
}
