/*
 * Declares paged reads that return main posts wrapped in PostDetail. Each takes nStart and nCount
 * and reports nTotal. All but GetAllPosts also take a dayCount, and GetPosByViewCount adds an
 * aggreCateId.
 */
using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : PostOperation
    /// </summary>
    public interface IDALPost
    {
        IList<PostDetail> GetPostByUpdate(int nStart, int nCount, int dayCount, out int nTotal);
        IList<PostDetail> GetPostByViewCount(int nStart, int nCount, int dayCount, out int nTotal);
        IList<PostDetail> GetPosByViewCount(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal);
        IList<PostDetail> GetPostByReplyCount(int nStart, int nCount, int dayCount, out int nTotal);
        IList<PostDetail> GetAllPosts(int nStart, int nCount, out int nTotal);
    }
}
