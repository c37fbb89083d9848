/*
 * A request names one mail item and lists its images, each flagged as a check image or not.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public class CheckImage
    {
        public Guid ImageId { get; set; }
        public bool IsCheck { get; set; }
    }

    public class CheckImagesRequest : ICheckImagesRequest
    {
        public Guid MailId { get; set; }

        public CheckImage[] Images { get; set; }
    }
}
