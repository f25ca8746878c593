/*
 * Maps PrintLog to table PRT_LOG with all properties as columns. Content and Remark columns get
 * lengths of 4000 and 240 to match their MaxLength attributes, and phantoms are enabled while
 * InvOrg is disabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Print
{
    /// <summary>
    /// CYVIVO.Print.PrintLog 的实体配置
    /// </summary>
    internal class PrintLogConfig : EntityConfig<PrintLog>
    {
        /// <summary>
        /// 构建实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRT_LOG")
                .MapAllProperties();
            Meta.Property(PrintLog.ContentProperty).ColumnMeta.HasLength(4000);
            Meta.Property(PrintLog.RemarkProperty).ColumnMeta.HasLength(240);
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }
}
