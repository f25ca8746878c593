using Elsa.Persistence.EntityFramework.Core;

namespace CYVIVO.WF.Persistence.EntityFramework.Dm
{
    /// <summary>
    /// 工作流持久化使用达梦数据库
    /// </summary>
    public static class DmDbContextOptionsBuilderExtensions
    {
        /// <summary>
        /// 使用达梦数据库连接串保存工作流数据
        /// </summary>
        public static ElsaDbOptionsBuilder UseDm(this ElsaDbOptionsBuilder builder, string connectionString) => builder.Use("Dm", connectionString);
    }
}
