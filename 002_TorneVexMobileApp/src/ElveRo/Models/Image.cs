/*
 * Plain data holders for an image's id, raw bytes and sort order, plus a mail variant that marks
 * whether the image is an envelope or a check.
 */
using TorneVex.Models.Api;
using System;
using TorneVex.Types.Models.Api;

namespace ElveRo.Models
{
    public class Image : IUserApiImage
    {
        public Guid ID { get; set; }

        public byte[] ImageBytes { get; set; }

        public int Order { get; set; }
    }

    public class MailImage : Image, IUserApiMailImage
    {
        public bool isEnvelope { get; set; }
        public bool isCheck { get; set; }
    }
}
