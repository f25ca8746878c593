/*
 * Binds the view model to a database view with all properties mapped, then enables the phantom and
 * inventory-organization options.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.ViewModels
{
    internal class DownloadAbnormalViewModelConfig : EntityConfig<DownloadAbnormalViewModel>
    {
        protected override void ConfigMeta()
        {
            //映射到视图
            Meta.MapView("DL_ABNORMAL_VIEW").MapAllProperties();
            //连接补充（活动实体）
            Meta.EnablePhantoms();
            //库存组织
            Meta.EnableInvOrg();
        }
    }
}
