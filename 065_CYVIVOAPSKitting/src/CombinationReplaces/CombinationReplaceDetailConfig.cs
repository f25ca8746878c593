/*
 * Maps combination replace detail rows to table APS_COMBINE_REPLACE_DETAIL and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 组合替代规则明细配置类
    /// </summary>
    internal class CombinationReplaceDetailConfig : EntityConfig<CombinationReplaceDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_COMBINE_REPLACE_DETAIL").MapAllProperties();
            // ProductId gets no column, so it never reaches the table.
            Meta.Property(e => e.ProductId).DontMapColumn();
            Meta.EnablePhantoms();

        }
    }
}
