/*
 * Maps the entity's properties to table PROD_NOTE_ORDER_FFA and turns on the framework's phantom
 * support for it.
 */
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.FirstArticleAssurances
{
    internal class FirstArticleAssuranceConfig : EntityConfig<FirstArticleAssurance>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PROD_NOTE_ORDER_FFA").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
