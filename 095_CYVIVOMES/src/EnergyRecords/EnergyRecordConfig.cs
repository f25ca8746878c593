/*
 * Maps the EnergyRecord entity to the ENERGY_REC table with every property as a column except
 * seven DontMap properties, gives the audit state column an AtWork default, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.MES.EnergyRecords
{
    class EnergyRecordConfig : EntityConfig<EnergyRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ENERGY_REC").MapAllProperties();
            Meta.Property(EnergyRecord.AuditStateProperty).ColumnMeta.DefaultValue = AuditState.AtWork;

            // These seven properties get no column, so their values are not stored in ENERGY_REC.
            Meta.Property(EnergyRecord.WorkOrderNosDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.ItemCodeDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.ItemNameDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.FinishQtyDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.UnitDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.AloneConsumeDontMapProperty).DontMapColumn();
            Meta.Property(EnergyRecord.AverageConsumeDontMapProperty).DontMapColumn();

            Meta.EnablePhantoms();

        }
    }
}
