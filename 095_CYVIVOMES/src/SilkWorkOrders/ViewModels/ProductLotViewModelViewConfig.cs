/*
 * Adds an extra view group to the product lot view model that shows the ColorMother field,
 * labelled as the colour masterbatch number.
 */
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.ProductLots.ViewModels;

namespace CYVIVO.MES.SilkWorkOrders.ViewModels
{
    public class ProductLotViewModelViewConfig : WebViewConfig<ProductLotViewModel>
    {
        /// <summary>
        /// 增加色母号绑定
        /// </summary>
        public const string AddColorMotherView = "AddColorMotherView";

        /// <summary>
        /// 用于视图如何配置的方法
        /// </summary>
        protected override void ConfigView()
        {
            // Declared on every ConfigView call and before the check, so the group exists even
            // while another group is being configured.
            View.DeclareExtendViewGroup(AddColorMotherView);
            if (this.ViewGroup == AddColorMotherView)
            {
                ConfigAddColorMotherView();
            }
        }

        /// <summary>
        /// 配置添加色母号
        /// </summary>
        public void ConfigAddColorMotherView()
        {
            this.View.Property(p => p.ColorMother).HasLabel("色母号").Show();
        }
    }
}
