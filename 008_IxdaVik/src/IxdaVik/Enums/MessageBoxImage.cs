/*
 * Enum of five values: Warning, Question, Information, Error and None.
 */
namespace IxdaVik.Enums
{
    public enum MessageBoxImage
    {
        Warning,
        Question,
        Information,
        Error,
        None
    }
}
