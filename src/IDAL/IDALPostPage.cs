using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : PostPage
    /// </summary>
    public interface IDALPostPage
    {
        IList<PostPage> GetByMainPostId(int mainPostId);
    }
}
