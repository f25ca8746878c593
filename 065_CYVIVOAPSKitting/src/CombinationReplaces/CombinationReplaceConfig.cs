/*
 * Maps the combination replace rule entity to table APS_COMBINE_REPLACE, with every property as a
 * column, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 组合替代规则配置类
    /// </summary>
    internal class CombinationReplaceConfig : EntityConfig<CombinationReplace>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_COMBINE_REPLACE").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
