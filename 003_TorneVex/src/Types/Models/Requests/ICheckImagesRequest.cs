/*
 * Pairs a mail item's Guid with its check images, both read-only.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public interface ICheckImagesRequest
    {
        Guid        MailId  { get; }
        CheckImage[] Images { get; }
    }
}
