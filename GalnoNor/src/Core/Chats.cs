using SQLite;

namespace GalnoNor.Core
{
    /// <summary>
    /// A row of the conversation list; SendTime stays text here.
    /// </summary>
    public class Chats
    {
        [PrimaryKey]
        public int _Id { get; set; }

        public string Image { get; set; }

        public string Name { get; set; }

        public string SendTime { get; set; }

        public string Status { get; set; }

        public string Text { get; set; }

        public int MesajId { get; set; }
    }
}
