/*
 * Builds an icon path by looking up the key's file name and falling back to DefaultFileName when
 * it has none. It then joins the base path, the normal or alternate prefix, that name and ".png".
 * Subclasses supply every part.
 */
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.Converters
{
    internal abstract class ImagePathConverter<T>
    {
        protected abstract string ImageFileNamePrefix { get; }
        protected abstract string AltImageFileNamePrefix { get; }

        protected abstract Dictionary<T, string> FileNames { get; }

        protected abstract string DefaultFileName { get; }

        protected virtual string BaseImagePath { get; } = "/Evrelix.Masterbridge;component/Images/SensorIcons48/";

        public string GetImagePath(T type, bool alt = false)
        {
            var fileName = FileNames.ContainsKey(type) ? FileNames[type] : DefaultFileName;
            // For example, prefix "48_" and name "moxy" give "48_moxy.png", which is appended to
            // BaseImagePath.
            var imageFile = (alt ? AltImageFileNamePrefix : ImageFileNamePrefix) + fileName + ".png";
            return BaseImagePath + imageFile;
        }
    }
}
