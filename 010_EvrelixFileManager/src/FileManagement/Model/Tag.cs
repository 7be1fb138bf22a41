/*
 * Holds a typed, named tag that can be attached to trials and records when it was last used. Only
 * UpdateName checks the name, and LastUsedDate stays null when the constructor is told not to use
 * the current time.
 */
using Evrelix.FileManager.FileManagement.Enums;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
using static FileReader.Shpf.Models.FileData.ShpfComponentData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class Tag : Evrelix.FileManager.Model.EfModelBase
    {
        public int TagId { get; private set; }
        public global::FileReader.Other.Tags.TagType Type { get; set; }
        public string Name { get; private set; }
        public DateTime? LastUsedDate { get; set; }

        private HashSet<Trial> _trials;
        /// <summary>
        /// Each read returns a fresh list copy, or null when the set was never created.
        /// </summary>
        public IReadOnlyCollection<Trial> Trials => this._trials?.ToList();


        private Tag() { }

        public Tag(global::FileReader.Other.Tags.TagType type, string name, bool useCurrentTime = true)
        {
            this.Type = type;
            this.Name = name;
            this._trials = new HashSet<Trial>();
            if (useCurrentTime)
            {
                // Stores local time, not UTC.
                this.LastUsedDate = DateTime.Now;
            }
        }

        public void UpdateName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name cannot be null, empty, or only white space", nameof(name));
            }
            this.Name = name;
        }
    }
}
