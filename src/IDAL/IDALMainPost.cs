/*
 * Declares reads of main posts: single lookups by id, title or author, and lists for view count,
 * reply count and update time. Each list comes in three shapes: no arguments; a page given by
 * nStart and nCount with a dayCount window and nTotal out; and that page narrowed to one
 * aggreCateId. GetByForumUpdateTime narrows by forumId instead.
 */
using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : MainPost
    /// </summary>
    public interface IDALMainPost
    {
        MainPost GetById(int mainPostId);
        IList<MainPost> GetByTitle(string mainPostTitle);
        IList<MainPost> GetByAuthor(int authorId);
        IList<MainPost> GetByViewCount();
        IList<MainPost> GetByViewCount(int nStart, int nCount, int dayCount, out int nTotal);
        IList<MainPost> GetByViewCount(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal);
        IList<MainPost> GetByReplyCount();
        IList<MainPost> GetByReplyCount(int nStart, int nCount, int dayCount, out int nTotal);
        IList<MainPost> GetByReplyCount(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal);
        IList<MainPost> GetByUpdateTime();
        IList<MainPost> GetByUpdateTime(int nStart, int nCount, int dayCount, out int nTotal);
        IList<MainPost> GetByUpdateTime(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal);
        IList<MainPost> GetByForumUpdateTime(int nStart, int nCount, int dayCount, int forumId, out int nTotal);
        IList<MainPost> GetAll();
        /// <summary>
        /// Unlike the other paged lists, the paged GetAll takes no dayCount.
        /// </summary>
        IList<MainPost> GetAll(int nStart, int nCount, out int nTotal);
    }
}
