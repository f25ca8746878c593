using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 删除序列号
        /// </summary>
        /// <param name="snIdList"></param>
        public virtual void DeleteStockCountSns(List<double> snIdList)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                EntityList<StockCountSn> snList = GetStockCountSns(snIdList);
                StockCount bill = snList.FirstOrDefault().StockCount;
                // Serials can be removed only while the sheet is audited, partly counted or fully
                // counted.
                if (bill.State != CountState.Audit && bill.State != CountState.PartCount && bill.State != CountState.FinishCount)
                {
                    throw new ValidationException("单据状态不是审核、部分盘点、已盘点,序列号不能进行删除".L10N());
                }
                List<double> idList = snList.Select(p => p.StockCountDetailId).Distinct().ToList();
                EntityList<StockCountDetail> dtlList = GetStockCountDetailList(idList);
                dtlList.ForEach(dtl =>
                {
                    decimal? confirmQty = snList.Where(t => t.StockCountDetailId == dtl.Id).Sum(t => t.ConfirmQty);
                    decimal? secondConfirmQty = snList.Where(t => t.StockCountDetailId == dtl.Id).Sum(t => t.SecondCountConfirmQty ?? 0);
                    dtl.ActualCountQty = dtl.ActualCountQty - confirmQty;
                    // The recount is only reduced when a recount was recorded, so lines without
                    // one keep a null recount.
                    if (dtl.SecondCountQty != null)
                    {
                        dtl.SecondCountQty = dtl.SecondCountQty - secondConfirmQty;
                    }
                    // Difference is taken against the recount when one exists, otherwise against
                    // the first count; e.g. Qty 10, SecondCountQty 8 gives -2.
                    dtl.DiffCountQty = dtl.SecondCountQty != null ? dtl.SecondCountQty.Value - dtl.Qty : dtl.ActualCountQty - dtl.Qty;
                    // Remaining serials are this line's serials on the bill that are not in the
                    // deletion set.
                    List<StockCountSn> remainSnList = bill.StockCountSnList.Where(t => !snIdList.Contains(t.Id) && t.StockCountDetailId == dtl.Id).ToList();
                    if (!remainSnList.Any())
                    {
                        dtl.IsImportSn = false;
                        // A line created during counting is removed once it has no serials left
                        // and nothing counted.
                        if (dtl.IsNewInventory && dtl.ActualCountQty <= 0)
                            dtl.PersistenceStatus = PersistenceStatus.Deleted;
                    }
                });
                // Serials and lines are saved in one transaction, so if either save fails, neither
                // change is kept.
                snList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(snList);
                RepositoryFactory.Save(dtlList);
                tran.Complete();
            }
        }

        /// <summary>
        /// 添加序列号
        /// </summary>
        /// <param name="dtl">盘点单明细</param>
        /// <param name="label"></param>
        /// <param name="snLabel"></param>
        public virtual void AddStockCountSn(StockCountDetail dtl, PackingLabel label, LabelSnLocationData snLabel, decimal confirmQty)
        {
            // Missing input adds nothing and raises no error.
            if (dtl == null || label ==null || snLabel ==null)
            {
                return;
            }
            StockCountSn sn = new StockCountSn();
            sn.LineNo = dtl.LineNo;
            sn.PackageNo = label.PackageNo;
            sn.SN = label.No;
            sn.ItemId = dtl.ItemId;
            sn.Qty = label.Qty;
            sn.SourceType = SourceType.PreLabel;
            sn.ConfirmQty = confirmQty;
            sn.SnState = snLabel.SNState;
            sn.FinalQty = confirmQty;
            // First or intact labels are flagged when the confirmed quantity differs from the
            // label quantity; e.g. label 50, confirmed 48.
            if (snLabel.SNState == SNState.First || snLabel.SNState == SNState.Integrity)
            {
                if (label.Qty == sn.FinalQty)
                {
                    sn.Abnormality = null;
                }
                else
                {
                    sn.Abnormality = Abnormality.ContainerQtyError.ToLabel();
                }
            }
            // Temporary labels are always flagged as provisional. Other states leave the anomaly
            // unset.
            if (snLabel.SNState == SNState.Temporary)
            {
                sn.Abnormality = Abnormality.Provisional.ToLabel();
            }
            sn.StockCountId = dtl.StockCountId;
            sn.StockCountDetailId = dtl.Id;
            RepositoryFactory.Save(sn);
        }

        /// <summary>
        /// 获取查询条件的仓库列表
        /// </summary>
        /// <returns></returns>
        /// <param name="ErpWarehouses">Erp仓库代码</param>
        public virtual string GetWarehouses(string ErpWarehouses)
        {
            // Takes semicolon-separated ERP codes and returns matching warehouse codes joined the
            // same way, or null when none match.
            List<string> erps = ErpWarehouses.Split(';').ToList();
            EntityList<Warehouse> dataList = Query<Warehouse>().Join<ErpWarehouse>((x, y) => erps.Contains(y.Code) && x.Code == y.WarehouseCode).ToList();
            if (dataList.Count > 0)
            {
                var whCodeList = dataList.Select(p => p.Code).ToList();
                string Warehouses = string.Join(";", whCodeList);
                return Warehouses;
            }
            return null;
        }

        /// <summary>
        /// 获取查询条件的ERP仓库列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ErpWarehouse> GetErpWarehouse()
        {
            return Query<ErpWarehouse>().Where(p => p.WarehouseCode != null || p.WarehouseCode != string.Empty).ToList();
        }
    }
}
