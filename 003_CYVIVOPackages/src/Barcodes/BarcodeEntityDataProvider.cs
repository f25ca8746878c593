/*
 * Points the RdbDataProvider for barcode entities at DbSetting.DefaultName. That name is exposed
 * as the static ConnectionStringName, which the overridden ConnectionStringSettingName returns.
 */
using CYVIVO.Data;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Barcodes
{
    /// <summary>
    /// 条码模块的数据提供程序：条码数据在默认连接上
    /// </summary>
    public class BarcodeEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 条码模块使用的连接名
        /// </summary>
        public static readonly string ConnectionStringName = DbSetting.DefaultName;

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
