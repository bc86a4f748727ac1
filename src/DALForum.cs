/*
 * Loads Forum rows by id, by name, or all at once. Each row becomes a Forum holding its id, plus
 * the name and URL when those columns are not null. Every method sends a raw SELECT through the
 * shared SqlDBOperator, reads through the sdr field, and closes the reader itself before
 * returning.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Fas.DBUtility;//Please add references
using System.Collections.Generic;
using Fas.Model;
using Fas.IDAL;

namespace Fas.DAL.SQLServer
{
	/// <summary>
	/// Data access class : Forum
	/// </summary>
	public class DALForum
	{
	    #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion	
	
	    #region IDALForum Members
        public Forum GetById(int forumId)
        {
            // The id is quoted, so 12 becomes ForumId = '12'.
            strSql = "select * from Forum where ForumId = '" + forumId.ToString()+"'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Forum f = null;
            // The loop overwrites f on every row, so when several rows match, the last one read is
            // returned. When none match, f stays null and the caller gets null.
            while (sdr.Read())
            {
                 f = new Forum(sdr.GetInt32(0));
                if (!sdr.IsDBNull(1))
                {
                 f.ForumName = sdr.GetString(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    f.ForumUrl = sdr.GetString(2);
                }

            }
            sdr.Close();
            sdr.Dispose();
            return f;
        }

        public IList<Forum> GetByForumName(string forumName)
        {
            IList<Forum> lResult = new List<Forum>();
            // Doubling single quotes keeps a name such as O'Brien inside the string literal. A
            // null name throws at Replace before any query runs.
            strSql = "select * from Forum where ForumName = '" + forumName.Replace("'", "''") + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Forum f = null;
            while (sdr.Read())
            {
                // Uses the same mapping as GetById, but each row is added to the list, so several
                // forums sharing one name all come back.
                f = new Forum(sdr.GetInt32(0));
                if (!sdr.IsDBNull(1))
                {
                    f.ForumName = sdr.GetString(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    f.ForumUrl = sdr.GetString(2);
                }
                lResult.Add(f);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }

        /// <summary>
        /// Reads the whole Forum table with no paging; an empty table gives an empty list.
        /// </summary>
        public IList<Forum> GetAll()
        {
            IList<Forum> lResult = new List<Forum>();
            strSql = "select * from Forum";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Forum f = null;
            while (sdr.Read())
            {
                f = new Forum(sdr.GetInt32(0));
                if (!sdr.IsDBNull(1))
                {
                    f.ForumName = sdr.GetString(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    f.ForumUrl = sdr.GetString(2);
                }
                lResult.Add(f);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
        #endregion
    }
}
