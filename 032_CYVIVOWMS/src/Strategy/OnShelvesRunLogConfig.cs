/*
 * Maps OnShelvesRunLog to table ON_SHELVES_RUN_LOG with every property as a column, sets the
 * Remarks column length to 4000, and disables phantoms and data sync.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Strategy
{
    internal class OnShelvesRunLogConfig : EntityConfig<OnShelvesRunLog>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ON_SHELVES_RUN_LOG").MapAllProperties();
            this.Meta.Property(OnShelvesRunLog.RemarksProperty).ColumnMeta.HasLength(4000);
            this.Meta.DisablePhantoms(); this.Meta.DisableDataSync();
        }
    }
}
