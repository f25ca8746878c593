/*
 * View setup for the BaiduApiIdConfigValue settings entity. ApiId and Password are ordered first
 * and shown in the list, the detail form and the query panel.
 */
using CYVIVO.Localization;
using CYVIVO.Localization.Configs;
using CYVIVO.Resources;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Localization.Configs
{
    /// <summary>
    /// 百度API配置值
    /// </summary>
    public class BaiduApiIdConfigValueViewConfig : WPFViewConfig<BaiduApiIdConfigValue>
    {
        /// <summary>
        /// 配置视图
        /// </summary>
        protected override void ConfigView()
        {
            // The using block scopes the ordering, so properties configured inside it are ordered
            // starting at 1 in the order written.
            using (View.OrderProperties(1))
            {
                View.Property(p => p.ApiId)
                    .Show(ShowInWhere.List | ShowInWhere.Detail | ShowInWhere.Query);
                View.Property(p => p.Password)
                    .Show(ShowInWhere.List | ShowInWhere.Detail | ShowInWhere.Query);
            }
        }
    }
}
