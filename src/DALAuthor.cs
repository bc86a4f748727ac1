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
	/// Data access class : Author
	/// </summary>
    public class DALAuthor : IDALAuthor
	{
	    #region Fields

		#region Col Const Define
        
        /// <summary>
        /// These parameter names are never used; the queries below use concatenated SQL.
        /// </summary>
        private const string AuthorId_Col = "@AuthorId";
        private const string ForumId_Col = "@ForumId";
        private const string AuthorName_Col = "@AuthorName";
        private const string rowguid_Col = "@Rowguid";
		#endregion
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion	
	
	    #region IDALAuthor Members
        public Author GetById(int authorId)
        {
            strSql = "select * from Author where AuthorId = '" + authorId.ToString()+"'";
            // Returns on the first row, and null when no row matches; either way the using disposes
            // the reader, which closes its connection. The rowguid argument is always an empty string.
            using (sdr = sqlDBServer.ExecuteReader(strSql))
            {
                while (sdr.Read())
                {
                    // Ordinal 0 is the id, 2 the name and 1 the forum id. Notice the constructor takes
                    // them in the order 0, 2, 1.
                    return new Author(sdr.GetInt32(0), sdr.GetString(2),
                        sdr.GetInt32(1),"");
                }
            }
            return null;
            }

        public IList<Author> GetByName(string authorName)
            {
            IList<Author> list = new List<Author>();
            // Single quotes are doubled so the name stays inside the literal. Several authors may
            // share a name, one per forum.
            strSql = "select * from Author where AuthorName = '" + authorName.Replace("'", "''") + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            while (sdr.Read())
                {
                // Ordinal 3 is read without a null check, so a null in that column throws.
                list.Add(new Author(sdr.GetInt32(0), sdr.GetString(2),sdr.GetInt32(1),sdr.GetString(3)));
                }
            sdr.Close();
            sdr.Dispose();
            return list;
                        }

        public IList<Author> GetAll()
        {
            IList<Author> list = new List<Author>();
            // Loads every author with no paging.
            strSql = "select * from Author";
            sdr = sqlDBServer.ExecuteReader(strSql);
            while (sdr.Read())
            {
                list.Add(new Author(sdr.GetInt32(0), sdr.GetString(2), sdr.GetInt32(1), sdr.GetString(3)));
            }
            sdr.Close();
            sdr.Dispose();
            return list;
        }
        #endregion
    }
}
