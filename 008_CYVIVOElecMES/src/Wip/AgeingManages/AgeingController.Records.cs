/*
 * Queries ageing records: one method builds a filtered, sorted, paged list from search criteria,
 * and the other returns every record of one work order.
 */
using System;
using System.Linq;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.Tech.Processs;
using CYVIVO.Equipments;
using CYVIVO.Equipments.EquipAccounts.ApiModels;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    public partial class AgeingController : WipController
    {
        /// <summary>
        /// 获取老化记录
        /// </summary>
        public virtual EntityList<AgeingRecord> GetAgeingRecords(AgeingRecordCriteria criteria)
        {
            var extension = Query<AgeingRecord>();
            // Each filter is added only when its criterion is set, so empty criteria match all
            // records.
            if (criteria.WorkOrderId.HasValue) extension.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.Sn.IsNotEmpty()) extension.Where(p => p.Sn.Contains(criteria.Sn));
            if (criteria.EquipAccountNo.IsNotEmpty()) extension.Where(p => p.EquipAccount.Code.Contains(criteria.EquipAccountNo));
            // Both date bounds together keep only records lying wholly inside the range: with
            // range 1 to 5, a record from 2 to 6 fails the end check.
            if (criteria.AgeingDate.BeginValue.HasValue) extension.Where(p => p.BeginTime >= criteria.AgeingDate.BeginValue);
            if (criteria.AgeingDate.EndValue.HasValue) extension.Where(p => p.EndTime <= criteria.AgeingDate.EndValue);
            if (criteria.Batch.IsNotEmpty()) extension.Where(p => p.Batch.Contains(criteria.Batch));
            // Sorting follows the criteria's order list, paging its paging info, and view
            // properties are eager-loaded.
            return extension.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过工单id获取老化记录，
        /// </summary>
        public virtual EntityList<AgeingRecord> GetAgeingRecordListByWorkOrderId(double workOrderId, EagerLoadOptions eagerLoadOptions = null)
        {
            // No paging or ordering is applied; a null eagerLoadOptions is passed on unchanged.
            return Query<AgeingRecord>().Where(t => t.WorkOrderId == workOrderId).ToList(eagerLoadOptions: eagerLoadOptions);
        }
    }
}
