/*
 * Queries and creates warehouse return-inspection labels, stored as Warehouse entities. QueryData
 * turns a WarehouseCriteria into a paged list. CreateWarehouse copies a grass-silk bill onto a
 * Warehouse label, reusing the label already made for that bill if one exists, so repeated calls
 * update it instead of adding a duplicate.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PQC.GrassSilkBills;
using CYVIVO.QMS.Processes;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Receipt;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Lib.Extent;

namespace CYVIVO.PQC.GrassSilkBills
{
    public class WarehouseController : DomainController
    {
        public virtual EntityList<Warehouse> QueryData(WarehouseCriteria criteria)
        {
            // Only labels that have an inspection result are returned. Each WhereIf adds its
            // condition only when the matching criteria field is filled. Text fields match by
            // fuzzy contains, and the machine and item ids match by equality. Both date bounds are
            // inclusive, and either one may be given alone.
            var data = (this.Query<Warehouse>().Where(p => p.InspectionResult != null))
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ProcessCode.IsNullOrEmpty(), p => p.Process.Code.Contains(criteria.ProcessCode.ToFuzzyQuery()))
                .WhereIf(!criteria.Lot.IsNullOrEmpty(), p => p.Lot.Contains(criteria.Lot.ToFuzzyQuery()))
                .WhereIf(!criteria.MachineId.IsNullOrEmpty(), p => p.MachineId == criteria.MachineId)
                .WhereIf(!criteria.MixedBatchNo.IsNullOrEmpty(), p => p.MixedBatchNo.Contains(criteria.MixedBatchNo.ToFuzzyQuery()))
                .WhereIf(criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.ColorMasterBatch.IsNotEmpty(), p => p.ColorMasterBatch.Contains(criteria.ColorMasterBatch.ToFuzzyQuery()))
                .WhereIf(criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue)
                .WhereIf(!criteria.ItemId.IsNullOrEmpty(), p => p.ItemId == criteria.ItemId)
                .WhereIf(!criteria.Label.IsNullOrEmpty(), p => p.Label.Contains(criteria.Label.ToFuzzyQuery()))
                .WhereIf(criteria.BusinessType.HasValue, p => (int?)p.BusinessType == (int?)criteria.BusinessType);
            // Applies the criteria's paging and eagerly loads view properties for display.
            return data.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Bill创建提仓标签。
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual void CreateWarehouse(GrassSilkBill bill)
        {
            // Reloads the bill by id with its view properties, so WipResource and the other copied
            // fields come from the stored record rather than from the caller's instance.
            bill = RF.GetById<GrassSilkBill>(bill.Id, new EagerLoadOptions().LoadWithViewProperty());
            // 1.1判断 Warehouse是否存在
            var itemLabel = this.Query<Warehouse>().Where(p => p.ParentLabel == bill.Label && p.Label == bill.Label).ToList().FirstOrDefault();
            // A label whose ParentLabel and Label both equal the bill's label is reused; otherwise
            // a new one is created.
            if (itemLabel == null)
            {
                itemLabel = new Warehouse();
            }
            itemLabel.ParentLabel = bill.Label;
            itemLabel.Label = bill.Label;
            itemLabel.VolumeNoSortie = bill.Sorties;
            itemLabel.ProcessId = bill.ProcessId;

            itemLabel.QualityGrade = bill.QualityLevel;
            itemLabel.ProductionUsagePlanId = bill.ProductionUsagePlanId;
            itemLabel.ColorMasterBatch = bill.ColorMaster;
            itemLabel.Lot = bill.BatchNo;
            itemLabel.ContractNo = bill.ContractNo;
            itemLabel.ProductionNoteNo = bill.ProductionNoteNo;
            itemLabel.Specification = bill.Model;
            // The bill must reference a machine here, because WipResource.Id is read without a
            // null check.
            itemLabel.MachineId = bill.WipResource.Id;
            itemLabel.Qty = bill.Qty.ToDecimal(-1);
            itemLabel.UnitId = bill.UnitId;
            itemLabel.VolumeQty = bill.VolumesQty;
            itemLabel.ItemId = bill.ItemId.ToDouble();
            itemLabel.InspectionType = InspectionType.GrassSilkBill;
            // Save inserts the new label or updates the reused one.
            RF.Save(itemLabel);
        }
    }
}
