/*
 * Reads every BasicFunction row into a Function object that holds the row's name and URL, closing
 * the reader before the list is returned.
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
    /// Data access class : Function
    /// </summary>
    public class DALFunction: IDALFunction
    {
        #region Fields
        private string strSql = null;
        private SqlDataReader sdr = null;
        SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);
        #endregion

        #region IDALFunction Members
        public IList<Fas.Model.Function> GetAllFunction()
        {
            IList<Function> lResult = new List<Function>();
            // There is no filter or ordering, so the list follows the order in which the server
            // returns the rows.
            strSql = "select * from BasicFunction";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Fas.Model.Function func = null;
            while (sdr.Read())
            {
                // Position 0 is never read, so each Function keeps whatever id its parameterless
                // constructor gives. Only the name and URL are copied, each only when it is not
                // null.
                func = new Function();
                if (!sdr.IsDBNull(1))
                {
                    func.FunName = sdr.GetString(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    func.FunUrl = sdr.GetString(2);
                }
                lResult.Add(func);
            }
            sdr.Close();
            sdr.Dispose();
            return lResult;
        }

        #endregion
    }
}
