/*
 * Defines the machine-repair material bill as a subtype of MaterialBill with no members of its
 * own. Its config maps it onto a view over MaterialBill rows whose MesSource is MachineRepair or
 * null, then maps every property. MachineBillCriteria serves as its query type, and
 * MaterialBillNoConfig is attached as its entity config.
 */
using CYVIVO.Common.Configs;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EMS.WMS.MaterialBills.MachineBills.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using System;
using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.EMS.WMS.MaterialBills.MachineBills
{
    /// <summary>
    /// 维修领料申请
    /// </summary>
    [Serializable, RootEntity, ConditionQueryType(typeof(MachineBillCriteria)), EntityWithConfig(typeof(MaterialBillNoConfig))]
    [Label("领料单(机修)")]
    public class MachineBill : MaterialBill
    {
    }

    internal class MachineRepairBillConfig : EntityConfig<MachineBill>
    {
        protected override void ConfigMeta()
        {
            // Bills with a null MesSource are also treated as machine-repair bills, while rows
            // from every other source are kept out of this entity.
            Meta.MapView(() => (from p in DB.Query<MaterialBill>()
                                where p.MesSource == MrpSource.MachineRepair || p.MesSource == null
                                select p).ToQuery());

            Meta.MapAllProperties();
        }
    }

}
