/*
 * Maps SmomFeishuBind to the SMOM_FEISHU_BIND table with every property mapped, and turns on the
 * InvOrg and Phantoms features of the metadata.
 */
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 飞书绑定关系实体
    /// </summary>
    class SmomFeishuBindConfig : CYVIVO.MetaModel.EntityConfig<SmomFeishuBind>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SMOM_FEISHU_BIND").MapAllProperties();
            this.Meta.EnableInvOrg();
            this.Meta.EnablePhantoms();
        }
    }
}
