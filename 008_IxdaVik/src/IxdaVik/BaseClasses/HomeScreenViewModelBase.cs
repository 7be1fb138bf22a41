/*
 * Supplies four title and description pairs for a home screen. Each is a bindable string that
 * starts with placeholder text and raises PropertyChanged when set to a different value.
 */
namespace IxdaVik.BaseClasses;

public class HomeScreenViewModelBase : PropertyChangedBase
{
    private string _title1 = null!;
    private string _title2 = null!;
    private string _title3 = null!;
    private string _title4 = null!;
    private string _description1 = null!;
    private string _description2 = null!;
    private string _description3 = null!;
    private string _description4 = null!;
    #region Constructors

    /// <summary>
    /// Writes the backing fields directly, so construction raises no notifications. The
    /// placeholders stay until a caller replaces them through the properties.
    /// </summary>
    public HomeScreenViewModelBase()
    {
        _title1 = "Title 1";
        _title2 = "Title 2";
        _title3 = "Title 3";
        _title4 = "Title 4";
        _description1 = "Text to describe Title 1";
        _description2 = "Text to describe Title 2";
        _description3 = "Text to describe Title 3";
        _description4 = "Text to describe Title 4";
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Each of the eight properties follows this pattern: SetProperty assigns and notifies only
    /// when the new string differs by default equality, so setting the same text again raises
    /// nothing.
    /// </summary>
    public string Title1
    {
        get => _title1;
        set => SetProperty(ref _title1, value);
    }

    public string Title2
    {
        get => _title2;
        set => SetProperty(ref _title2, value);
    }

    public string Title3
    {
        get => _title3;
        set => SetProperty(ref _title3, value);
    }

    public string Title4
    {
        get => _title4;
        set => SetProperty(ref _title4, value);
    }

    public string Description1
    {
        get => _description1;
        set => SetProperty(ref _description1, value);
    }

    public string Description2
    {
        get => _description2;
        set => SetProperty(ref _description2, value);
    }

    public string Description3
    {
        get => _description3;
        set => SetProperty(ref _description3, value);
    }

    public string Description4
    {
        get => _description4;
        set => SetProperty(ref _description4, value);
    }

    #endregion
}
