/*
 * Sets up the audit columns that every data entity shares: creator, creation time, modifier and
 * modification time. All four appear in lists with Chinese labels, and the two timestamps are
 * read-only.
 */
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Common
{
    /// <summary>
    /// 数据实体类视图配置类。
    /// </summary>
    public class DataEntityViewConfig : WPFViewConfig<DataEntity>
    {
        /// <summary> 配置视图。 </summary>
        protected override void ConfigView()
        {
            // The order numbers 100, 110, 120 and 130 fix the relative order of the four columns
            // and leave gaps between them.
            View.Property(p => p.CreateByName).HasLabel("创建人").ShowInList().ViewMeta.OrderNo = 100;
            View.Property(p => p.CreateDate).HasLabel("创建时间").ShowInList().Readonly().ViewMeta.OrderNo = 110;
            View.Property(p => p.UpdateByName).HasLabel("修改人").ShowInList().ViewMeta.OrderNo = 120;
            View.Property(p => p.UpdateDate).HasLabel("修改时间").ShowInList().Readonly().ViewMeta.OrderNo = 130;
        }
    }
}
