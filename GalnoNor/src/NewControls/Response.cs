using Newtonsoft.Json.Linq;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// The server's answer. Result 0 is success; Cuid is the id of a created row; Container is
    /// an array of rows for lists and an object otherwise.
    /// </summary>
    public class Response
    {
        public int Command { get; set; }

        public int Result { get; set; }

        public int AffectedRows { get; set; }

        public int Cuid { get; set; }

        public int Sequence { get; set; }

        public string Seal { get; set; }

        public JToken Container { get; set; }
    }
}
