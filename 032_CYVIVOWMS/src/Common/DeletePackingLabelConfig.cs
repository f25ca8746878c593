/*
 * Maps DeletePackingLabel onto the PACK_LABEL table with every property mapped, then switches off
 * phantom handling and data sync for this entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// DeletePackingLabelConfig
    /// </summary>
    internal class DeletePackingLabelConfig : EntityConfig<DeletePackingLabel>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("PACK_LABEL")
                .MapAllProperties();

            Meta.DisablePhantoms();
            Meta.DisableDataSync();          
        }
    }
}
