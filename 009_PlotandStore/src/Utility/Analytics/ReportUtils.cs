/*
 * Supplies report logo images; each GetLogoImage call returns a new blank image model.
 */
using Plot_and_Store.Model.Analytics;
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Plot_and_Store.Utility.Analytics
{
    public class ReportUtils
    {
        public static ImageModel GetLogoImage()
        {
            return new BlankImageModel();
        }
    }

}
