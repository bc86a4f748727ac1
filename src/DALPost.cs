/*
 * Turns pages of main posts into PostDetail objects, ordered by update time, view count or reply
 * count, taken from one aggregation category, or taken without any of these. Each method asks
 * DALMainPost or DALAggreCategory for one page and wraps every MainPost in a new PostDetail with
 * only mainPost set, keeping the order it was given. nTotal is passed straight through from the
 * called method, so paging and totals are decided there. None of these methods touch the class's
 * own SQL fields.
 */
using System.Data.SqlClient;
using Fas.DBUtility;//Please add references
using System.Collections.Generic;
using Fas.Model;
using Fas.IDAL;

namespace Fas.DAL.SQLServer
{
    /// <summary>
    /// 数据访问类:PostOperation
    /// </summary>
    public class DALPost : IDALPost
    {
        #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion

        public IList<PostDetail> GetPostByUpdate(int nStart, int nCount, int dayCount, out int nTotal)
        {
            IList<PostDetail> postDetails = new List<PostDetail>();
            DALMainPost dalMainPost = new DALMainPost();
            PostDetail pd = null;
            // nStart, nCount and dayCount go unchanged to DALMainPost; this class does no paging
            // or date filtering of its own.
            IList<MainPost> mp = dalMainPost.GetByUpdateTime(nStart, nCount, dayCount, out nTotal);
            foreach (MainPost p in mp)
            {
                pd = new PostDetail();
                pd.mainPost = p;
                postDetails.Add(pd);
            }
            return postDetails;
        }

        public IList<PostDetail> GetPostByViewCount(int nStart, int nCount, int dayCount, out int nTotal)
        {
            IList<PostDetail> postDetails = new List<PostDetail>();
            DALMainPost dalMainPost = new DALMainPost();
            PostDetail pd = null;
            IList<MainPost> mp = dalMainPost.GetByViewCount(nStart, nCount, dayCount, out nTotal);
            foreach (MainPost p in mp)
            {
                pd = new PostDetail();
                pd.mainPost = p;
                postDetails.Add(pd);
            }
            return postDetails;
        }

        /// <summary>
        /// Unlike the other methods, this one reads from DALAggreCategory and also passes
        /// aggreCateId, so the page comes from a single aggregation category.
        /// </summary>
        public IList<PostDetail> GetPosByViewCount(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal)
        {
            IList<PostDetail> postDetails = new List<PostDetail>();
            PostDetail postDetail = null;
            DALAggreCategory dalAggreCategory = new DALAggreCategory();
            IList<MainPost> lmp = dalAggreCategory.GetMainPosts(nStart, nCount, dayCount, aggreCateId, out nTotal);
            foreach (MainPost p in lmp)
            {
                postDetail = new PostDetail();
                postDetail.mainPost = p;
                postDetails.Add(postDetail);
            }
            return postDetails;

        }

        /// <summary>
        /// Same wrapping as GetPostByUpdate. Only the DALMainPost method that picks and orders the
        /// page differs.
        /// </summary>
        public IList<PostDetail> GetPostByReplyCount(int nStart, int nCount, int dayCount, out int nTotal)
        {
            IList<PostDetail> postDetails = new List<PostDetail>();
            DALMainPost dalMainPost = new DALMainPost();
            PostDetail pd = null;
            IList<MainPost> mp = dalMainPost.GetByReplyCount(nStart, nCount, dayCount, out nTotal);
            foreach (MainPost p in mp)
            {
                pd = new PostDetail();
                pd.mainPost = p;
                postDetails.Add(pd);
            }
            return postDetails;
        }


        /// <summary>
        /// No dayCount is passed here, so the page is taken without the argument that the other
        /// methods hand on.
        /// </summary>
        public IList<PostDetail> GetAllPosts(int nStart, int nCount, out int nTotal)
        {
            IList<PostDetail> postDetails = new List<PostDetail>();
            DALMainPost dalMainPost = new DALMainPost();
            PostDetail pd = null;
            IList<MainPost> mp = dalMainPost.GetAll(nStart, nCount, out nTotal);
            foreach (MainPost p in mp)
            {
                pd = new PostDetail();
                pd.mainPost = p;
                postDetails.Add(pd);
            }
            return postDetails;
        }

    }
}
