/*
 * Converts a System.Drawing color to a MigraDoc color, carrying alpha, red, green and blue over
 * unchanged.
 */
#region

using MigraDocCore.DocumentObjectModel;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf;

internal static class ColorExtensions
{
  public static Color ToPdfSharpColor(this System.Drawing.Color color)
  {
    return new Color(color.A, color.R, color.G, color.B);
  }
}
