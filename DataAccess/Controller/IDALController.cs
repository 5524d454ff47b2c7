/*
 * Interface and MariaDB implementation for checking whether a named database exists on the server.
 */
namespace Beldevo.Year_2019_Rep.DataAccess.Controller
{
    /// <summary>
    /// 数据库服务器信息
    /// </summary>
    public interface IDALController
    {
        /// <summary>
        /// 服务器上是否有该数据库
        /// </summary>
        bool DatabaseExists(string name);
    }

    public class DALController : IDALController
    {
        public bool DatabaseExists(string name)
        {
            // Counts matching rows in information_schema.SCHEMATA; any count above zero means the
            // database exists.
            return System.Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @p0", name)) > 0;
        }
    }
}
