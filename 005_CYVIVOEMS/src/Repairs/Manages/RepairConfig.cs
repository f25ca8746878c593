/*
 * Maps Repair to table EMS_REPAIR, widens its four long free-text columns to 2000 and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Repairs.Manages
{
    internal class RepairConfig : EntityConfig<Repair>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_REPAIR").MapAllProperties();
            // These length settings come after MapAllProperties, so they apply to columns that are
            // already mapped.
            Meta.Property(Repair.ReasonDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(Repair.RepairSolutionStepProperty).ColumnMeta.HasLength(2000);
            Meta.Property(Repair.PreventSolutionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(Repair.OtherSuggestProperty).ColumnMeta.HasLength(2000);

            Meta.EnablePhantoms();
        }
    }
}
