namespace GalnoNor.Core
{
    /// <summary>
    /// A member's link to a group; _Parent is the group id.
    /// </summary>
    public class MemberGroup
    {
        public int _Parent { get; set; }
    }
}
