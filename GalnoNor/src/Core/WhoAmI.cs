namespace GalnoNor.Core
{
    /// <summary>
    /// Another member's About record, as the server finds it.
    /// </summary>
    public class WhoAmI
    {
        public string Image { get; set; }

        public string Info { get; set; }
    }
}
