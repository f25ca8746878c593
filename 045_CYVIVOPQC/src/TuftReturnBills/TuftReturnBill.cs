/*
 * Declares the root DataEntity for this bill, tied by attributes to TuftReturnBillCriteria for
 * condition queries and to CommonConfigs.NoConfig.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.PQC.TuftReturnBills
{
    /// <summary>
    /// 簇绒退纱检验单
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(TuftReturnBillCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [Label("簇绒退纱检验")]
    public partial class TuftReturnBill : DataEntity
    {
        public TuftReturnBill()
        {

        }
    }

}
