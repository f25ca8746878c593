/*
 * Builds one filtered, sorted and paged query over material inspection bills from a criteria
 * object. Each field that is set adds one Where clause to the same query. The caller's sort is
 * used when given, otherwise newest first, and the page is loaded with view properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using InspectionCategory = CYVIVO.PQC.MaterialInspBills.Enum.InspectionCategory;

namespace CYVIVO.PQC.MaterialInspBills
{
    public partial class MaterialInspBillController
    {
        /// <summary>
        /// 按查询条件查询生产原料检验单
        /// </summary>
        public virtual EntityList<MaterialInspBill> GetMaterialInspBills(MaterialInspBillCriteria criteria, PagingInfo pagingInfo)
        {
            // Null criteria is rejected up front, since every filter below reads from it.
            if (criteria == null) throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            var queryer = Query<MaterialInspBill>();
            // Text fields match by substring, so No "01" finds "MI0012". Empty text adds no
            // filter.
            if (criteria.No.IsNotEmpty()) queryer.Where(p => p.No.Contains(criteria.No));
            if (criteria.ProductionNoteNo.IsNotEmpty()) queryer.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.WorkOrderId.HasValue) queryer.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.MachineId.HasValue) queryer.Where(p => p.MachineId == criteria.MachineId);
            if (criteria.ProcessId.HasValue) queryer.Where(p => p.ProcessId == criteria.ProcessId.Value);
            if (criteria.InspectionState.HasValue) queryer.Where(p => p.InspectionState == criteria.InspectionState.Value);
            if (criteria.InspectionCategory.HasValue) queryer.Where(p => p.InspectionCategory == criteria.InspectionCategory);
            if (criteria.InspectionResult.HasValue) queryer.Where(p => p.InspectionResult == criteria.InspectionResult);
            // Both date bounds are inclusive, and either one may be missing.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // The caller's sort order wins. With none given, the most recently created bills come
            // first.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) queryer.OrderBy(criteria.OrderInfoList);
            else queryer.OrderByDescending(p => p.CreateDate);
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
