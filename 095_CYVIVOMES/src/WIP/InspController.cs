/*
 * Handles collection events for inspection. A failed collection adds a defect on the product's
 * version. The first collection of a process in a work order requests a first-article inspection
 * bill. A finished product's barcode is queued for storage once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.MES.WIP.Products;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.Services;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 在制品采集的检验：不合格采集记缺陷记录，工单工序的首件生成首检单，完工产品成为待入库条码
    /// </summary>
    public class InspController : DomainController
    {
        /// <summary>
        /// 检验记录：采集结果不合格时，在产品的在制品版本上记一条该资源、工序、工位的缺陷
        /// </summary>
        public virtual void CreateInspRecords(WipCollectedEvent e)
        {
            if (e.Result != ResultType.Fail) return;
            // If the process record is missing, nothing is saved; otherwise each failed collection
            // records NgQty of 1.
            var process = RF.GetById<WipProductProcess>(e.WipProductProcessId);
            if (process == null) return;
            RF.Save(new WipProductDefect { VersionId = process.VersionId, ResourceId = e.ResourceId, ProcessId = e.ProcessId, StationId = e.StationId, Result = e.Result, NgQty = 1 });
        }

        /// <summary>
        /// 首检：工单在该工序的第一次采集生成首检单（首件条码为采集条码）
        /// </summary>
        public virtual void CreateFirstInsps(WipCollectedEvent e)
        {
            // Version Ids are loaded into memory first and then used in Contains to find this work
            // order's process rows.
            var versionIds = Query<WipProductVersion>().Where(p => p.WorkOrderId == e.WorkOrderId).ToList().Select(p => p.Id).ToList();
            if (versionIds.Count == 0) return;
            // Only exactly one matching process row triggers the bill. Zero rows, or a second row
            // for the same process (count 2), return without one.
            if (Query<WipProductProcess>().Where(p => versionIds.Contains(p.VersionId) && p.ProcessId == e.ProcessId).Count() != 1) return;
            // ICreateFirstInspBill is resolved from the service container on each call. The bill
            // covers a quantity of 1, this process and the collected Sn, and is stamped with local
            // time.
            AppRuntime.Service.Resolve<ICreateFirstInspBill>().GenerateFirstInspBill(new FirstInspBillEvent
            {
                WorkOrderId = e.WorkOrderId,
                ItemId = e.ItemId,
                Qty = 1,
                ResourceId = e.ResourceId,
                CollectionDate = DateTime.Now,
                ProcessIdList = new List<double> { e.ProcessId },
                Barcodes = new List<string> { e.Sn }
            });
        }

        /// <summary>
        /// 待入库条码：完工产品的条码记为其工单的待入库条码（已有的不重复）
        /// </summary>
        public virtual void CreateStorageBarcode(WipFinishedEvent e)
        {
            // The check filters by barcode only, so a barcode already waiting under any work order
            // is not added again.
            if (Query<ToStorageBarcode>().Where(p => p.Barcode == e.Sn).Count() > 0) return;
            RF.Save(new ToStorageBarcode { Barcode = e.Sn, Qty = 1, StorageWorkOrderId = e.WorkOrderId });
        }
    }
}
