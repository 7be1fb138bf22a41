/*
 * Empty view-model base that only inherits property change notification.
 */
namespace IxdaVik.BaseClasses;
public class ButtonPanelViewModelBase : PropertyChangedBase
{
}
