using System.Text;
using Ralrotix.Utility;

namespace Ralrotix.Log.Tests
{
    /// <summary>
    /// The tests' database: the local MariaDB that start-db.sh starts, emptied before each test
    /// (and by the example before it runs), with one IP range loaded.
    /// </summary>
    internal static class Db
    {
        internal static void Reset()
        {
            Run("TRUNCATE log_visit; TRUNCATE log_ipaddress; TRUNCATE log_views; TRUNCATE log_contentvisit; TRUNCATE log_admins; TRUNCATE article_articles;"
                + " INSERT INTO log_ipaddress VALUES ('192.0.2.0', '192.0.2.255', 'Springfield', 'North');");
        }

        internal static void Run(string sql)
        {
            MySQLPlus.ExecuteNonQuery(new StringBuilder(sql));
        }
    }
}
