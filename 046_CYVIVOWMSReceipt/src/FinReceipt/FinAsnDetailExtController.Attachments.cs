/*
 * Manages image attachments and warehouse lookups for finished-goods ASN detail lines. Attachments
 * are read by their owning detail id and deleted inside a database transaction: each one's stored
 * file is removed first, then its row. The lookups join a detail to its ERP warehouse or item to
 * return a warehouse code, an order number or a sales area. The codes 1 and 2 match
 * AsnFileTypeEnum.
 */
using CYVIVO.Api;
using CYVIVO.Common.Attachments;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.FeiShu.Trancefer.FeiShu;
using CYVIVO.Instances.Ftp;
using CYVIVO.WMS.Receipt.AsnAttachment;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CYVIVO.WMS.Receipt.FinReceipt.FinAsnDetailExtController;
using CYVIVO.Items;
namespace CYVIVO.WMS.Receipt.FinReceipt
{


    public partial class FinAsnDetailExtController : DomainController
    {
        /// <summary>
        /// Values 1 and 2 match the WarehouseName codes that GetAsnAnsDtlInfo sets for
        /// finished-goods (成品仓) and parts (配件仓) warehouses.
        /// </summary>
        public enum AsnFileTypeEnum
        {
            CP = 1, // 成品
            PJ = 2  // 配件
        }

        public virtual EntityList<FinAsnDetailAttachment> GetFinAsnDetailAttachment(double FinAsnDetailId)
        {
            var FinAsnDetailAttachments = Query<FinAsnDetailAttachment>().Where(p => p.OwnerId == FinAsnDetailId)
                .ToList(eagerLoadOptions: new Domain.EagerLoadOptions().LoadWithViewProperty());
            return FinAsnDetailAttachments;
        }
        public virtual List<AreaFinAsnDtlDto> GetFinAsnDtlList(List<double> detailListIds)
        {
            // The inner join to Item drops any requested detail whose ItemId has no Item, so the
            // result can be shorter than detailListIds. Each entry pairs a detail id with that
            // item's SaleArea.
            var items = DB.Query<FinAsnDetail>()
                .Join<CYVIVO.Items.Item>((f, item) => item.Id == f.ItemId)
                .Where(f => detailListIds.Contains(f.Id))
                .Select((f, item) => new
                {
                    FinAsnDetailId = f.Id,
                    SaleArea = item.SaleArea
                }).ToList<AreaFinAsnDtlDto>().ToList();
            return items;
        }

        /// <summary>
        /// Deletes the given ids inside a transaction on the MES connection. The loaded attachment
        /// list supplies each stored file's name and path, and ids missing from that list are
        /// skipped.
        /// </summary>
        private void DeleteImagesFunc(List<double> idsToDelete, Domain.EntityList<FinAsnDetailAttachment> FinAsnDetailAttachments, double FinAsnDetailId)
        {
            //这部分是附件表的处理流程
            var attachmentController = Service.Resolve<AttachmentController>();
            try
            {
                using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
                {
                    foreach (var deleteId in idsToDelete)
                    {
                        //这部分是结构体查找 并清除ftp硬盘记录清楚
                        var attachment = FinAsnDetailAttachments?.FirstOrDefault(a => a.Id == deleteId);
                        if (attachment == null) continue;

                        // 使用附件的 FilePath 属性来构建完整的文件路径
                        if (!string.IsNullOrWhiteSpace(attachment.FilePath) && !string.IsNullOrWhiteSpace(attachment.FileName))
                        {
                            attachmentController.DeleteFile(attachment.FileName, attachment.FilePath);
                        }

                        // A failure removing one row is caught, so the loop continues with the
                        // remaining ids and the scope can still complete.
                        try
                        {
                            DeleteFinAsnDetailImages(deleteId, FinAsnDetailId);
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    // 提交事务
                    scope.Complete();

                }

            }
            catch (Exception ex)
            {
                // Any other failure leaves the scope before Complete runs, so the transaction is
                // not completed. The caller receives the original exception as the inner
                // exception.
                throw new Exception($"图片删除失败：" + ex.Message, ex);
            }
        }
        //删除数据库图片表数据
        private void DeleteFinAsnDetailImages(double deleteId, double FinAsnDetailId)
        {
            // Matching on both id and owner means a row is removed only if it belongs to the given
            // detail.
            var attachment = Query<FinAsnDetailAttachment>()
                .Where(p => p.Id == deleteId && p.OwnerId == FinAsnDetailId)
                .FirstOrDefault();
            if (attachment != null)
            {
                DB.Delete<FinAsnDetailAttachment>().Where(p => p.Id == attachment.Id).Execute();
            }
        }


        [ApiService("获取显示对应仓库明细Id以及Asn单号信息")]
        public virtual FinAsnDtlVO GetAsnAnsDtlInfo(double dtlId, string no)
        {
            // Finds the ERP warehouse of detail dtlId through its ToErpWarehouseId; the result is
            // null when the detail or its warehouse does not exist.
            var waredtl = DB.Query<ErpWarehouse>()
            .Join<FinAsnDetail>((wa, dtl) => wa.Id == dtl.ToErpWarehouseId && dtl.Id == dtlId).FirstOrDefault();



            FinAsnDtlVO listNew = new FinAsnDtlVO();
            //这部分主要是为了获取的id以及单号
            listNew.Id = dtlId;
            listNew.No = no;
            //这部分是为了进行设置仓库类型 0为默认值 1为成品仓 2为配件仓
            if (waredtl != null && !string.IsNullOrWhiteSpace(waredtl.Name))
            {
                // 判断是否包含成品仓标识
                if (waredtl.Name.Contains("成品仓"))
                {
                    // Names are tested for 成品仓 before 配件仓, so a name containing both yields 1. A
                    // name containing only 配件仓 yields 2, and a null, blank or other name yields 0.
                    listNew.WarehouseName = 1; // 成品仓
                }
                else if (waredtl.Name.Contains("配件仓"))
                {
                    listNew.WarehouseName = 2; // 配件仓
                }
                else
                {
                    listNew.WarehouseName = 0; // 其他仓库
                }
            }
            else
            {
                // 仓库信息为空时默认为其他仓库
                listNew.WarehouseName = 0;
            }

            return listNew;
        }
        /// <summary>
        /// Resolves a serial number to its detail id, order number and warehouse name. The inner
        /// join keeps only details that own an AsnSn with this exact SN. The left joins let No and
        /// WarehouseName come back null when the order or warehouse row is missing, and the result
        /// is null when no SN matches.
        /// </summary>
        public virtual FinAsnDtlVO GetAsnAnsDtlAndWareName(string sn)
        {
            // 参数校验：避免空参数查询
            if (string.IsNullOrWhiteSpace(sn))
            {
                throw new ArgumentNullException(nameof(sn), "SN码不能为空或仅包含空白字符");
            }

            // 连表查询：FinAsnDetail -> ErpWarehouse
            var WareNameInfo = DB.Query<FinAsnDetail>()
                // 内连：只保留两表均匹配的记录（FinAsnDetail必须有对应AsnSn）
                .Join<AsnSn>((dtl, asnSn) => dtl.Id == asnSn.AsnDetailId && asnSn.SN == sn)
                .LeftJoin<ErpWarehouse>((dtl, wa) => dtl.ToErpWarehouseId == wa.Id)
                .LeftJoin<FinAsn>((dtl, finAsn) => dtl.AsnId == finAsn.Id)
                // 选择需要返回的字段
                .Select<AsnSn, ErpWarehouse, FinAsn>((dtl, asnSn, wa, finAsn) => new
                {

                    No = finAsn.No,
                    Id = dtl.Id,
                    // 仓库名称，若无匹配的仓库则为null
                    WarehouseName = wa.Name
                }).FirstOrDefault<FinAsnDtlVO>();

            return WareNameInfo;
        }


        /// <summary>
        /// 转换字节大小为易读的文件大小字符串
        /// </summary>
        /// <param name="bytes">字节数</param>
        /// <returns>格式化后的字符串，如 1.5MB、2GB</returns>
        private string ConvertBytesToFileSizeString(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unitIndex = 0;

            // 超过1024就转换为更高单位
            while (size >= 1024 && unitIndex < units.Length - 1)
            {
                // Divides by 1024 until the value is under 1024 or the unit reaches TB. For
                // example, 1536 becomes 1.5 with KB and prints as 1.5KB, while 5 bytes stays 5B.
                size /= 1024;
                unitIndex++;
            }

            // 保留2位小数（如1.23MB）
            return $"{size:0.##}{units[unitIndex]}";
        }


    }
}
