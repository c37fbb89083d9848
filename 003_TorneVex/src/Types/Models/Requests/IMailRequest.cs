/*
 * Carries only the Guid of one mail item, read and written.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public interface IMailRequest
    {
        Guid MailId { get; set; }
    }
}
