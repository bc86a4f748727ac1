/*
 * Reads Category rows into Category objects, either every row or only those of one forum. Both
 * methods send a raw SELECT through the shared SqlDBOperator and keep the reader in the sdr field.
 * Each row is mapped by column position, and the reader is closed before the list is returned.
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
	/// Data access class : Category
	/// </summary>
	public class DALCategory
	{
	    #region Fields

		#region Col Const Define
        
        private const string CategoryId_Col = "@CategoryId";
        private const string ForumId_Col = "@ForumId";
        private const string CategoryName_Col = "@CategoryName";
        private const string ParentCategoryId_Col = "@ParentCategoryId";
        private const string CategoryUrl_Col = "@CategoryUrl";
        private const string PostCount_Col = "@PostCount";
        private const string rowguid_Col = "@rowguid";
		#endregion

        /// <summary>
        /// strSql and sdr are instance fields that every call reuses, so each call overwrites what
        /// the previous one left there.
        /// </summary>
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion	
	
	    #region IDALCategory Members
        /// <summary>
        /// forumId is a string and is quoted into the query. A null forumId throws at Replace
        /// before any query runs, and no matching rows give an empty list.
        /// </summary>
        public IList<Category> GetByForumId(string forumId)
        {
            IList<Category> lResult = new List<Category>();
            strSql = "select * from Category where ForumId = '" + forumId.Replace("'", "''") + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Category category = null;
            while (sdr.Read())
            {
                // Positions 0, 1, 2, 3, 5 and 6 are read without null checks, so a null in any of
                // them throws. Position 4 is skipped here and filled below.
                category = new Category(sdr.GetInt32(0), sdr.GetInt32(1),sdr.GetString(2),
                    sdr.GetInt32(3), sdr.GetInt32(5),sdr.GetString(6));
                // Position 4 is the only nullable read. When it is null, CategoryUrl keeps
                // whatever value the Category constructor gave it.
                if (!sdr.IsDBNull(4))
                {
                    category.CategoryUrl = sdr.GetString(4);
                }
                lResult.Add(category);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }

        /// <summary>
        /// Uses the same row mapping as GetByForumId, over the whole table with no filter or
        /// paging.
        /// </summary>
        public IList<Category> GetAll()
        {
            IList<Category> lResult = new List<Category>();
            strSql = "select * from Category";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Category category = null;
            while (sdr.Read())
            {
                category = new Category(sdr.GetInt32(0), sdr.GetInt32(1), sdr.GetString(2),
                    sdr.GetInt32(3), sdr.GetInt32(5), sdr.GetString(6));
                if (!sdr.IsDBNull(4))
                {
                    category.CategoryUrl = sdr.GetString(4);
                }
                lResult.Add(category);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
        #endregion
    }
}
