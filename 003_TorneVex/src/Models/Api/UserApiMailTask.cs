/*
 * A task requested on a mail item, timestamped at request, acceptance and completion.
 */
using System;
using Newtonsoft.Json;

namespace TorneVex.Models.Api
{
    public class UserApiMailTask
    {
        public int ID { get; set; }

        public TaskNameId Type { get; set; }

        public DateTime RequestDate { get; set; }

        public DateTime? AcceptDate { get; set; }

        /// <summary>
        /// Computed from AcceptDate and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool isAccepted => AcceptDate != null;

        public DateTime? CompleteDate { get; set; }

        [JsonIgnore]
        public bool isCompleted => CompleteDate != null;
    }
}
