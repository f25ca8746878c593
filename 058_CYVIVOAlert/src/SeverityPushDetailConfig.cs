/*
 * Maps SeverityDetail, with every property it registers, to the AL_SEVERITY_DTL table and enables
 * phantoms for it.
 */
namespace CYVIVO.Alert
{
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.Services;

    /// <summary>
    /// 严重程度推送明细实体配置
    /// </summary>
    internal class SeverityPushDetailConfig : EntityConfig<SeverityDetail>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_SEVERITY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
