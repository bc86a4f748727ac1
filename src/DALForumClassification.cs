/*
 * Loads forum classifications from SQL Server, either one by id or the whole table, and closes
 * each reader before the method returns.
 */
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Fas.DBUtility;
using Fas.Model;

namespace Fas.DAL.SQLServer
{
    public class DALForumClassification
    {
        private string strSql = null;
        private SqlDataReader sdr = null;
        private SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);

        public ForumClassification GetById(int classificationId)
        {
            ForumClassification fc = null;
            strSql = "select * from ForumClassification where ClassificationId = '" + classificationId.ToString() + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            // If several rows match, the last one read is kept; with no match the method returns
            // null.
            while(sdr.Read())
            {
                fc = new ForumClassification(sdr.GetInt32(0),sdr.GetString(1),sdr.GetInt32(2));
            }
            sdr.Close();
            sdr.Dispose();
            return fc;
        }

        public IList<ForumClassification> GetAll()
        {
            IList<ForumClassification> fcList = new List<ForumClassification>();
            strSql = "select * from ForumClassification";
            sdr = sqlDBServer.ExecuteReader(strSql);
            ForumClassification fc = null;
            while(sdr.Read())
            {
                // Each row maps positions 0 to 2 as int, string and int, with no null checks.
                fc = new ForumClassification(sdr.GetInt32(0), sdr.GetString(1), sdr.GetInt32(2));
                fcList.Add(fc);
            }
            sdr.Close();
            sdr.Dispose();
            return fcList;
        }
    }
}
