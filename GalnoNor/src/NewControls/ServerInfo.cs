using System.Collections.Generic;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Where Postman posts packages: the script URL, the form field that carries the JSON package
    /// and any extra form fields sent with it.
    /// </summary>
    public class ServerInfo
    {
        public List<KeyValuePair<string, string>> ExtraKeys { get; set; }

        public string APP_SERVER_SCRIPT_PATH { get; set; }

        public string POST_METHOD_JSON_PACK { get; set; }
    }
}
