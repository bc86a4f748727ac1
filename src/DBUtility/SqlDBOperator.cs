using System.Data;
using System.Data.SqlClient;

namespace Fas.DBUtility
{
    /// <summary>
    /// Runs SQL against SQL Server. Every call opens its own connection; exceptions are not caught.
    /// </summary>
    public class SqlDBOperator
    {
        /// <summary>
        /// A named, typed value for a parameterized statement.
        /// </summary>
        public class SqlCmdParam
        {
            public string Name;
            public SqlDbType Type;
            public object Value;
        }

        private string connectionString = null;

        public SqlDBOperator(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public SqlCmdParam CreateNewParam(string name, SqlDbType type, object value)
        {
            SqlCmdParam param = new SqlCmdParam();
            param.Name = name;
            param.Type = type;
            param.Value = value;
            return param;
        }

        /// <summary>
        /// The reader keeps its own connection open until it is closed, so a caller may run other
        /// queries while it reads.
        /// </summary>
        public SqlDataReader ExecuteReader(string sql, params SqlCmdParam[] param)
        {
            SqlCommand cmd = CreateCommand(new SqlConnection(connectionString), sql, param);
            cmd.Connection.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Returns the number of rows affected.
        /// </summary>
        public int ExecuteNonQuery(string sql, params SqlCmdParam[] param)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString))
            {
                cnn.Open();
                return CreateCommand(cnn, sql, param).ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql, params SqlCmdParam[] param)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString))
            {
                cnn.Open();
                return CreateCommand(cnn, sql, param).ExecuteScalar();
            }
        }

        private SqlCommand CreateCommand(SqlConnection cnn, string sql, params SqlCmdParam[] param)
        {
            SqlCommand cmd = new SqlCommand(sql, cnn);
            foreach (SqlCmdParam p in param)
            {
                cmd.Parameters.Add(p.Name, p.Type).Value = p.Value;
            }
            return cmd;
        }
    }
}
