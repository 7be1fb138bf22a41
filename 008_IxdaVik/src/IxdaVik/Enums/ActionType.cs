/*
 * Enum with two values, naming an add or a remove.
 */
namespace IxdaVik.Enums
{
    public enum ActionType
    {
        Add,
        Remove
    }
}
