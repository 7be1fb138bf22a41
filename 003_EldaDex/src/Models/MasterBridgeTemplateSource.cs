using System.Windows;
using IxdaVik.MVVM.Overlay;

namespace EldaDex.Models;

/// <summary>
/// A template source for the master bridge.
/// </summary>
/// <typeparam name="TTemplateViewModel">The view-model type the template is for.</typeparam>
public class MasterBridgeTemplateSource<TTemplateViewModel> : ITemplateSource
{
    #region Constructors

    /// <summary>
    /// Instantiate an instance of the <see cref="MasterBridgeTemplateSource{TTemplateViewModel}"/> object.
    /// </summary>
    /// <param name="dataTemplate">The data template to give to the data-template overlay.</param>
    public MasterBridgeTemplateSource(DataTemplate dataTemplate)
    {
        _dataTemplate = dataTemplate;
    }

    #endregion //Constructors

    #region Methods

    /// <summary>
    /// Gets the data template given in the constructor.
    /// </summary>
    /// <param name="item">The (unused) data item from the data-template overlay.</param>
    public DataTemplate? GetTemplate(object item)
    {
        // The same template is returned for every item; IsTemplateFor decides which items it
        // applies to.
        return _dataTemplate;
    }

    /// <summary>
    /// Determines whether an item is of the required type for this template.
    /// </summary>
    /// <param name="item">The data item (most commonly a view-model object) to check.</param>
    public bool IsTemplateFor(object item)
    {
        // Matches the exact type and any subtype or implementing type; null never matches.
        return item is TTemplateViewModel;
    }

    #endregion //Methods

    #region Fields

    //source data template
    private DataTemplate _dataTemplate;

    #endregion //Fields
}
