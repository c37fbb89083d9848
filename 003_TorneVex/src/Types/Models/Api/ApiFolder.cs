/*
 * Folder tree for API responses. Each folder holds its children and a link to its parent, which
 * the Children setter fills in so the tree can be walked both ways. Parent is left out of JSON so
 * that serialization does not loop back up the tree.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TorneVex.Models;

namespace TorneVex.Types.Models.Api
{
    public class ApiFolder
    {
        public Guid id { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public ItemType Type { get; set; }

        public int ItemCount { get; set; }

        [JsonIgnore]
        public ApiFolder Parent { get; set; }

        /// <summary>
        /// The private backing property is never serialized, and JSON reads and writes go through
        /// the public Children property.
        /// </summary>
        [JsonIgnore]
        IEnumerable<ApiFolder> _Children { get; set; }
        public IEnumerable<ApiFolder> Children
        {
            get
            {
                return _Children;
            }
            set
            {
                // Every child assigned here gets this folder as its Parent. A null list is stored
                // without error.
                if (value != null)
                {
                    foreach(ApiFolder folder in value)
                    {
                        folder.Parent = this;
                    }
                }
                _Children = value;
            }
        }
    }

    /// <summary>
    /// Extends the folder list with inbox, hold and deleted counts and an archive folder.
    /// </summary>
    public class ApiMailFolders : ApiFolders
    {
        public int Inbox { get; set; }
        public int Holds { get; set; }

        public int Deleted { get; set; }

        public ApiFolder Archive { get; set; }
    }

    public class ApiFolders
    {
        public IEnumerable<ApiFolder> Folders { get; set; }
    }
}
