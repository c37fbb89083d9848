/*
 * Mail item as exchanged over JSON: identity, barcode, folder, status, images, dates, package
 * weight, tags and tasks. Images deserialize as UserApiMailImage instances behind the
 * IUserApiImage interface, and computed properties are excluded from JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorneVex.Types.Utils;

namespace TorneVex.Models.Api
{
    public class UserApiMailItem : IUserApiUserItem, IMail
    {
        public Guid ID { get; set; }

        public ItemType Type => ItemType.Mail;

        public string Barcode { get; set; }
        public Guid? FolderId { get; set; }
        public MailStatus Status { get; set; }

        [JsonConverter(typeof(ConcreteTypeListConverter<UserApiMailImage, IUserApiImage>))]
        public List<IUserApiImage> Images { get; set; }

        [JsonIgnore]
        public IEnumerable<UserApiMailImage> MailImages => Images.Cast<UserApiMailImage>();

        public DateTime CreateDate { get; set; }
        public DateTime ExpireDate { get; set; }

        public bool isPackage { get; set; }
        public decimal? WeightOz { get; set; }

        [JsonIgnore]
        public bool IsOversized => Status.HasFlag(MailStatus.Oversized);

        public bool deleted { get; set; }

        public bool HasDocument
        {
            get;
            set;
        }

        public List<UserApiMailTag> Tags { get; set; }
        public List<UserApiMailTask> Tasks { get; set; }

        public List<TaskNameId> RequestableTasks { get; set; }
    }
}
