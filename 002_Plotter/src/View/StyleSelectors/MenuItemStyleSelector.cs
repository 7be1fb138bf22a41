/*
 * Chooses a menu item's style by view model type. Plain dropdown items get DefaultStyle, checkable
 * ones get CheckBoxStyle, and any other type throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Plotter.ViewModel.DropdownMenu;

namespace Plotter.View.StyleSelectors;

internal class MenuItemStyleSelector : StyleSelector
{
    public Style DefaultStyle { get; set; }
    public Style CheckBoxStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // Arms are tested in order, so the first matching type wins.
        return item switch
        {
            DropdownMenuItemViewModel => DefaultStyle,
            CheckableDropdownMenuItemViewModel => CheckBoxStyle,
            _ => throw new InvalidOperationException("Unknown type: " + item.GetType().Name)
        };
    }
}
