/*
 * Data provider whose connection string setting name is the shared constant "QMS", returned by the
 * overridden property.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Recheck
{
    /// <summary>
    /// 超期复检的数据提供程序：连接名为 "QMS"（与其它质量模块相同）
    /// </summary>
    public class RecheckEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "QMS";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
