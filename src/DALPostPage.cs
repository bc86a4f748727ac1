/*
 * Fetches the PostPage rows of one main post and turns each into a PostPage object. The query is a
 * raw SELECT sent through the shared SqlDBOperator, and the reader is closed before the list is
 * returned.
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
    /// Data access class : PostPage
    /// </summary>
    public class DALPostPage : IDALPostPage
    {
        #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion

        #region IDALPostPage Members
        public IList<PostPage> GetByMainPostId(int mainPostId)
        {
            IList<PostPage> lResult = new List<PostPage>();
            // Every column is read without null checks.
            strSql = "select * from PostPage where mainPostId = '" + mainPostId.ToString()+"'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            while (sdr.Read())
            {
                // Positions 0 to 3 go to the constructor as three ints and a string. The last
                // argument is always an empty string and is not read from the row. No matching
                // rows give an empty list.
                lResult.Add(new PostPage(sdr.GetInt32(0),sdr.GetInt32(1),sdr.GetInt32(2),sdr.GetString(3),""));
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
        #endregion
    }
}
