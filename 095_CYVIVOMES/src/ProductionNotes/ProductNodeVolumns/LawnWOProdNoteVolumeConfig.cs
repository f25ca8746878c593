/*
 * Maps ProductNoteVolume to the PROD_NOTE_VOLUME table and keeps three of its properties out of
 * that table's columns. It also turns on phantoms for the entity.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionNotes.ProductNodeVolumns
{
    class LawnWOProdNoteVolumeConfig:EntityConfig<ProductNoteVolume>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_NOTE_VOLUME").MapAllProperties();
            // MapAllProperties maps every property first, and these three calls then exclude the
            // three that have no column.
            Meta.Property(ProductNoteVolume.CurrMachineIdDontMapProperty).DontMapColumn();
            Meta.Property(ProductNoteVolume.SearchKeyDontMapProperty).DontMapColumn();
            Meta.Property(ProductNoteVolume.ProductSumDontMapProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

}
