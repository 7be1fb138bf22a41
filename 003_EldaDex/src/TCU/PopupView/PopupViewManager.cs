namespace EldaDex.TCU.PopupView;

/// <summary>
/// Shows a popup for a view model of type <typeparamref name="T"/> until <see cref="Close"/> is called.
/// </summary>
public abstract class PopupViewManager<T>
{
    public abstract void Close();
}
