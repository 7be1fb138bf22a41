/*
 * Extension methods that attach files to a database trial. AddShpfModel rebuilds each component
 * into an immutable database component through a file-component wrapper. It then registers the
 * file with those components and all their channels flattened into one sequence.
 */
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using System.Collections.Generic;
using System.Linq;

namespace EldaDex.FileManagement.Database
{
    internal static class TrialExtensions
    {
        public static ShpfFile AddShpfModel(this Trial trial, IEnumerable<IFileComponent> components, ApplicationVersion applicationVersion, string fileName)
        {
            var modelComponents = new List<Component>();
            // The foreach cast requires every component to be a MasterBridgeComponent; any other
            // implementation throws InvalidCastException.
            foreach (EldaDex.Models.MasterBridgeComponent component in components)
            {
                modelComponents.Add(BuilderUtility.InformationTransfer(new FileComponentWrapper(component), new Component.DbComponentBuilder()).BuildImmutable());
            }
            return trial.AddShpfFile(fileName, applicationVersion, modelComponents, modelComponents.SelectMany(comp => comp.Channels));
        }

        public static GenericFile AddGenericFile(this Trial trial, string fileName, Evrelix.FileManager.FileManagement.Enums.FileType fileType)
        {
            return trial.AddGenericFile(fileName, fileType);
        }
    }
}
