/*
 * Mail image identified by Guid, flagged as envelope or check, with an Order position.
 */
using System;

namespace TorneVex.Models.Api
{
    public class UserApiMailImage : IUserApiMailImage, IUserApiImage
    {
        public Guid ID { get; set; }
        public bool isEnvelope { get; set; }
        public bool isCheck { get; set; }
        public int Order { get; set; }
    }
}
