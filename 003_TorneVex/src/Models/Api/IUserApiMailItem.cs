/*
 * Declares the read-only shape of a user's item in the API and of its images; mail images add
 * flags that mark an image as an envelope or a check.
 */
using System;
using System.Collections.Generic;

namespace TorneVex.Models.Api
{
    public interface IUserApiUserItem
    {
        Guid                    ID                  { get; }
        ItemType                Type                { get; }
        Guid?                   FolderId            { get; }
        List<IUserApiImage>     Images              { get; }
        DateTime                CreateDate          { get; }
    }

    public interface IUserApiImage
    {
        Guid ID { get; set; }
        int Order { get; set; }
    }

    public interface IUserApiMailImage : IUserApiImage
    {
        bool isEnvelope { get; set; }
        bool isCheck { get; set; }
    }
}
