/*
 * Enum of the three alignments Left, Right and Center.
 */
namespace IxdaVik.UserControls
{
    public enum PopupAlignment
    {
        Left,
        Right,
        Center
    }
}
