/*
 * Handles three receipt-notice (ASN) operations: checking that an ASN still has lines not
 * inspected as passed, exporting the delivery details of ASNs matching a criteria into a
 * single-sheet table, and creating ASNs from a product-to-ASN event. CreateAsn runs the incoming
 * remote events through ValidateRemoteAsnEventEmpty and then ValidateRemoteAsnEventData, which
 * returns the Asn entities and is also given the packing-label list. It then looks up lots in one
 * batch and decides per order type whether details need incoming inspection. It saves ASNs, serial
 * records and labels inside one WMS transaction scope, and notifies scheduling only after that
 * scope has completed.
 */
namespace CYVIVO.WMS.Receipt
{
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.CSM;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Core.Common.Models;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.Services;
    using CYVIVO.Utils;
    using CYVIVO.WMS.Common;
    using CYVIVO.EventMessages.Receipt;
    using System.Collections.Generic;
    using CYVIVO.WMS.Labels;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Inventory.Commom;
    using System;
    using System.Transactions;
    using System.Data;
    using CYVIVO.WMS.Receipt.Receipt.Service;
    using CYVIVO.Core.Enums;

    public partial class AsnController : DomainController
    {
        /// <summary>
        /// ValidateDetailInspectResult
        /// </summary>
        /// <param name="asnNo"></param>
        public virtual void ValidateDetailInspectResult(string asnNo)
        {
            // Eager-loads view properties so that AsnDetailList and its inspection results are
            // available to the check below.
            var entity = Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // All() is true for an empty detail list, so an ASN without details also throws; a
            // detail with no result is compared using the enum's default value.
            if (entity.AsnDetailList.All(p => p.InspectionResult.GetValueOrDefault() == InspectionResult.Pass))
            {
                throw new ValidationException("当前收料通知单已全部合格上架，不存在来料不良！".L10N());
            }
        }

        /// <summary>
        /// ExportAsnDeliveryDtls
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual ExportDataTable ExportAsnDeliveryDtls(AsnCriteria criteria)
        {
            // ASNs are fetched by criteria first, then delivery details are loaded with one
            // service call per ASN Id.
            var asnList = this.ServiceResolver.Resolve<AsnService>().GetAsns(criteria);
            List<double> ids = asnList.Select(p => p.Id).ToList();
            var deliveryDetails = new EntityList<AsnDeliveryDetailViewModel>();
            ids.ForEach(e =>
            {
                deliveryDetails.AddRange(this.ServiceResolver.Resolve<AsnService>().GetAsnDeliveryDetailViewModels(e));
            });

            // The order of these headers fixes the cell index each detail field is written to
            // below, so adding or moving a header means shifting every dr[n] assignment.
            var columns = new string[] { "ASN单号", "行号", "ERP子库", "采购订单号", "发运订单号","是否生成标签", "物料编码", "物料名称",
                "规格型号", "物料扩展属性", "单位(主)", "预期数量(主)", "已收数量(主)", "取消数量(主)", "合格数量(主)", "不合格数量(主)",
                "来料退货数(主)", "已上架数(主)", "相关单号", "批号", "BOM版本", "明细备注" };

            ExportDataTable exportModel = new ExportDataTable();

            DataTable dt = new DataTable();
            // Columns added by name only are string columns, so every value written below is
            // stored as text.
            columns.ForEach(column =>
            {
                dt.Columns.Add(column);
            });

            // Sorting by AsnNo then LineNo keeps the rows of each ASN together and in line order,
            // whatever order the per-ASN calls returned them in.
            deliveryDetails.OrderBy(p => p.AsnNo).ThenBy(p => p.LineNo).ForEach(detail =>
            {
                var dr = dt.NewRow();
                dr[0] = detail.AsnNo;
                dr[1] = detail.LineNo;
                dr[2] = detail.ToErpWarehouse?.Name;
                dr[3] = detail.PoNos;
                dr[4] = detail.SoNos;
                dr[5] = detail.IsGenerate;
                dr[6] = detail.ItemCode;
                dr[7] = detail.ItemName;
                dr[8] = detail.ItemSpec;
                dr[9] = detail.ItemExtPropName;
                dr[10] = detail.UnitName;
                dr[11] = detail.ExpectQty;
                dr[12] = detail.ReceiveQty;
                dr[13] = detail.CancelQty;
                dr[14] = detail.PassQty;
                dr[15] = detail.FailQty;
                dr[16] = detail.ReturnQty;
                dr[17] = detail.GroupQty;
                dr[18] = detail.OrderNo;
                dr[19] = detail.Remark;
                dr[20] = detail.LotAtt08;
                dr[21] = detail.FEntryNote;

                dt.Rows.Add(dr);
            });
            // Sheet name, table and header array are appended in step, so entry i of each list
            // describes the same sheet.
            exportModel.SheetNames.Add("送货明细");
            exportModel.Tables.Add(dt);
            exportModel.Columns.Add(columns);
            return exportModel;
        }

        /// <summary>
        /// CreateAsn
        /// </summary>
        /// <param name="productdata"></param>
        public virtual void CreateAsn(ProductToAsnEvent productdata)
        {
            #region 获取数据
            List<RemoteAsnEvent> remoteAsnList = new List<RemoteAsnEvent>();
            remoteAsnList.AddRange(productdata.RemoteAsnEventList);
            var asnSnList = new EntityList<AsnSn>();
            var packingLabelList = new EntityList<PackingLabelEx>();
            //空判断
            ValidateRemoteAsnEventEmpty(remoteAsnList);
            //格式校验
            var asnList = ValidateRemoteAsnEventData(remoteAsnList, packingLabelList);

            if (asnSnList.Count > 0)
            {
                this.ServiceResolver.Resolve<AsnService>().ValidateNewAsnSn(asnSnList.ToList());
            }
            #endregion
            var lotController = this.ServiceResolver.Resolve<LotController>();
            var lotCodes = new List<string>();
            // Distinct lot codes from every detail of every ASN are gathered so lots can be
            // fetched in one call; ToDictionary throws if that call returns two lots with the same
            // Code.
            asnList.ForEach(p => lotCodes.AddRange(p.AsnDetailList.Select(q => q.Lot).ToList().Distinct().ToList()));
            var lotDict = lotController.GetLot(lotCodes.Distinct().ToList()).ToDictionary(p => p.Code);
            //获取需要做检验的单据类型
            var funs = this.ServiceResolver.Resolve<TransactionController>().GetFunctionByTypes(asnList.Select(f => f.OrderType.ToString()).ToList());
            // Lot inserts, ASN, serial and label saves and the external upload all commit or roll
            // back together; if anything throws before Complete, none of it is kept.
            using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                asnList.ForEach(p =>
                {
                    bool IsIqc = false;
                    // The order type's string form is matched against a function Code; an order
                    // type with no matching function is treated as not needing inspection.
                    if (funs.FirstOrDefault(f => f.Code == p.OrderType.ToString())?.IsQc ?? false)
                    {
                        IsIqc = true;
                    }
                    p.AsnDetailList.ForEach(q =>
                    {
                        Lot lot;
                        lotDict.TryGetValue(q.Lot, out lot);
                        // TryGetValue leaves lot null when the code is unknown; such a lot is
                        // inserted unless its code is "LotDefault".
                        if (lot == null)
                        {
                            if (q.Lot != "LotDefault")
                            {
                                this.ServiceResolver.Resolve<AsnService>().InsertLot(q, false);
                            }
                        }
                        // Every detail of an ASN gets the same inspection flag, taken from the
                        // ASN's order type.
                        q.IsNeedIqc = IsIqc;
                    });
                });

                EntityList<AsnSn> asnSnInsertList = new EntityList<AsnSn>();
                foreach (var asn in asnList)
                {
                    var currentAsnSnList = asn.GetAsnSn();
                    if (currentAsnSnList != null) asnSnInsertList.AddRange(currentAsnSnList);
                }

                // ASNs are saved before their serial records, which are then forced to New so the
                // repository inserts them.
                RepositoryFactory.Save(asnList);
                asnSnInsertList.ForEach(s => s.PersistenceStatus = PersistenceStatus.New);
                RepositoryFactory.Save(asnSnInsertList);

                if (packingLabelList.Count > 0)
                {
                    this.ServiceResolver.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabelList, OperateType.CaseToAsn);
                }

                //来源为MES的销售退货收货单上传外部系统
                var uploadSaleReturnAsn = asnList.Where(p => p.OrderType == OrderType.OutboundReturnSalesOrder && (p.AsnSource == AsnSource.Mes || p.AsnSource == AsnSource.MesWay)).ToList();
                // Only sales-return ASNs whose source is Mes or MesWay are passed here; the call
                // is still made when that list is empty.
                this.ServiceResolver.Resolve<AsnServiceUploadController>().UploadExternalSystem(uploadSaleReturnAsn, OrderType.OutboundReturnSalesOrder, 1);
                transactionScope.Complete();
            }

            //通知排程
            ProcessAsnSchedule(asnList.ToList());
        }

        /// <summary>
        /// 空判断
        /// </summary>
        /// <param name="remoteAsnList"></param>
        private void ValidateRemoteAsnEventEmpty(List<RemoteAsnEvent> remoteAsnList)
        {
            // An order type is valid only if at least one of the customer, supplier or enterprise
            // requirement checks accepts it; one invalid event rejects the whole batch.
            if (remoteAsnList.Any(p => !GetCustomerRequire(p.OrderType) && !GetSupplierRequire(p.OrderType) && !GetEnterpriseRequire(p.OrderType)))
            {
                throw new ValidationException("ASN单需要合法的订单类型".L10N());
            }

            var priorityDictionary = EnumViewModel.GetByEnumType(typeof(CYVIVO.WMS.Common.PriorityType));
            // The valid priorities are the integer values of the PriorityType enum entries.
            var priorityTypeIndexList = priorityDictionary.Select(p => Convert.ToInt32(p.EnumValue)).ToList();
            if (remoteAsnList.Any(p => !priorityTypeIndexList.Contains(p.PriorityType)))
            {
                throw new ValidationException("ASN单需要合法的优先级类型".L10N());
            }

            // A CustomerId of 0 is rejected the same way as a missing one.
            if (remoteAsnList.Any(p => GetCustomerRequire(p.OrderType) && (p.CustomerId == null || p.CustomerId.Value == 0)))
            {
                throw new ValidationException("订单类型为销售退货时，客户不能为空".L10N());
            }

            // Order type 30 is excluded from the supplier check even when the supplier requirement
            // check accepts it.
            if (remoteAsnList.Any(p => GetSupplierRequire(p.OrderType) && p.OrderType != 30 && (p.SupplierId == null || p.SupplierId.Value == 0)))
            {
                throw new ValidationException("订单类型为VMI入库时，供应商不能为空".L10N());
            }

            //标签维度只能传LPN或者SN
            if (remoteAsnList.Any(p => p.DetailList.Any(q => !string.IsNullOrEmpty(q.PackageNo) && string.IsNullOrEmpty(q.LPN) && string.IsNullOrEmpty(q.SN))))
            {
                throw new ValidationException("传入的标签维度只能是LPN或者SN".L10N());
            }
        }
    }
}
