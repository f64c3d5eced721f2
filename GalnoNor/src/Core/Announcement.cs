using System;
using SQLite;

namespace GalnoNor.Core
{
    public class Announcement
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public int _Group { get; set; }

        public int _Category { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public string Image { get; set; }

        public string Video { get; set; }

        public byte Level { get; set; }

        public string Visibility { get; set; }

        public DateTime PublishingTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public DateTime CreationTime { get; set; }
    }
}
