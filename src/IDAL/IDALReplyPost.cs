using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : ReplyPost
    /// </summary>
    public interface IDALReplyPost
    {
        IList<ReplyPost> GetByMainPostId(int mainPostId);
        IList<ReplyPost> GetByAuthorId(int authorId);
    }
}
