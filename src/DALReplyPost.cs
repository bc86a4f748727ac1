/*
 * Loads reply posts either for one main post or for one author. Both public methods open a reader
 * into the sdr field and then hand off to ReadReplyPosts, which maps the rows and closes the
 * reader. The reader has to be set before that helper runs, because it reads sdr rather than
 * taking the reader as an argument.
 */
using System.Data;
using System.Data.SqlClient;
using Fas.DBUtility;//Please add references
using System.Collections.Generic;
using Fas.Model;
using Fas.IDAL;

namespace Fas.DAL.SQLServer
{
    /// <summary>
    /// Data access class : ReplyPost
    /// </summary>
    public class DALReplyPost : IDALReplyPost
    {
        #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion

        #region IDALReplyPost Members

        public IList<ReplyPost> GetByMainPostId(int mainPostId)
        {
            // The main post id is matched against the PostId column and concatenated as a quoted
            // literal, so 42 gives PostId='42'.
            strSql = "Select * from ReplyPost where PostId='" + mainPostId + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            return ReadReplyPosts();
        }
        #endregion

        #region IDALReplyPost Members


        /// <summary>
        /// Returns the replies one author wrote, read the same way as GetByMainPostId.
        /// </summary>
        public IList<Fas.Model.ReplyPost> GetByAuthorId(int authorId)
        {
            // Here the id is passed as an Int parameter instead of being written into the SQL
            // text.
            strSql = "Select * from ReplyPost where AuthorId=@AuthorId";
            sdr = sqlDBServer.ExecuteReader(strSql,
                sqlDBServer.CreateNewParam("@AuthorId", SqlDbType.Int, authorId));
            return ReadReplyPosts();
        }

        #endregion

        /// <summary>
        /// Reads every reply row of sdr, then closes it.
        /// </summary>
        private IList<ReplyPost> ReadReplyPosts()
        {
            IList<ReplyPost> lResult = new List<ReplyPost>();
            ReplyPost replyPost = null;
            while (sdr.Read())
            {
                // Only position 0 is required. Each other column is copied only when it is not
                // null, so a missing date, author or content leaves the object's default value in
                // place.
                replyPost = new ReplyPost(sdr.GetInt32(0), "");
                if (!sdr.IsDBNull(1))
                {
                    replyPost.mainPostId = sdr.GetInt32(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    replyPost.ReplyDate = sdr.GetDateTime(2);
                }
                if (!sdr.IsDBNull(3))
                {
                    replyPost.AuthorId = sdr.GetInt32(3);
                }
                if (!sdr.IsDBNull(4))
                {
                    replyPost.ReplyContent = sdr.GetString(4);
                }
                lResult.Add(replyPost);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
    }
}
