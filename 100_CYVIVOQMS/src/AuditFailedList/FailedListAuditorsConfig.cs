/*
 * Maps the auditor child entity to its table with all properties and enables phantoms, the same
 * way the settings config does for the parent.
 */
namespace CYVIVO.QMS.AuditFailedList
{
    using CYVIVO.MetaModel;

    /// <summary>
    /// 不合格审核设置 [不合格审核人] 配置信息
    /// </summary>
    internal class FailedListAuditorsConfig : EntityConfig<FailedListAuditors>
    {
        /// <summary>
        /// 配置数据库对应和属性信息
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_FAILED_LIST_AUDITORS")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
