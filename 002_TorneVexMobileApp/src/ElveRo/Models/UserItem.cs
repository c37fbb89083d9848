/*
 * Holds a user item whose images are stored as the concrete Image list, with an interface-typed
 * view kept in step with that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.Models;
using TorneVex.Models.Api;

namespace ElveRo.Models
{
    public class UserItem : IUserApiUserItem
    {
        public Guid ID { get; set; }

        public ItemType Type { get; set; }

        public Guid? FolderId { get; set; }

        /// <summary>
        /// The getter builds a new list on each call and returns null when MobileImages is null.
        /// The setter casts every element to Image.
        /// </summary>
        public List<IUserApiImage> Images { get => MobileImages?.Cast<IUserApiImage>().ToList(); set => MobileImages = value.Cast<Image>().ToList(); }

        public List<Image> MobileImages { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
