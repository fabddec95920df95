/*
 * Runs one parameterized SQL statement that returns no rows against the database named by the
 * Business connection string, opening and disposing a new connection on every call.
 */
using System;
using System.Configuration;
using Npgsql;

namespace Business.BusinessObject.短信
{
    /// <summary>
    /// 短信业务对象的数据库访问，连接串取配置文件connectionStrings中的Business
    /// </summary>
    internal static class SmsDb
    {
        /// <summary>
        /// 执行一条SQL，values依次为参数@p0、@p1……
        /// </summary>
        public static void Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Business"].ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // A null value is bound as DBNull.Value, which means SQL NULL; e.g. values
                    // ("a", null) bind @p0 = 'a' and @p1 = NULL.
                    cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }

                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
