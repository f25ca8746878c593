/*
 * Query criteria for the market view model. It reuses the base criteria but forces BillType to
 * PatrolBillType.Market before fetching.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.PQC.PatrolInspBills.Singles;
using CYVIVO.Resources.Employees;

namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{
    /// <summary>
    /// 超市草巡检查询实体
    /// </summary>
    [Label("超市草巡检查询实体")]
    [Serializable]
    [QueryEntity]
    public class MarketPatrolInspBillViewModelCriteria : PatrolInspBillViewModelCriteria
    {
        protected override EntityList Fetch()
        {
            // Assigned inside Fetch, before GetList, overwriting any BillType a caller set.
            this.BillType = PatrolBillType.Market;
            return this.GetList();
        }
    }
}
