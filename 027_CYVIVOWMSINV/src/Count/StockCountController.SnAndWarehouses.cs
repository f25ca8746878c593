/*
 * Records serial-number lines for stock count details and translates ERP warehouse codes into
 * local warehouse codes. AddStockCountSn builds a StockCountSn from a count detail, its packing
 * label and the serial's state, marks any abnormality and saves it. GetErpWarehouse lists the ERP
 * warehouses that have a local mapping, and GetWarehouses uses that mapping to return local codes.
 */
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
        /// 添加序列号
        /// </summary>
        /// <param name="dtl">盘点单明细</param>
        /// <param name="label"></param>
        /// <param name="snLabel"></param>
        public virtual void AddStockCountSn(StockCountDetail dtl, PackingLabel label, LabelSnLocationData snLabel, decimal confirmQty)
        {
            // If any of the three inputs is null, nothing is saved and no error is raised.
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
            // FinalQty starts as the confirmed quantity, so the check below compares the label's
            // quantity with what was confirmed: a label of 10 confirmed as 8 gives a container
            // quantity error.
            sn.FinalQty = confirmQty;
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
            // Temporary serials are always marked provisional. States other than First, Integrity
            // and Temporary leave Abnormality unset.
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
            // The input is a semicolon-separated list of ERP warehouse codes, for example "E1;E2".
            List<string> erps = ErpWarehouses.Split(';').ToList();
            // This keeps the local warehouses whose code is the WarehouseCode of one of the
            // requested ERP warehouses.
            EntityList<Warehouse> dataList = Query<Warehouse>().Join<ErpWarehouse>((x, y) => erps.Contains(y.Code) && x.Code == y.WarehouseCode).ToList();
            if (dataList.Count > 0)
            {
                var whCodeList = dataList.Select(p => p.Code).ToList();
                // The local codes are joined back with semicolons, giving for example "W1;W2".
                string Warehouses = string.Join(";", whCodeList);
                return Warehouses;
            }
            // When nothing matches, this returns null rather than an empty string.
            return null;
        }

        /// <summary>
        /// 获取查询条件的ERP仓库列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ErpWarehouse> GetErpWarehouse()
        {
            // Only ERP warehouses mapped to a non-empty local warehouse code are returned.
            return Query<ErpWarehouse>().Where(p => p.WarehouseCode != null && p.WarehouseCode != string.Empty).ToList();
        }
    }
}
