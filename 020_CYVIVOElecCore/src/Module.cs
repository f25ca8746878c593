/*
 * Domain module whose Initialize registers the elec core implementations for three service
 * interfaces in the runtime service container: panel binding, combined item and product panel
 * quantity.
 */
namespace CYVIVO.Elec.Core
{
    using CYVIVO.Core;
    using CYVIVO.EventMessages.APS.CombinedItems;
    using CYVIVO.EventMessages.MES.PanelBindings;
    using CYVIVO.EventMessages.ProductPanelQtys;
    using CYVIVO.Items;
    using CYVIVO.Modules;
    using CYVIVO.Security;
    using CYVIVO.Services;

    internal class Module : DomainModule
    {
        #region 重写方法
        public override void Initialize(IApp app)
        {
            RegisterService();
        }

        #endregion

        #region 服务
        void RegisterService()
        {
            // 读取板边
            AppRuntime.Service.Register<IPanelBinding, Elec.Core.Items.PcbPropertyController>();

            // Once this has run, callers that resolve ICombinedItem through AppRuntime.Service
            // receive PcbItemController.
            AppRuntime.Service.Register<ICombinedItem, Items.PcbItemController>();

            // 电子特征处理
            AppRuntime.Service.Register<IProductPanelQty, Elec.Core.Electronics.ItemElectronicsController>();
        }
        #endregion
    }
}
