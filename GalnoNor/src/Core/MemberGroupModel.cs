namespace GalnoNor.Core
{
    /// <summary>
    /// A member-group row listed by group, carrying the member's name.
    /// </summary>
    public class MemberGroupModel
    {
        public string Name { get; set; }
    }
}
