/*
 * Static MariaDB access through MySqlConnector. Each call opens its own connection, builds a
 * command with positional parameters, runs it and disposes the connection. The connection string
 * is read once from configuration and cached; SaveConnectionString both saves a new one and
 * replaces the cache, so later calls use it at once.
 */
using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Beldevo.Year_2019_Rep.DataAccess
{
    /// <summary>
    /// MariaDB 访问帮助类，参数按顺序命名为 @p0、@p1 ...
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// 代码库名称
        /// </summary>
        public const string DBCodeName = "jyjfdm";

        private const string ConnectionName = "jyjf";
        private static string connectionString;

        /// <summary>
        /// 程序配置文件中名为 jyjf 的连接字符串
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Cached after the first read. A missing jyjf entry makes the indexer return null,
                // and reading ConnectionString on it throws NullReferenceException.
                if (connectionString == null)
                {
                    connectionString = ConfigurationManager.ConnectionStrings[ConnectionName].ConnectionString;
                }
                return connectionString;
            }
        }

        /// <summary>
        /// 设置连接字符串并保存到程序配置文件
        /// </summary>
        public static void SaveConnectionString(string value)
        {
            // Opens the running program's own configuration file for editing, because
            // ConfigurationManager.ConnectionStrings is read-only.
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            config.ConnectionStrings.ConnectionStrings[ConnectionName].ConnectionString = value;
            config.Save();
            // The cache is updated only after Save returns, so if the save throws, the old string
            // stays in use.
            connectionString = value;
        }

        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, args).ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, args).ExecuteScalar();
            }
        }

        public static DataTable Query(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                DataTable table = new DataTable();
                // The reader is disposed before the connection, and DataTable.Load copies every
                // row, so the returned table remains usable after the connection closes.
                using (MySqlDataReader reader = CreateCommand(conn, sql, args).ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }

        private static MySqlCommand CreateCommand(MySqlConnection conn, string sql, object[] args)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            // Binds arguments by position: for ("... Name = @p0 AND Year = @p1", name, 2019), name
            // binds to @p0 and 2019 to @p1. Extra arguments are added but unused, and missing ones
            // make the command fail.
            for (int i = 0; i < args.Length; i++)
            {
                // A C# null becomes DBNull.Value so the database receives SQL NULL.
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
