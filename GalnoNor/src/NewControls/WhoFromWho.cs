/*
 * Two values pairing Member and Owner, one in each order.
 */
namespace GalnoNor.NewControls
{
    public enum WhoFromWho
    {
        Member_Owner,
        Owner_Member
    }
}
