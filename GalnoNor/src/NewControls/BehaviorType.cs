/*
 * Names the two modes, adding or updating, that a caller can choose.
 */
namespace GalnoNor.NewControls
{
    public enum BehaviorType
    {
        Add,
        Update
    }
}
