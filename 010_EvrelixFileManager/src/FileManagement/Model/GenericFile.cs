/*
 * Records a file name and file type that belong to a trial; the public constructor requires a
 * non-null trial, and the private parameterless one serves Entity Framework.
 */
using Evrelix.FileManager.FileManagement.Enums;
using Microsoft.EntityFrameworkCore;
using System;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class GenericFile
    {
        public int GenericFileId { get; private set; }
        public string FileName { get; private set; }
        public FileType FileType { get; private set; }

        public Trial Trial { get; private set; }

        private GenericFile() { }

        public GenericFile(Trial trial, string fileName, FileType fileType)
        {
            this.FileName = fileName;
            this.FileType = fileType;

            // Only the trial is checked; the name and type are stored as given.
            this.Trial = trial ?? throw new ArgumentNullException(nameof(trial));
        }
    }
}
