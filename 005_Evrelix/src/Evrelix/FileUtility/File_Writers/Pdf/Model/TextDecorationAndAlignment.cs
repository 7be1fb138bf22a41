namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

/// <summary>
/// Values are bit flags and can be combined, as in Bold | Italic.
/// </summary>
[Flags]
public enum TextDecoration
{
  None = 0,
  /// <summary>
  /// Bold text.
  /// </summary>
  Bold = 1,
  /// <summary>
  /// Underlined text.
  /// </summary>
  Underline = 2,
  /// <summary>
  /// Italicized text.
  /// </summary>
  Italic = 4,
}

public enum TextAlignment
{
  /// <summary>
  /// Left aligned.
  /// </summary>
  Left,
  /// <summary>
  /// Right aligned.
  /// </summary>
  Right,
  /// <summary>
  /// Centered.
  /// </summary>
  Center,
  /// <summary>
  /// Justified.
  /// </summary>
  Justify
}
