namespace GalnoNor.Helpers
{
    /// <summary>
    /// Values match User.Level: Owner -1, Anonymous 0, Member 1, so Owner sorts below Anonymous.
    /// </summary>
    public enum MemberLevel
    {
        Owner = -1,
        Anonymous = 0,
        Member = 1
    }
}
