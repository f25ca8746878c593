/*
 * Describes how OutputDetail is stored. The entity maps to table INV_OUTPUT_DTL with every
 * property taken as a column. A set of flag, shelf-life and batch properties is then taken back
 * out, so they stay on the entity without a column. Phantom support is switched on for the type.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Process
{
    class OutputDetailConfig : EntityConfig<OutputDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_OUTPUT_DTL").MapAllProperties();
            // These exclusions come after MapAllProperties so that they narrow the full mapping it
            // has just set up.
            Meta.Property(OutputDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(OutputDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(OutputDetail.IsCollectDateProperty).DontMapColumn();
            Meta.Property(OutputDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(OutputDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(OutputDetail.ShelfLifeUnitProperty).DontMapColumn();
            Meta.Property(OutputDetail.IsBatchProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
