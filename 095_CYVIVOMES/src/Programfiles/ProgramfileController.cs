/*
 * Lists the BOM materials of a work order for one station and records that station's confirm and
 * download actions on them. GetProgramBomByWorkOrderId reads all StationProgramRecord rows for the
 * station and work order once. It then pages the WorkOrderBom rows and joins each one with its
 * Item and with the records that share its material. ConfirmProgram and DownloadProgram both go
 * through SaveRecord, which writes new StationProgramRecord rows that the listing later reads
 * back. GetFtpData builds a new FtpFileStorageProvider on every call.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// 程序文件：工位查阅工单BOM物料的程序，确认与下载记入工位确认程序记录
    /// </summary>
    public class ProgramfileController : DomainController
    {
        /// <summary>
        /// 程序文件所在的FTP（服务器配置 ftp.path、ftp.userName、ftp.password）
        /// </summary>
        public virtual FtpFileStorageProvider GetFtpData()
        {
            return new FtpFileStorageProvider();
        }

        /// <summary>
        /// 工单BOM物料的程序：每个BOM物料一行，带工位对它的确认与下载（确认过的为已确认，确认或下载过的不再标红）
        /// </summary>
        /// <param name="stationId">工位</param>
        /// <param name="workOrderId">工单</param>
        /// <param name="pagingInfo">BOM物料的分页</param>
        /// <param name="keyword">物料编码或名称的关键字</param>
        public virtual EntityList<CheckProgramBomViewModel> GetProgramBomByWorkOrderId(double stationId, double? workOrderId, PagingInfo pagingInfo, string keyword)
        {
            // With no work order the caller gets an empty list, not null.
            var list = new EntityList<CheckProgramBomViewModel>();
            if (!workOrderId.HasValue) return list;
            // These records are loaded once, before the loop, so each BOM row is matched against
            // them in memory instead of querying again.
            var records = Query<StationProgramRecord>().Where(p => p.StationId == stationId && p.WorkOrderId == workOrderId.Value)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Paging is applied to the BOM rows before the keyword filter runs. A page can
            // therefore come back with fewer rows than its page size, or with none, when the
            // keyword drops rows.
            foreach (var bom in Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId.Value).ToList(pagingInfo))
            {
                // This runs one Item lookup for each BOM row on the page.
                var item = RF.GetById<Item>(bom.ItemId);
                // The keyword is a case-sensitive substring test on the item's code or name. A
                // null or empty keyword keeps every row.
                if (!string.IsNullOrEmpty(keyword) && !(item.Code.Contains(keyword) || item.Name.Contains(keyword))) continue;
                // Records are matched by the BOM's material, not by the BOM row. Two BOM rows with
                // the same material therefore show the same records.
                var itemRecords = records.Where(r => r.BomItemId == bom.ItemId).ToList();
                var isConfirm = itemRecords.Any(r => r.OperationType == StationProgramOperationType.Confirm);
                // Any record at all counts as Confirm for ConfirmStatus and clears the red mark,
                // but IsConfirm needs a Confirm record. For example, a row with only one
                // Downloaded record gets ConfirmStatus Confirm, IsConfirm false and IsHighlightRed
                // false. A row with no records gets NotConfirm, false and true.
                list.Add(new CheckProgramBomViewModel
                {
                    BomId = bom.Id,
                    StationId = stationId,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    SpecificationModel = item.SpecificationModel,
                    ProgramfileName = itemRecords.Select(r => r.ProgramfileName).FirstOrDefault(n => !string.IsNullOrEmpty(n)),
                    ConfirmStatus = itemRecords.Any() ? ConfirmStatus.Confirm : ConfirmStatus.NotConfirm,
                    IsConfirm = isConfirm,
                    IsHighlightRed = !itemRecords.Any(),
                });
            }
            return list;
        }

        /// <summary>
        /// 确认程序：每个BOM物料记一条确认记录
        /// </summary>
        /// <param name="boms">选中的BOM物料程序</param>
        public virtual void ConfirmProgram(List<CheckProgramBomViewModel> boms)
        {
            // Each selected row is saved as its own record with its own Save call. An empty list
            // saves nothing.
            foreach (var bom in boms) SaveRecord(bom, StationProgramOperationType.Confirm);
        }

        /// <summary>
        /// 下载程序：记一条下载记录
        /// </summary>
        /// <param name="bom">下载的BOM物料程序</param>
        public virtual void DownloadProgram(CheckProgramBomViewModel bom)
        {
            SaveRecord(bom, StationProgramOperationType.Downloaded);
        }

        /// <summary>
        /// WorkOrderId and BomItemId come from the stored BOM row, and WorkOrderItemId is the work
        /// order's product; only StationId is taken from the view model. ProgramfileName is not set
        /// on the record.
        /// </summary>
        private void SaveRecord(CheckProgramBomViewModel bom, StationProgramOperationType operationType)
        {
            var workOrderBom = RF.GetById<WorkOrderBom>(bom.BomId);
            var workOrder = RF.GetById<WorkOrder>(workOrderBom.WorkOrderId);
            RF.Save(new StationProgramRecord
            {
                StationId = bom.StationId,
                WorkOrderId = workOrder.Id,
                WorkOrderItemId = workOrder.ProductId,
                BomItemId = workOrderBom.ItemId,
                OperationType = operationType,
            });
        }
    }
}
