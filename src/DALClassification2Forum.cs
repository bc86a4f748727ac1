/*
 * Follows the Classification2Forum link table in either direction: from a classification to its
 * forums, and from a forum to its classifications. Each method builds an INNER JOIN with the id
 * written into the join condition, reads the rows through the sdr field and closes the reader
 * before returning. Both return an empty list when no link row matches.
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
	/// Data access class : Classification2Forum
	/// </summary>
	public class DALClassification2Forum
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

        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion	
	
	    #region IDALClassification2Forum Members
        /// <summary>
        /// Obtains a record list by extending query conditions from the table.
        /// </summary>
        /// <returns>A record list that satisfies a specific condition.</returns>
        public IList<Forum> GetByClassification(int classificationId)
        {
            IList<Forum> lResult = new List<Forum>();
            // Six columns are selected, but only the first three are read below. The id is written
            // as a quoted literal, so 7 gives ClassificationId='7'. Putting that filter in the ON
            // clause of an inner join limits the rows just as a WHERE clause would.
            strSql = "select Forum.ForumId, Forum.ForumName, Forum.ForumUrl, Forum.ForumRemark, Forum.ForumUserName, Forum.ForumPassword from Forum INNER JOIN Classification2Forum on Classification2Forum.ForumId = Forum.ForumId AND Classification2Forum.ClassificationId='" + classificationId.ToString() + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Forum _Forum = null;
            while (sdr.Read())
            {
                // Only the id is required. The name and URL stay unset when their columns are
                // null.
                _Forum = new Forum(sdr.GetInt32(0));
                if (!sdr.IsDBNull(1))
                {
                    _Forum.ForumName = sdr.GetString(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    _Forum.ForumUrl = sdr.GetString(2);
                }
                lResult.Add(_Forum);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
        #endregion

        #region IDALClassification2Forum Members
        public IList<ForumClassification> GetByForum(int forumId)
        {
            IList<ForumClassification>  lResult = new List<ForumClassification>();
            // The query mirrors GetByClassification, joining from the classification side. The
            // forum id is written as a quoted literal, so 3 gives ForumId='3'.
            strSql = "select ForumClassification.ClassificationId, ForumClassification.ClassificationName,ForumClassification.ParentClassificationId from ForumClassification INNER JOIN Classification2Forum on Classification2Forum.ClassificationId = ForumClassification.ClassificationId AND Classification2Forum.ForumId='" + forumId.ToString() +"'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            while (sdr.Read())
            {
                // ParentClassificationId is read with GetInt32 and no null check, so a
                // classification whose parent column is null throws here.
                lResult.Add(new ForumClassification(sdr.GetInt32(0), sdr.GetString(1), sdr.GetInt32(2)));
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }
        #endregion
    }
}
