using System;
using SQLite;

namespace GalnoNor.Models
{
    /// <summary>
    /// The server clock at sign-in; ServerTimeDiff is phone time minus server time.
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// Always 1, so saving replaces the previous row.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; } = 1;

        public DateTime ServerTime { get; set; }

        public TimeSpan ServerTimeDiff { get; set; }
    }
}
