/*
 * The states a dimension label can be in; only NORMAL exists.
 */
namespace Walkthrough2D
{
    public enum DimensionState
    {
        NORMAL
    }
}
