/*
 * Queries and deletes Barcode rows: lookups by Sn or by Sn/LinkSn, a work order membership check,
 * a batched multi-Sn lookup, a paged per-work-order list and a delete by Id. Blank or empty input
 * returns null, false or an empty list before any query runs.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Barcodes
{
    /// <summary>
    /// 产品条码控制器
    /// </summary>
    public class BarcodeController : DomainController
    {
        /// <summary>
        /// 按条码（SN）取条码，没有时返回 null
        /// </summary>
        public virtual Barcode GetBarcode(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn)) return null;
            // FirstOrDefault is applied with no ordering, so when several rows share the Sn, the
            // row returned is the database's choice.
            return Query<Barcode>().Where(p => p.Sn == sn).FirstOrDefault();
        }

        /// <summary>
        /// 取条码号或关联序列号为 <paramref name="linkSn"/> 的条码，没有时返回 null
        /// </summary>
        public virtual Barcode GetBarcodeByLinkSn(string linkSn)
        {
            if (string.IsNullOrWhiteSpace(linkSn)) return null;
            return Query<Barcode>().Where(p => p.Sn == linkSn || p.LinkSn == linkSn).FirstOrDefault();
        }

        /// <summary>
        /// 条码（SN）是否属于指定工单
        /// </summary>
        public virtual bool Exists(string sn, double workOrderId)
        {
            if (string.IsNullOrWhiteSpace(sn)) return false;
            // Only the pairing of Sn and work order counts. The same Sn on another work order
            // gives false.
            return Query<Barcode>().Where(p => p.Sn == sn && p.WorkOrderId == workOrderId).Count() > 0;
        }

        /// <summary>
        /// 按条码（SN）列表批量取条码
        /// </summary>
        public virtual EntityList<Barcode> GetBarcodesBySns(List<string> sns)
        {
            if (sns == null || sns.Count == 0) return new EntityList<Barcode>();
            // SplitContains hands the lambda sub-lists named batch, so each query's Contains list
            // covers one batch rather than all of sns.
            return sns.SplitContains((List<string> batch) => Query<Barcode>().Where(p => batch.Contains(p.Sn)).ToList());
        }

        /// <summary>
        /// 取工单的条码，按排序信息排序、分页
        /// </summary>
        public virtual EntityList<Barcode> GetBarcodes(double workOrderId, IList<OrderInfo> orders = null, PagingInfo pagingInfo = null)
        {
            return Query<Barcode>().Where(p => p.WorkOrderId == workOrderId).OrderBy(orders).ToList(pagingInfo);
        }

        /// <summary>
        /// 删除条码（报工失败时撤回本次生成的条码）
        /// </summary>
        public virtual void RemoveBarcodeById(double id)
        {
            // Deletes by Id directly through DB.Delete without loading the entity. An Id that
            // matches no row deletes nothing, and the affected count is discarded.
            DB.Delete<Barcode>().Where(p => p.Id == id).Execute();
        }
    }
}
