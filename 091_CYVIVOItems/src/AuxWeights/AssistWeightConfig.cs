/*
 * Maps AssistWeight to the ASSIST_WEIGHT table with all of its registered properties and enables
 * phantoms on its metadata.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Items.AuxWeights
{
    /// <summary>
    /// 实体类--辅材重量配置配置
    /// </summary>
    internal class AssistWeightConfig: EntityConfig<AssistWeight>
    {
        protected override void ConfigMeta()
        {
            var assistWeightMeta = this.Meta.MapTable("ASSIST_WEIGHT")
                   .MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
