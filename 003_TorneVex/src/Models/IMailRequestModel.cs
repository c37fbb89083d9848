/*
 * Minimal request contract identifying a mail item by Guid, which the package return request
 * extends.
 */
using System;

namespace TorneVex.Models
{
    public interface IMailRequestModel
    {
        Guid MailId { get; set; }
    }
}
