/*
 * Maps the pullout entity to the PQC_PATROL_PULLOUT table with all of its registered properties
 * and enables phantoms and sorting. It then runs the base multi-defect configuration through
 * InitConfigMeta.
 */
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.MetaModel;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.PQC.PatrolInspBills.Singles;
using CYVIVO.PQC.PatrolInspBills.ViewModels;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses.Warehouses;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 拔脱力元数据
    /// </summary>
    internal class PatrolInspPulloutConfig : MultiDefectBillEntityConfig<PatrolInspPullout>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_PATROL_PULLOUT").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableSort();

            base.InitConfigMeta();
        }
    }
}
