/*
 * Books weighed labels into stock for finished product, material returns and cost-center receipts.
 * It also works out the water deduction for a weighed label, reads a live scale value from SCADA,
 * and creates cost-center return labels inside an MES transaction. The product-in and
 * material-return paths follow the same order: choose a lineside warehouse for the label, create
 * an ASN against that warehouse's storage location, then optionally create an allocation to its
 * allocate warehouse. Every step is keyed by the ItemLabel and its process names.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data;

using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Warehouses;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Logging;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PO;
using CYVIVO.WMS.Common;
using PackingLabelLog = CYVIVO.WMS.Labels.PackingLabelLog;
using PackingLabelActionType = CYVIVO.WMS.Common.OperateType;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;

using CYVIVO.MES.SilkWorkOrders.Datas;
using LinesideWarehouseBusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Processs.Enums;
using Process = CYVIVO.Core.Processs.Process;
using static CYVIVO.MES.SilkWorkOrders.SilkWorkOrderController;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        #region public

        /// <summary>
        /// Receives a weighed finished-product label into stock. It reports production where the
        /// process needs it, creates a product-in ASN at the matching lineside warehouse, and for
        /// qualified stock allocates onward when storage is requested.
        /// </summary>
        private void ProduceWeighProductIn(ItemLabel itemLabel, SubmitLabelData data, SilkWOProdNote silkWOProdNote)
        {
            // Copies the label's batch, lot and colour master batch into the submit data first, so
            // that CreateReporting below sees the label's values.
            data.ProductBatch = itemLabel.ProductBatch;
            data.OnhandLot = itemLabel.Lot;
            data.ColorMasterBatch = itemLabel.ColorMasterBatch;
            #region 草丝成品入库

            // Labels from the extruder-head-pro process skip production reporting but still go
            // through storage and ASN creation.
            if (itemLabel.Process.PrimaryName != ProcessNameEnum.P_ExtruderHeadPro)
                CreateReporting(silkWOProdNote, data);
            #endregion
            #region 添加ASN
            //存储接口
            var IsSprayWaters = ProductStorage(silkWOProdNote, itemLabel);
            // When ProductStorage returns false, the method stops here, so no ASN and no
            // allocation are created.
            if (!IsSprayWaters) return;

            var updateAsn = ProductStorageNoCreateAsn(itemLabel);
            LinesideWarehouse orgLinesideWarehouse = null;

            //样品托盘入库
            if (itemLabel.FixtureType == "样品托盘".L10N())
            {
                //样品线边仓
                orgLinesideWarehouse = GetSampleGrassInLinesideWarehouse(silkWOProdNote.ProductionNote, itemLabel);
            }
            else
            {
                // Non-sample labels use the ordinary product-in warehouse; sample-tray labels got
                // the sample lineside warehouse in the branch above.
                orgLinesideWarehouse = GetProductInLinesideWarehouse(silkWOProdNote.ProductionNote, itemLabel);
            }

            // Both lookups may return null, so this guard runs before any warehouse field is read.
            if (orgLinesideWarehouse == null) throw new ValidationException("请配置产线线边仓信息。".L10N());
            // The shipper stays null and the transaction code keeps its first value only when the
            // item's MrpPerson equals the compared code.
            var shipperId = default(double?);
            var transactionCode = "外卖草丝入库";
            if (itemLabel.Item.MrpPerson != "A04")
            {
                shipperId = this.GetShipperId();
                transactionCode = "成品入库";
            }

            // StorageLocationId.Value requires the warehouse to have a storage location. A
            // warehouse without one throws here, before the ASN is created.
            CreateAsn(new CreateAsnData()
            {
                SilkWOProdNote = silkWOProdNote,
                ItemLabel = itemLabel,
                OrderType = OrderType.P_ProductIn,
                WarehouseId = orgLinesideWarehouse.WarehouseId,
                StorageLocationId = orgLinesideWarehouse.StorageLocationId.Value,
                UpdateMesSnInfo = updateAsn,
                IsAutotCollectAsn = true,
                ShipperId = shipperId,
                TransactionCode = transactionCode
            });

            // Allocation needs all three conditions: a qualified inspection result, IsStorage set
            // to Yes, and a configured allocate warehouse. Otherwise the stock stays in the
            // lineside warehouse.
            if (itemLabel.InspectionResult == InspectionResult.Qualified && data.IsStorage == YesNo.Yes && orgLinesideWarehouse.AllocateWarehouseId != null)
            {
                // A label without a parent acts as its own parent, so the allocation always
                // receives a non-empty grouping label.
                var parentLabel = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;
                Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(
                    silkWOProdNote.ProductionNoteId,
                    new List<string>() { itemLabel.Label },
                    parentLabel,
                    orgLinesideWarehouse,
                    OnhandMoveType.ProductWarehousing);
            }


            #endregion
        }
        #endregion


        /// <summary>
        /// Puts returned material back into stock by netWeight. The branch depends on the label's
        /// return process and its own process: feeding-process returns, virtual-warehouse returns,
        /// or an ordinary material-return ASN. silkWOProdNote may be null, so note fields are read
        /// with null-conditional access.
        /// </summary>
        private void ProduceWeighMaterialReturn(ItemLabel itemLabel, SilkWOProdNote silkWOProdNote, decimal netWeight)
        {
            // The shipper id is left null only for returns to the extruder-head process.
            var shipperId = default(double?);

            if (itemLabel.RtnProcPrimaryNameView != ProcessNameEnum.P_ExtruderHead)
            {
                shipperId = this.GetShipperId();
            }

            // Returns to the extruder-head or oiling process go to the material-returns lineside
            // warehouse. They are handled through packing-label serial numbers and inspection
            // updates instead of an ASN.
            if (itemLabel.RtnProcPrimaryNameView == ProcessNameEnum.P_ExtruderHead || itemLabel.RtnProcPrimaryNameView == ProcessNameEnum.P_Oling) //草丝退料入库，在投料工序内
            {
                var orgLinesideWarehouse = GetMaterialReturnLinesideWarehouse(itemLabel, LinesideWarehouseBusinessType.MaterialReturns);
                // Packing-label adjustment below runs only for items whose stock data marks them
                // as serial-numbered.
                var itemStockData = Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(itemLabel.ItemId);

                if (itemStockData != null && itemStockData.IsSerialNumber == true)
                {
                    OnhandParamInfo form = null;

                    //产线箱退料时要带出纸箱条码上投料数量
                    if (itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.P_ExtruderHead && itemLabel.PackLabelNo != "")
                    {
                        // A carton return to the extruder head takes item, lot and batch from the
                        // carton's packing label, but only when that label has a positive ItemId
                        // and a RequireInspect log entry. Every other case falls back to the item
                        // label's own values.
                        var packLable = Query<PackingLabelEx>()
                                        .Where(p => p.No == itemLabel.PackLabelNo)
                                        .FirstOrDefault();
                        if (packLable != null && packLable.ItemId != null && packLable.ItemId > 0)
                        {
                            var packLableLogRes = Query<PackingLabelLog>()
                                                    .Where(p => p.PackingLabelId == packLable.Id && p.OperateType == PackingLabelActionType.RequireInspect)
                                                    .FirstOrDefault();

                            //投料数量带入退料数量
                            if (packLableLogRes != null)
                            {
                                // Colour master batch still comes from the item label, and the
                                // quantity is always the weighed netWeight.
                                form = new OnhandParamInfo()
                                {
                                    ItemId = Convert.ToDouble(packLable.ItemId),
                                    LotCode = packLable.Lot,
                                    ProductBatch = packLable.ProductBatch,
                                    ColorMasterBatch = itemLabel.ColorMasterBatch,
                                    WarehouseId = orgLinesideWarehouse.WarehouseId,
                                    Qty = netWeight
                                };
                            }
                            else
                            {
                                form = new OnhandParamInfo()
                                {
                                    ItemId = itemLabel.ItemId,
                                    LotCode = itemLabel.Lot,
                                    ProductBatch = itemLabel.ProductBatch,
                                    ColorMasterBatch = itemLabel.ColorMasterBatch,
                                    WarehouseId = orgLinesideWarehouse.WarehouseId,
                                    Qty = netWeight
                                };

                            }
                        }
                        else
                        {
                            form = new OnhandParamInfo()
                            {
                                ItemId = itemLabel.ItemId,
                                LotCode = itemLabel.Lot,
                                ProductBatch = itemLabel.ProductBatch,
                                ColorMasterBatch = itemLabel.ColorMasterBatch,
                                WarehouseId = orgLinesideWarehouse.WarehouseId,
                                Qty = netWeight
                            };
                        }

                    }
                    else
                    {
                        form = new OnhandParamInfo()
                        {
                            ItemId = itemLabel.ItemId,
                            LotCode = itemLabel.Lot,
                            ProductBatch = itemLabel.ProductBatch,
                            ColorMasterBatch = itemLabel.ColorMasterBatch,
                            WarehouseId = orgLinesideWarehouse.WarehouseId,
                            Qty = netWeight
                        };
                    }

                    // Uses the on-hand parameters to find the packing-label serial numbers to
                    // reduce.
                    var adjustPkSnList = GetSubtractionPackingLabelSns(form);
                    // An empty list means the returned quantity cannot be covered by what was fed,
                    // so the return is rejected before any packing label is created.
                    if (adjustPkSnList.Count == 0) throw new ValidationException("退料数量大于投料数量，不允许退料".L10N());
                    // Creates the return packing label from the adjusted serial numbers. For
                    // serial-numbered items this runs before the inspection updates below.
                    Resolve<PackingLabelExController>().TuftingReturnCreatePackingLabel(itemLabel, adjustPkSnList);
                }

                if (itemLabel.RtnProcPrimaryNameView == ProcessNameEnum.P_ExtruderHead)
                {
                    // Extruder-head returns update the tuft return inspection bill with the
                    // weighed quantity.
                    Resolve<CYVIVO.EventMessages.PQC.ITuftReturnInsp>().UpdateTuftReturnBillInsp(itemLabel.Label, netWeight);
                }
                else if (itemLabel.RtnProcPrimaryNameView == ProcessNameEnum.P_Oling)
                {
                    // Oiling returns update both the grass-silk inspection bill and the grass-silk
                    // record, each with the same netWeight.
                    Resolve<IGrassSilkInsp>().UpdateGrassSilkBillInsp(itemLabel.Label, netWeight);
                    Resolve<IGrassSilkInsp>().UpdateGrassSilk(itemLabel.Label, netWeight);
                }

                //指派线边仓
                if (orgLinesideWarehouse.AllocateWarehouseId != null && orgLinesideWarehouse.AllocateWarehouse != null)
                {
                    // Allocation needs both the allocate warehouse id and its loaded entity. It
                    // falls back to production note id 0 when there is no note, and passes the
                    // return process id.
                    var parentLabel = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;
                    Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(
                        silkWOProdNote?.ProductionNoteId ?? 0,
                        new List<string>() { itemLabel.Label },
                        parentLabel,
                        orgLinesideWarehouse,
                        OnhandMoveType.AllocateMaterialReturns,
                        itemLabel.ReturnProcessId);
                }
            }
            else if (itemLabel.PrimaryNameView == ProcessNameEnum.P_ExtruderHeadPro) //投虚仓退料
            {
                // Returns from the extruder-head-pro process go to the Leak lineside warehouse
                // through a material-return ASN with its own transaction code and no MES serial
                // update.
                var orgLinesideWarehouse = GetLinesideWarehouse(silkWOProdNote?.ProductionNote, itemLabel, LinesideWarehouseBusinessType.Leak);
                var updateAsn = default(UpdateMesSnInfo);
                CreateAsn(new CreateAsnData()
                {
                    SilkWOProdNote = silkWOProdNote,
                    ItemLabel = itemLabel,
                    OrderType = OrderType.P_MaterialReturn,
                    WarehouseId = orgLinesideWarehouse.WarehouseId,
                    StorageLocationId = orgLinesideWarehouse.StorageLocationId.Value,
                    UpdateMesSnInfo = updateAsn,
                    IsAutotCollectAsn = true,
                    TransactionCode = "虚仓退料",
                    ShipperId = shipperId
                });
            }
            else if (itemLabel.PrimaryNameView != ProcessNameEnum.P_ExtruderHeadPro &&
                     itemLabel.RtnProcPrimaryNameView != ProcessNameEnum.P_ExtruderHead &&
                     itemLabel.RtnProcPrimaryNameView != ProcessNameEnum.P_Oling)
            {
                // Any other return gets an ordinary material-return ASN at the material-returns
                // warehouse. No TransactionCode is set, so it keeps the CreateAsnData default.
                var orgLinesideWarehouse = GetLinesideWarehouse(silkWOProdNote?.ProductionNote, itemLabel, LinesideWarehouseBusinessType.MaterialReturns);
                var updateAsn = default(UpdateMesSnInfo);
                CreateAsn(new CreateAsnData()
                {
                    SilkWOProdNote = silkWOProdNote,
                    ItemLabel = itemLabel,
                    OrderType = OrderType.P_MaterialReturn,
                    WarehouseId = orgLinesideWarehouse.WarehouseId,
                    StorageLocationId = orgLinesideWarehouse.StorageLocationId.Value,
                    UpdateMesSnInfo = updateAsn,
                    IsAutotCollectAsn = true,
                    ShipperId = shipperId
                });

                //指派线边仓
                if (orgLinesideWarehouse.AllocateWarehouseId != null && orgLinesideWarehouse.AllocateWarehouse != null)
                {
                    // Unlike the feeding-process branch, this allocation uses the
                    // product-warehousing move type and passes no return process id.
                    var parentLabel = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;
                    Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(
                        silkWOProdNote?.ProductionNoteId ?? 0,
                        new List<string>() { itemLabel.Label },
                        parentLabel,
                        orgLinesideWarehouse,
                        OnhandMoveType.ProductWarehousing);
                }
            }
        }

        /// <summary>
        /// Books a cost-center receipt through the SubmitAsnData overload of CreateAsn. The
        /// transaction code is the display label of the item label's inbound type.
        /// </summary>
        private void ProduceWeighCostCenterIn(ItemLabel itemLabel)
        {
            var objAsn = new SubmitAsnData();
            objAsn.OrderType = OrderType.C_BarewWith;
            objAsn.TransactionCode = itemLabel.InboundType.ToLabel();
            CreateAsn(itemLabel, objAsn);
        }

        /// <summary>
        /// Returns the water to deduct from a label's weight, plus a flag that is true only when
        /// the water-and-oil rule was used.
        /// </summary>
        public virtual (decimal buckleWaterQty, bool youLiangFlag) CalculateBuckleWaterQty(ItemLabel itemLabel)
        {
            bool youLiangFlag = false;
            // A missing work order id is looked up as 0 together with the label's production note
            // number.
            var silkWOProdNote = GetSilkWOProdNote(itemLabel.WorkOrderId ?? 0, itemLabel.ProductionNoteNo);
            // A missing note is an error only for material labels and for non-opening material
            // returns. Other labels continue and get (0, false) from the check below.
            if (silkWOProdNote == null && (itemLabel.BusinessType == ItemLabelBusinessType.Materials || (itemLabel.IsOpening != YesNo.Yes && itemLabel.BusinessType == ItemLabelBusinessType.MaterialReturns)))
                throw new ValidationException("物料标签找不到对应的草丝生产通知单信息[工单ID：{0},通知单号:{1}]。".L10nFormat(itemLabel.WorkOrderId, itemLabel.ProductionNoteNo));

            var productionNote = silkWOProdNote?.ProductionNote;
            if (productionNote == null) return (0m, youLiangFlag);
            var buckleWaterQty = 0m;

            var waterWithOilFlag = false;
            //扣水扣油
            var glueType = itemLabel.GlueType;
            // Water and oil are deducted together only when all four hold: the note's process is
            // cooling or oiling, the label is strength-water, and it has a glue type that is
            // neither empty nor the localized 无 value.
            if ((productionNote.Process.PrimaryName == ProcessNameEnum.P_Cool ||
                 productionNote.Process.PrimaryName == ProcessNameEnum.P_Oling) &&
                itemLabel.IsStrengthWater == YesNo.Yes &&
                !glueType.IsNullOrEmpty() &&
                glueType != "无".L10N())
                waterWithOilFlag = true;

            if (waterWithOilFlag)
            {
                // The strength-based quantity is returned as is, without the layer scaling applied
                // in the other branch.
                buckleWaterQty = GetStrengthBuckleWaterQty(itemLabel);
                youLiangFlag = true;

            }
            else
            {
                if (productionNote.Process.PrimaryName == ProcessNameEnum.P_Twisting)
                {
                    // For twisting notes, water is deducted only when the note is marked as
                    // spray-water; otherwise the base is 0.
                    buckleWaterQty = productionNote.IsSprayWater ? GetBuckleWaterQty(itemLabel) : 0.0m;
                }
                else
                {
                    buckleWaterQty = GetBuckleWaterQty(itemLabel);
                }

                //扣水比例注入组重量
                var LayerQty = itemLabel.LayerQty > 4 ? 4 : itemLabel.LayerQty;
                // Scales the deduction by layers out of four, capped at four. For example, a base
                // of 2.0 with LayerQty 3 gives 2.0 × 3 / 4 = 1.5. LayerQty 6 is capped to 4 and
                // gives 2.0, and LayerQty 0 gives 0.
                buckleWaterQty = buckleWaterQty * (decimal)LayerQty / 4;
            }
            return (buckleWaterQty, youLiangFlag);
        }

        /// <summary>
        /// 获取实时磅重
        /// </summary>
        /// <param name="weighbridgeCode">称重对应的数采表名称</param>
        /// <returns></returns>
        public virtual decimal GetScadarRealTimeWeight(string weighbridgeCode)
        {
            // Looks up the weight-type SCADA collection entry for the given table name, then reads
            // the live value for its table and collection point.
            var resSpot = Resolve<ScadaDataCollectController>().GetScadaDataCollectt(AppMethod.Weight, weighbridgeCode);

            // Throws a validation error when no weight entry exists for the name or the entry has
            // no collection point, so the read below always has a point.
            if (resSpot == null) throw new ValidationException("没有找到数采表名[{0}]的计数器点位数据，请检查SCADA数采点位数据".L10nFormat(weighbridgeCode));
            if (resSpot.DataCollectPoint.IsNullOrEmpty()) throw new ValidationException("数采表名[{0}]的[SCADA数采点位]基础数据，[采集点位]为空".L10nFormat(weighbridgeCode));
            return Resolve<IReportingDetail>().GetScadarEaltimeInfo(resSpot.ScadaTableName, resSpot.DataCollectPoint, InfType.Formation, CallDirection.Request);
        }


        /// <summary>
        /// 生成成本中心ASN退料条码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual ItemLabel SumbitCostCenterAsnReturn(SubmitLabelData data)
        {
            // Runs label creation in an MES transaction scope. Complete is called only after
            // CreateCostCenterAsnReturnItemLabel returns, so if it throws, the scope is disposed
            // without being completed.
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserNames.MES))
            {
                var itemLabel = CreateCostCenterAsnReturnItemLabel(data);
                tran.Complete();
                return itemLabel;
            }
        }
    }
}
