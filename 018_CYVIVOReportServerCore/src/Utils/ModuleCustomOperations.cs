/*
 * Groups string constants for a module and its custom-SQL operation (scope, label, name). Because
 * they are const, their values are compiled into any assembly that references them.
 */
namespace CYVIVO.ReportServerCore.Utils
{
    public class ModuleCustomOperations
    {
        public const string ModuleStr = "模块功能";
        public const string ModuleLabel = "文档定义";
        public const string EnableCustomSqlScope = "Db数据源";
        public const string EnableCustomSqlLabel = "Db数据源-允许自定义SQL";
        public const string EnableCustomSqlName = "EnabledCustomSqlInDbDataSourceCommand";
    }
}
