/*
 * Maps EvtatroPrintTemplate to table PRT_TEMPLATE with all properties as columns, and turns on
 * discriminator C, phantoms and versioning.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Core.EvtatroTemplates
{
    public class EvtatroPrintTemplateEntityConfig : EntityConfig<EvtatroPrintTemplate>
    {
        protected override void ConfigMeta()
        {
            #region table & columns

            Meta.MapTable("PRT_TEMPLATE").MapAllProperties();

            #endregion

            #region others

            Meta.EnableDiscriminator("C");

            Meta.EnablePhantoms();

            Meta.EnableVersion();

            #endregion
        }
    }
}
