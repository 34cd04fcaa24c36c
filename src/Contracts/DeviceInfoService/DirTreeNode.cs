using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace BelneVel.Contracts.DeviceInfoService
{
    /// <summary>
    /// Provides information about a directory and about its sub directories.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Directory", Namespace = "BelneVel.Contracts")]
    public class DirTreeNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DirTreeNode"/> class.
        /// </summary>
        public DirTreeNode()
        {
            // The list is created here so callers can add children without a null check;
            // deserialization may still leave it null if the payload omits it.
            this.SubDirectories = new List<DirTreeNode>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirTreeNode"/> class.
        /// </summary>
        /// <param name="path">The path to the directory this object is representing.</param>
        public DirTreeNode(string path)
        {
            this.Path = path;
            this.SubDirectories = new List<DirTreeNode>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirTreeNode"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public DirTreeNode([NotNull] DirTreeNode source)
        {
            // Guard so a null source fails with a named argument instead of a null dereference
            // while copying.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.Path = source.Path;
            this.CanBeUninstalled = source.CanBeUninstalled;
            // Deep copy: each child is rebuilt recursively, so changes to the copy's tree never
            // reach the source tree. A null source list becomes an empty list.
            this.SubDirectories = source.SubDirectories != null ? source.SubDirectories.Select(n => new DirTreeNode(n)).ToList() : new List<DirTreeNode>();
        }

        /// <summary>
        /// Gets a value indicating whether this directory along with all of its content can be uninstalled.
        /// </summary>
        [DataMember(Name = "CanBeUninstalled", EmitDefaultValue = false, IsRequired = false, Order = 1)]
        public bool CanBeUninstalled { get; set; }

        /// <summary>
        /// Gets the directory name.
        /// </summary>
        public string Name
        {
            get
            {
                var delimiters = new[] { '\\', '/' };
                // Trailing separators are removed first so "C:\Data\Tools\" yields "Tools" and not
                // an empty string. Path must not be null here, or this throws.
                var path = this.Path.Trim().TrimEnd(delimiters);

                // When no separator is left, LastIndexOfAny returns -1 and the whole trimmed path
                // is the name, e.g. "Tools" stays "Tools".
                return path.Substring(path.LastIndexOfAny(delimiters) + 1);
            }
        }

        /// <summary>
        /// Gets the path to this directory.
        /// </summary>
        [DataMember(Name = "Path", IsRequired = true, Order = 2)]
        public string Path { get; set; }

        /// <summary>
        /// Gets the sub directories.
        /// </summary>
        [DataMember(Order = 3)]
        public List<DirTreeNode> SubDirectories { get; set; }
    }
}
