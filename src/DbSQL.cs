/*
 * Thin static wrapper over OleDb for the Access database. Each call opens its own connection from
 * the shared connectionString, runs one statement and closes it again, so no connection or
 * transaction lives between calls.
 */
using System;
using System.Data;
using System.Data.OleDb;


namespace HID_PnP_Demo
{
    /// <summary>
    /// Access数据库的访问类
    /// </summary>
    static class DbSQL
    {
        /// <summary>
        /// Shared by every caller; Main and the test constructor replace it before the first
        /// statement runs.
        /// </summary>
        public static string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=Alcohol.mdb";

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
            {
                // OleDb binds '?' markers by position, so parameters must arrive in the order the
                // markers appear in SQLString.
                foreach (OleDbParameter parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
                connection.Open();
                // InsertOrUpdateData relies on 0 here meaning that no row matched.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                DataSet ds = new DataSet();
                connection.Open();
                OleDbDataAdapter command = new OleDbDataAdapter(SQLString, connection);
                command.Fill(ds);
                // The filled DataSet is disconnected, so it stays readable after the connection is
                // disposed; callers read the first result set as Tables[0].
                return ds;
            }
        }
    }
}
