/*
 * Works out what a scanned keyword refers to within a warehouse by trying lookups in a fixed
 * order. The order is storage location, LPN in onhand stock, packing label, item, valid project,
 * employee customer, task number, then lot. The first lookup that finds something fills an
 * AutoScanData and returns at once, so a keyword that matches several kinds is reported only as
 * the earliest one. Location and LPN matches can also throw ValidationException when the location
 * is unusable. If every lookup misses, a ValidationException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 通用控制器
    /// </summary>
    public partial class WmsCommonController : DomainController
    {
        #region 数据转化

        #endregion

        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanForInv([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("是否校验立库库位")] bool isLiku)
        {
            // Reused by every branch except the label branch, which replaces it with the object
            // built by GetLabelData.
            AutoScanData data = new AutoScanData();
            var location = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, keyWord);
            if (location != null)
            {
                // These checks throw rather than fall through, so a disabled or frozen location
                // never gets tested as an LPN or a label.
                if (location.State == State.Disabled)
                    throw new ValidationException("库位已禁用".L10N());

                if (location.IsFrozen)
                    throw new ValidationException("库位已冻结".L10N());

                // The manual-grounding rule is enforced only when the caller passes isLiku as
                // true.
                if (isLiku && !location.IsAllowManualGrounding)
                    throw new ValidationException("库区不允许人工上架".L10N());

                data.Id = location.Id;
                // Code and LocCode get the scanned text itself, not a value read back from the
                // location entity.
                data.Code = keyWord;
                data.LocCode = keyWord;
                data.Type = 0;
                return data;
            }
            var lpnList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandForAutoScan(warehouseId, lpnQ => lpnQ.Where(p => p.Lpn == keyWord));
            if (lpnList.Count > 0)
            {
                // This throws only when none of the onhand rows allow manual grounding. If at
                // least one row allows it, the lookup goes on.
                if (!lpnList.Any(f => f.IsAllowManualGrounding))
                    throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());

                // The location comes from the first onhand row, even when the LPN's stock spans
                // several rows.
                data.LocCode = lpnList.FirstOrDefault().StorageLocationCode;
                data.LocId = lpnList.FirstOrDefault().StorageLocationId;
                data.Code = keyWord;
                data.Lpn = keyWord;
                data.Type = 1;
                return data;
            }
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord, true, new EagerLoadOptions().LoadWithViewProperty());

            if (label != null)
            {
                // GetLabelData builds the whole result, including its Type, so nothing set earlier
                // on data survives.
                data = GetLabelData(label);
                return data;
            }

            // The keyword is passed as a one-element code list, and only the first returned item
            // is used.
            var item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { keyWord }, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (item != null)
            {
                data.Code = keyWord;
                data.ItemCode = keyWord;
                data.ItemName = item.Name;
                data.ItemManager = item.ItemManagerName;
                data.ItemSpecificationModel = item.SpecificationModel;
                data.Type = 3;
                return data;
            }
            // Only projects in the Valid state count. Projects in any other state fall through to
            // the customer lookup.
            var project = this.Query<Common.ProjectMaintain>().Where(p => p.Code == keyWord && p.State == State.Valid).FirstOrDefault();
            if (project != null)
            {
                data.Code = keyWord;
                data.ProjectNo = keyWord;
                data.Type = 4;
                return data;
            }
            var customer = AppRuntime.Service.Resolve<CYVIVO.CSM.Customers.CustomerController>().GetCustomer(CSM.Customers.CustomerType.Employee, keyWord, null).FirstOrDefault();
            if (customer != null)
            {
                data.Code = keyWord;
                data.StorerCode = keyWord;
                data.Type = 5;
                return data;
            }
            // Unlike the project lookup, task numbers are matched on code alone, with no state
            // filter.
            var taskNo = this.Query<Common.TaskNoMaintain>().Where(p => p.Code == keyWord).FirstOrDefault();
            if (taskNo != null)
            {
                data.Code = keyWord;
                data.TaskNo = keyWord;
                data.Type = 6;
                return data;
            }
            // The lot lookup is the last attempt. Lot codes are matched only after every other
            // kind has missed.
            var taskNoLot = this.Query<CYVIVO.Inventory.Commom.Lot>().Where(p => p.Code == keyWord).FirstOrDefault();
            if (taskNoLot != null)
            {
                data.Code = keyWord;
                data.LotCode = keyWord;
                data.Type = 7;
                return data;
            }
            // Reached only when all eight lookups found nothing.
            throw new ValidationException("扫描的序列号/库位不存在或序列号已作废!");
        }



    }
}
