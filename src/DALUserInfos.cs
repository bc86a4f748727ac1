/*
 * Builds UserInfos records that pair an author's details with all of that author's main posts and
 * replies. The paged methods start from one page of recent main posts from DALMainPost, optionally
 * limited to one forum. For each post they run three more queries: the author by id, the author's
 * main posts, and the author's replies. An entry is added only when the list does not already
 * contain an equal UserInfos, and the post-count variants then sort the page with
 * UserInfosPostCountComparer. GetAllUsers starts from every author row instead.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using Fas.Model;
using Fas.IDAL;
using Fas.DBUtility;

namespace Fas.DAL.SQLServer
{
	/// <summary>
	/// 数据访问类:UserInfosOperation
	/// </summary>
    public class DALUserInfos : IDALUserInfos
	{
        #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion


        public IList<UserInfos> GetByUpdate(int nStart, int nCount, int dayCount,out int nTotal)
        {
            IList<UserInfos> userInfos = new List<UserInfos>();
            UserInfos user = null;
            DALMainPost mp = new DALMainPost();
            DALReplyPost rp = new DALReplyPost();
            DALAuthor dalAuthor = new DALAuthor();
            // nTotal is the count of recent posts that nStart and nCount page through.
            IList<MainPost> lmp = mp.GetByUpdateTime(nStart, nCount, dayCount, out nTotal);
            foreach (MainPost t_mp in lmp)
                        {
                user = new UserInfos();
                // Each post on the page costs three queries, so a page of 20 posts runs 60 queries
                // after the page query itself. GetById gives null when no author row matches, and
                // userInfo is then null.
                user.userInfo = dalAuthor.GetById(t_mp.AuthorId);
                user.mainPost = mp.GetByAuthor(t_mp.AuthorId);
                user.replyPost = rp.GetByAuthorId(t_mp.AuthorId);
                // Whether a second post by the same author is dropped depends on how UserInfos
                // defines equality. This check does not compare author ids itself.
                if (!userInfos.Contains(user))
                {
                    userInfos.Add(user);
                }
                    }
            return userInfos;
                }

        /// <summary>
        /// The page, and nTotal, are taken from the forum's own recent posts.
        /// </summary>
        public IList<UserInfos> GetByUpdate(int nStart, int nCount, int dayCount, int forumId, out int nTotal)
                {
            IList<UserInfos> userInfos = new List<UserInfos>();
            UserInfos user = null;
            DALMainPost mp = new DALMainPost();
            DALReplyPost rp = new DALReplyPost();
            DALAuthor dalAuthor = new DALAuthor();
            IList<MainPost> lmp = mp.GetByForumUpdateTime(nStart, nCount, dayCount, forumId, out nTotal);
            foreach (MainPost t_mp in lmp)
                {
                // Posts whose ForumId differs from forumId are skipped, so the result can hold
                // fewer entries than the page had posts.
                if (t_mp.ForumId == forumId)
                {
                    user = new UserInfos();
                    user.userInfo = dalAuthor.GetById(t_mp.AuthorId);
                    user.mainPost = mp.GetByAuthor(t_mp.AuthorId);
                    user.replyPost = rp.GetByAuthorId(t_mp.AuthorId);
                    if (!userInfos.Contains(user))
                    {
                        userInfos.Add(user);
                    }
                }
            }
            return userInfos;
            }

        public IList<UserInfos> GetByPostCount(int nStart, int nCount, int dayCount, out int nTotal)
        {
            List<UserInfos> userInfos = new List<UserInfos>();
            UserInfos user = null;
            DALMainPost mp = new DALMainPost();
            DALReplyPost rp = new DALReplyPost();
            DALAuthor dalAuthor = new DALAuthor();
            // The page comes from GetByUpdateTime, so update time decides which users appear. Post
            // count only orders them afterwards.
            IList<MainPost> lmp = mp.GetByUpdateTime(nStart, nCount, dayCount, out nTotal);
            foreach (MainPost t_mp in lmp)
            {
                user = new UserInfos();
                user.userInfo = dalAuthor.GetById(t_mp.AuthorId);
                user.mainPost = mp.GetByAuthor(t_mp.AuthorId);
                user.replyPost = rp.GetByAuthorId(t_mp.AuthorId);
                if (!userInfos.Contains(user))
                {
                    userInfos.Add(user);
                }
            }
            // The sort runs after the page is cut, so it orders only this page's users, not all
            // users.
            userInfos.Sort(new UserInfosPostCountComparer());
            return userInfos;
        }

        public IList<UserInfos> GetByPostCount(int nStart, int nCount, int dayCount, int forumId, out int nTotal)
        {
            List<UserInfos> userInfos = new List<UserInfos>();
            UserInfos user = null;
            DALMainPost mp = new DALMainPost();
            DALReplyPost rp = new DALReplyPost();
            DALAuthor dalAuthor = new DALAuthor();
            // The page comes from the forum's own recent posts, the same as the forum overload of
            // GetByUpdate. Post count only orders that page.
            IList<MainPost> lmp = mp.GetByForumUpdateTime(nStart, nCount, dayCount, forumId, out nTotal);
            foreach (MainPost t_mp in lmp)
            {
                if (t_mp.ForumId == forumId)
                {
                    user = new UserInfos();
                    user.userInfo = dalAuthor.GetById(t_mp.AuthorId);
                    user.mainPost = mp.GetByAuthor(t_mp.AuthorId);
                    user.replyPost = rp.GetByAuthorId(t_mp.AuthorId);
                    if (!userInfos.Contains(user))
                    {
                        userInfos.Add(user);
                    }
                }
            }
            userInfos.Sort(new UserInfosPostCountComparer());
        return userInfos;
    }
    
        /// <summary>
        /// One UserInfos per author, with that author's main posts and replies.
        /// </summary>
        public IList<UserInfos> GetAllUsers()
        {
            List<UserInfos> list = new List<UserInfos>();
            UserInfos user = null;
            DALMainPost mp = new DALMainPost();
            DALReplyPost rp = new DALReplyPost();
            // There is no Contains check here, so every author row gives one entry. N authors cost
            // 2N further queries after the author list is read.
            foreach (Author author in new DALAuthor().GetAll())
            {
                user = new UserInfos();
                user.userInfo = author;
                user.mainPost = mp.GetByAuthor(author.AuthorId);
                user.replyPost = rp.GetByAuthorId(author.AuthorId);
                list.Add(user);
            }
			return list;
        }
    }
}
