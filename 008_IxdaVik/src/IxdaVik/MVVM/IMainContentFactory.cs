/*
 * Factory interface whose single method returns an IContent for main content.
 */
namespace IxdaVik.MVVM
{
    public interface IMainContentFactory
    {
        IContent CreateMainContentViewModel();
    }
}
