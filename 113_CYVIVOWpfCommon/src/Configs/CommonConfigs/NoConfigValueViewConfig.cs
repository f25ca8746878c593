/*
 * View configuration for NoConfigValue that shows BacodeRule in the detail, multi, list and single
 * views.
 */
namespace CYVIVO.Wpf.Common.Configs.CommonConfigs
{
    using CYVIVO;
    using CYVIVO.Common.Configs.CommonConfigs;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel.View;

    /// <summary>
    /// NoConfigValue的视图配置
    /// </summary>
    public class NoConfigValueViewConfig : WPFViewConfig<NoConfigValue>
    {
        /// <summary>
        /// 配置视图
        /// </summary>
        protected override void ConfigView()
        {
            // The property is declared inside the ordering scope opened by OrderProperties(1),
            // which the using block closes.
            using (View.OrderProperties(1))
            {
                View.Property(p => p.BacodeRule).Show(ShowInWhere.Detail | ShowInWhere.Multi | ShowInWhere.List | ShowInWhere.Single);
            }
        }
    }
}
