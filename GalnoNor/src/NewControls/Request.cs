using System.Collections.Generic;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// A package for the server. Container is kept as the very dictionary passed in, because
    /// callers change its entries between sends; Postman serializes it at send time.
    /// </summary>
    public class Request
    {
        public Request(int command, Dictionary<string, object> container)
        {
            Command = command;
            Container = container;
        }

        public int Command { get; set; }

        /// <summary>
        /// Set by Postman when the package is sent.
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// The send time, yyyy-MM-ddTHH:mm:ss, set by Postman.
        /// </summary>
        public string Seal { get; set; }

        public Dictionary<string, object> Container { get; set; }
    }
}
