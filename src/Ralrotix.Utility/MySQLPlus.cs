/*
 * Runs parameterized SQL, built in a StringBuilder, against MySQL and opens a new connection for
 * every call. The scalar and non-query helpers dispose their connection before returning. The
 * reader helper leaves the connection open and ties its closing to the returned reader, so callers
 * must close or dispose that reader.
 */
using System.Configuration;
using System.Data;
using System.Text;
using MySql.Data.MySqlClient;

namespace Ralrotix.Utility
{
    /// <summary>
    /// MySQL 数据访问，连接字符串取自配置文件的 connectionStrings 中名为 Ralrotix 的一项
    /// </summary>
    public static class MySQLPlus
    {
        /// <summary>
        /// Read once when the class is first used. If the configuration has no Ralrotix entry, the
        /// lookup yields null and the first use of the class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["Ralrotix"].ConnectionString;

        /// <summary>
        /// Opens the connection as its last step, so closing it is the caller's job: the using
        /// blocks or the catch in ExecuteReader.
        /// </summary>
        private static MySqlCommand CreateCommand(MySqlConnection connection, StringBuilder sql, MySqlParameter[] parameters)
        {
            MySqlCommand command = new MySqlCommand(sql.ToString(), connection);
            // With no parameters passed, params gives an empty array and nothing is added.
            command.Parameters.AddRange(parameters);
            connection.Open();
            return command;
        }

        /// <summary>
        /// 执行语句，返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(StringBuilder sql, params MySqlParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                return CreateCommand(connection, sql, parameters).ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行语句，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(StringBuilder sql, params MySqlParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                return CreateCommand(connection, sql, parameters).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询，返回的读取器关闭时关闭连接
        /// </summary>
        public static MySqlDataReader ExecuteReader(StringBuilder sql, params MySqlParameter[] parameters)
        {
            MySqlConnection connection = new MySqlConnection(ConnectionString);
            try
            {
                // CloseConnection makes closing the returned reader also close this connection,
                // which no using block covers here.
                return CreateCommand(connection, sql, parameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing throws, no reader exists to close the connection, so it
                // is closed here before the exception is rethrown unchanged.
                connection.Close();
                throw;
            }
        }
    }
}
