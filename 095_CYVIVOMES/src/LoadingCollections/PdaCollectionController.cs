/*
 * Backs the handheld loading-collection screens: it lists open production notices for a machine
 * and process, then feeds a scanned barcode into the chosen notice. CollectionProdNoteLabelNew
 * resolves the notice and sends it down one of three paths. Bonding-lawn notices go to
 * ScanSuperMarketGrassNote, cross-organisation packing labels go to LoadItemCrossOrgPackingLabel,
 * and every other item or packing label is handled in its own transaction. Along those paths feed
 * records are written, BuckleMaterial deducts stock through shipping-order events, and a work-feed
 * shipping order may be created. Tufted-shop labels instead pass through
 * GenerateAdhesiveReportSeq, GenerateSeqByReportDtl, AddSeq and GenerateGluePatrolInsp, which
 * build per-layer adhesive report sequences and patrol inspections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.MES.ItemCateFeedRules;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Resources.Employees.Enums;
using CYVIVO.Packages;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.InvReservations;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.Datas;
using Item = CYVIVO.Items.Item;
using CYVIVO.WMS.Interfaces;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;

namespace CYVIVO.MES.LoadingCollections
{
    public partial class PdaCollectionController : DomainController
    {

        /// <summary>
        /// 获取草丝生产通知单
        /// </summary>
        [ApiService("获取草丝生产通知单")]
        [return: ApiReturn("EntityList<SilkWOProdNote>")]
        public virtual List<SilkWOProdNoteModel> GetSilkWOProdNotes(double machineId,double processId)
        {
            var query = this.Query<SilkWOProdNote>();
            // Loads the chosen process. The routing below depends on its PrimaryName, so an id
            // with no process ends the call with a validation error instead of an empty list.
            var current = RepositoryFactory.GetById<Tech.Processs.Process>(processId);
            if (current == null)
            {
                throw new ValidationException("找不到当前工序,请重新选择".L10N());
            }
            // The three process kinds listed here are answered from lawn-shop notices; every other
            // process is answered from silk work-order notice links.
            var processNames = new List<CYVIVO.Core.Processs.Enums.ProcessNameEnum>();
            processNames.Add(Core.Processs.Enums.ProcessNameEnum.TuftedShop);
            processNames.Add(Core.Processs.Enums.ProcessNameEnum.InkJetting);
            processNames.Add(Core.Processs.Enums.ProcessNameEnum.BondingLawn);
            
            // A process in the list returns early at the next check, so GetSilkWOProdNote is only
            // reached with type 2. That value selects its detailed row shape, with work order and
            // product fields.
            var type = 2;
            if (processNames.Contains(current.PrimaryName))
            {
                type = 1;
            }
            
            
            if (processNames.Contains(current.PrimaryName))
            {
                // Example: a process whose PrimaryName is BondingLawn returns lawn-shop notices,
                // each tagged Type 1 and ProdNoteType 2. The PDA later sends that ProdNoteType
                // back to CollectionProdNoteLabel.
                return GetLawnShopProdNote(machineId, processId);
            }
            return GetSilkWOProdNote(machineId, processId,type);
        }

 
        /// <summary>
        /// Maps lawn-shop notices in Sended or Producing state into the model shared with silk
        /// notices. SilkWOProdNoteId carries the lawn-shop notice Id. ProdNoteType 2 makes
        /// CollectionProdNoteLabelNew drop the silk link and load that same id as a ProductionNote.
        /// </summary>
        private List<SilkWOProdNoteModel> GetLawnShopProdNote(double machineId, double processId)
        {
             var query = this.Query<LawnShopProdNote>();
            query.Where(p => p.MachineId == machineId);
            query.Where(p => p.ProcessId == processId);
             
            
            query.Where(p => p.State == ProdNoteState.Sended || p.State == ProdNoteState.Producing);
             
            var result = query.Where(m => m.State == ProdNoteState.Sended || m.State == ProdNoteState.Producing).ToList();
            var results = new List<SilkWOProdNoteModel>();
            // Lawn-shop rows have no work order, so WorkOrderNo, ItemCode and ItemName stay unset.
            // The contract number and notice number come straight from the notice.
            foreach (var r in result)
            {
                var s = new SilkWOProdNoteModel();
                s.SilkWOProdNoteId = r.Id;
                s.ContractNo = r.ContractNo;
                s.ProductNoteNo = r.No;
                s.Type = 1;
                s.ProdNoteType = 2;
                results.Add(s);
            }
            return results;
        }

        /// <summary>
        /// Reads silk work-order/notice links whose production notice sits on the given machine and
        /// process and is Sended or Producing. View properties are eager-loaded in the same fetch,
        /// before the rows are mapped.
        /// </summary>
        private List<SilkWOProdNoteModel> GetSilkWOProdNote(double machineId, double processId,int type)
        {
            var query = this.Query<SilkWOProdNote>();
            query.Where(p => p.ProductionNote.MachineId == machineId);
            query.Where(p => p.ProductionNote.ProcessId == processId);
            query.Where(p => p.ProductionNote.State == ProdNoteState.Sended ||
                             p.ProductionNote.State == ProdNoteState.Producing);
            var loadOptions = new EagerLoadOptions();  
            loadOptions.LoadWithViewProperty(); 
            var result = query.ToList(null, loadOptions);
            var results = new List<SilkWOProdNoteModel>();

            // Type 1 yields a short row with contract and notice numbers. Any other value also
            // fills the work order number and the product code and name, and marks the row Type 2.
            // In both shapes SilkWOProdNoteId is the link Id, and ProdNoteType 1 tells
            // CollectionProdNoteLabelNew to take the notice from that link.
            if (type == 1)
            {
                foreach (var r in result)
                {
                    var s = new SilkWOProdNoteModel();
                    s.SilkWOProdNoteId = r.Id;
                    s.ContractNo = r.WorkOrder.ContractNo;
                    s.ProductNoteNo = r.ProductionNote.No;
                    s.Type = 1;
                    s.ProdNoteType = 1;
                    results.Add(s); 
                }
            }  
            else
                foreach (var r in result)
                {
                  var s = new SilkWOProdNoteModel();
                  s.SilkWOProdNoteId = r.Id;
                  s.ContractNo = r.WorkOrder.ContractNo;
                  s.ProductNoteNo = r.ProductionNote.No;
                  s.WorkOrderNo = r.WorkOrderNo;
                  s.ItemCode = r.WorkOrder.Product.Code;
                  s.ItemName =   r.WorkOrder.Product.Name;
                  s.Type = 2;
                  s.ProdNoteType = 1;
                  results.Add(s);
  
                }
            return results;
        }
   

        /// <summary>
        /// 上料采集
        /// </summary>
        [ApiService("上料采集")]
        [return: ApiReturn("Void")]
        public virtual List<ReturnCollectionProdNoteLabel> CollectionProdNoteLabel(string barcode,
            double silkWOProdNoteId, int ProdNoteType,double CurrMachineId)
        {
            // Public API entry for a scan: it forwards all four arguments to
            // CollectionProdNoteLabelNew and returns its rows unchanged. A CurrMachineId of 0
            // makes tufted-shop scans call GenerateAdhesiveReportSeq without a machine, so new
            // sequences keep MachineId unset.
            var  list = new List<ReturnCollectionProdNoteLabel>();
            list = CollectionProdNoteLabelNew(barcode,silkWOProdNoteId,ProdNoteType,CurrMachineId);
            return list;
        }
        /// <summary>
        /// Feeds one scanned barcode into a notice and returns the rows shown on the PDA: Type 1
        /// rows for adhesive report sequences and Type 2 rows describing the fed label.
        /// silkWOProdNoteId is a silk link Id when ProdNoteType is 1 and a production notice Id
        /// when it is 2. Any ValidationException thrown before transaction.Complete skips that
        /// call.
        /// </summary>
        public virtual List<ReturnCollectionProdNoteLabel> CollectionProdNoteLabelNew(string barcode,
            double silkWOProdNoteId, int ProdNoteType,double CurrMachineId=0)
        {
            // Starts true and is cleared for MustItemMaterial notices in either label branch.
            // CreateWorkFeedSO is called only while it stays true.
            var IsNewProc = true;
            
            var adhesiveSeqs = new EntityList<AdhesiveReportSeq>();
            var query = this.Query<SilkWOProdNote>();
            var silkNoteOptions = new EagerLoadOptions();
            silkNoteOptions.LoadWith(CYVIVO.MES.SilkWorkOrders.SilkWOProdNote.ProductionNoteProperty);
            silkNoteOptions.LoadWithViewProperty();

            // Loads the link with its ProductionNote and view properties. FirstOrDefault gives
            // null when no link has this id, which sends the notice lookup down the GetById path
            // below.
            var silkWOProdNote = query.Where(m => m.Id == silkWOProdNoteId).FirstOrDefault(silkNoteOptions);
            // With ProdNoteType 2 the id belongs to a production notice, so any link that happens
            // to share the number is discarded. Later code then sees no silk link: there is no
            // work order, no summary, and product lots are found through volumes.
            if (ProdNoteType == 2)
            {
                silkWOProdNote = null;
            }

            var _silkWOProdNote = RepositoryFactory.GetById<SilkWOProdNote>(silkWOProdNoteId);
            var noteOptions = new EagerLoadOptions();
            noteOptions.LoadWith(ProductionNote.ProcessProperty);
            noteOptions.LoadWithViewProperty();


            // With a link and ProdNoteType 1, the notice is the link's eager-loaded
            // ProductionNote. In every other case the same id is read as a ProductionNote with its
            // Process loaded. Example: ProdNoteType 2 with id 5001 gives
            // GetById<ProductionNote>(5001) and a null silkWOProdNote.
            ProductionNote productionNote = null;
            if (silkWOProdNote != null)
            {
                if (ProdNoteType == 1)
                {
                    productionNote = silkWOProdNote.ProductionNote;
                }
                else
                {
                    productionNote = RepositoryFactory.GetById<ProductionNote>(silkWOProdNoteId, noteOptions);
                }
            }
            else
            {
                productionNote = RepositoryFactory.GetById<ProductionNote>(silkWOProdNoteId, noteOptions);
            }

            // Both guards matter because every branch below reads
            // productionNote.Process.PrimaryName.
            if (productionNote == null)
                throw new ValidationException("找不到生产通知单".L10N());
            if (productionNote.Process == null)
                throw new ValidationException("生产通知单【{0}】没有工序".L10nFormat(productionNote.No));
            // For Tufting and Washing notices fed through a silk link, a work order already Closed
            // or Completed blocks feeding. Scans with no link skip this check.
            if (productionNote.Process.PrimaryName == Core.Processs.Enums.ProcessNameEnum.Tufting ||
                productionNote.Process.PrimaryName == Core.Processs.Enums.ProcessNameEnum.Washing)
            {
                if (silkWOProdNote != null)
                {
                    if (silkWOProdNote.WorkOrder.State == WorkOrderState.Closed ||
                        silkWOProdNote.WorkOrder.State == WorkOrderState.Completed)
                    {
                        throw new ValidationException("该工单已完工/关闭，请确认MOM与SAP均开启后发料".L10N());
                    }
                }
            }

            var returnLabels = new List<ReturnCollectionProdNoteLabel>();
            // Bonding-lawn notices are handled entirely by ScanSuperMarketGrassNote, which opens
            // its own transaction. A Suspend notice is refused first. None of the item-label,
            // packing-label or summary steps below run for these notices.
            var processName = productionNote.Process.PrimaryName;
                if (processName == ProcessNameEnum.BondingLawn)
                {
                    if (productionNote.State == CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.Suspend)
                    {
                        throw new ValidationException("通知单已暂停，禁止上料".L10N());
                    }
                    returnLabels = ScanSuperMarketGrassNote(productionNote, barcode);
                    return  returnLabels ;
                }

                var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
                //查询Item条码ItemLabel
                var itemLabel = Query<ItemLabel>().Where(p => p.Label == barcode)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                // itemLabel may be null here, because the barcode can be a packing label instead.
                // The null case is settled later, inside the transaction.
                if (itemLabel != null)
                {
                    // For items whose MRP controller starts with "B", scrapped labels and labels
                    // flagged as warehouse returns are refused. The ?. together with == true
                    // treats a null MrpPerson as not matching, so items without one are not
                    // blocked by this check.
                    if (itemLabel.Item.MrpPerson?.StartsWith("B") == true &&
                        (itemLabel.LabelStatus == LabelStatus.Scrapped || itemLabel.IsWhReturn == YesNo.Yes))
                    {
                        throw new ValidationException("提仓返检、作废状态的标签无法上料".L10N());
                    }

                    // On the listed processes an Unqualified label is recorded as a ZItemLabelMsg
                    // (label, notice number and result) and then refused. The save runs before the
                    // transaction opened further down, so it is outside that scope.
                    if (processName == ProcessNameEnum.Tufting || processName == ProcessNameEnum.Polish ||
                        processName == ProcessNameEnum.Sp || processName == ProcessNameEnum.Washing ||
                        processName == ProcessNameEnum.Preparation ||
                        processName == ProcessNameEnum.MustItemMaterial) //精整部件上料时检查【检验结果】是否为【不合格】
                    {
                        if (itemLabel.InspectionResult == InspectionResult.Unqualified)
                        {
                            var zBarcode = new ZItemLabelMsg();
                            zBarcode.Label = itemLabel.Label;
                            zBarcode.ProductionNoteNo = itemLabel.ProductionNoteNo;
                            zBarcode.InspectionResult = itemLabel.InspectionResult;
                            RepositoryFactory.Save(zBarcode);
                            throw new ValidationException("标签不合格，请联系质检判定提交".L10N());
                        }
                    }
                }

                
                //查询Package条码PackingLabel
                var packingLabelController = AppRuntime.Service.Resolve<PackingLabelController>();
                // The packing label lookup runs for every barcode, even when an item label was
                // found. Which of the two is non-null decides the branch taken inside the
                // transaction.
                var pckLabel = packingLabelController.GetPackingLabel(barcode);

                // Cross-organisation packing labels leave here, before the transaction, for
                // LoadItemCrossOrgPackingLabel. That method throws when silkWOProdNote is null, so
                // for these labels only ProdNoteType 1 scans with an existing link can succeed.
                if (pckLabel != null && pckLabel.IsCrossOrg &&
                    (int) productionNote.Process.PrimaryName != 0) //排除草坪车间的工序
                {
                    //按跨工厂调拨标签逻辑处理
                    return LoadItemCrossOrgPackingLabel(productionNote, silkWOProdNote, pckLabel);
                }

                #region 公共方法

                // All writes of the common path below run in one MES scope that is completed only
                // at its end. A ValidationException from any helper, including the feed record,
                // BuckleMaterial or CreateWorkFeedSO calls, skips Complete.
                using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
                {

                    // Item-label branch: taken when the barcode did not resolve to a packing
                    // label.
                    if (pckLabel == null)
                    {
                        if (itemLabel != null)
                        {
                            // A label must have been weighed: a Qty of zero or less is refused
                            // before any further lookup or write.
                            if (itemLabel.Qty <= decimal.Zero)
                            {
                                throw new ValidationException("[{0}]标签净重为0，请先进行称重".L10nFormat(barcode));
                            }
                        }
                        // The serial-state row is looked up by package number first and, failing
                        // that, by packing label number. It is used only for the warehouse check
                        // and for the storage location passed to the work-feed shipping order.
                        var packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode)
                            .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                        if (packingLabelSn == null)
                        {
                            packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode)
                                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                        }

                        // When the row has a warehouse, its Category must equal "W08"; a row
                        // without a warehouse passes. Example: Category "W01" or a null category
                        // throws, while "W08" continues.
                        if (packingLabelSn != null)
                        {
                            //扫描包装条码
                            if (packingLabelSn.Warehouse != null && (packingLabelSn.Warehouse.Category != "W08" ||
                                                                   string.IsNullOrEmpty(packingLabelSn.Warehouse
                                                                       .Category)))
                            {
                                throw new ValidationException("该条码不在车间线边库");
                            }
                        }
                        else
                        {
                            // Without a serial-state row, the item label itself must exist and
                            // must obey the same "W08" warehouse rule.
                            if (itemLabel == null)
                            {
                                throw new ValidationException("找不到该物料标签");
                            }

                            if (itemLabel.Warehouse != null &&
                                (itemLabel.Warehouse.Category != "W08" ||
                                 string.IsNullOrEmpty(itemLabel.Warehouse.Category)))
                            {
                                throw new ValidationException("该条码不在车间线边库");
                            }
                        }

                        var adhesiveSeqIds = new List<double>();
                        // This also covers a serial-state row found for a barcode that has no item
                        // label, since every step below reads itemLabel.
                        if (itemLabel == null)
                        {
                            throw new ValidationException("找不到该物料标签");
                        }
                            // Labels produced by the tufted-shop process are not fed as material;
                            // they are turned into adhesive report sequences instead. No feed
                            // record, deduction or work-feed order is made on this path. With
                            // CurrMachineId 0 the machine-less call leaves currMachineId null.
                            if (itemLabel.Process?.Name == SystemExtension.ToLabel(ProcessNameEnum.TuftedShop))
                            {
                                if( CurrMachineId==0)
                                    adhesiveSeqIds = GenerateAdhesiveReportSeq(productionNote, itemLabel);
                                else
                                {
                                    adhesiveSeqIds = GenerateAdhesiveReportSeq(productionNote, itemLabel,CurrMachineId);
                                }
                            }
                            else
                            {
                                // Other labels are fed by quantity. A feed record is written from
                                // the label's item, lot, product batch, quantity and colour master
                                // batch. BuckleMaterial then deducts the same quantity, using the
                                // item's feed rule and the barcode.
                                ValidationItem(itemLabel.Item, silkWOProdNote);

                                GenerateProductFeedRecord(silkWOProdNote, new LabelData()
                                {
                                    ItemId = itemLabel.ItemId,
                                    LabelNo = itemLabel.Label,
                                    LotNo = itemLabel.Lot,
                                    ProductLot = itemLabel.ProductBatch,
                                    Qty = itemLabel.Qty,
                                    ColorMasterBatch = itemLabel.ColorMasterBatch
                                }, productionNote);

                                BuckleMaterial(itemLabel.Item, itemLabel.Qty, silkWOProdNote, productionNote,barcode);
                            }

                        //获取背胶报工顺序
                        adhesiveSeqs = Query<AdhesiveReportSeq>().Where(m => (adhesiveSeqIds.Contains(m.Id)))
                            .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                        foreach (var seq in adhesiveSeqs)
                        {
                            var result = new ReturnCollectionProdNoteLabel();
                            result.LabelNo = itemLabel.Label;
                            result.ProductionNoteNo = seq.ProductionNoteNo;
                            result.ProductNoteVolume = seq.VolumeNo;
                            result.ReportVolumeNo = seq.ReportVolumeNo;
                            result.Type = 1;
                            returnLabels.Add(result);
                        }

                        // When no sequence rows exist, one Type 2 row describes the label by name,
                        // unit and quantity, so this branch always returns at least one row.
                        if (returnLabels.Count() == 0)
                        {
                            var result = new ReturnCollectionProdNoteLabel();
                            result.LabelNo = itemLabel.Label;
                            result.ItemName = itemLabel.ItemName;
                            result.UnitName = itemLabel.UnitName;
                            result.Qty = itemLabel.Qty;
                            result.Type = 2;
                            returnLabels.Add(result);
                        }

                        #region 新增：草坪扣料后生成发货通知单和发货单, 只限合并的工序，自制部件草坪工序不走这个逻辑

                        // A work-feed shipping order is made only off tufted-shop notices, and
                        // only for items whose MrpPerson starts with "B" but is not exactly "B03".
                        // Example: "B02" qualifies, while "B03" and "A01" do not. The test is
                        // case-sensitive, so "b02" does not qualify either.
                        if (productionNote != null && productionNote.Process != null &&
                            productionNote.Process.PrimaryName != ProcessNameEnum.TuftedShop && itemLabel.Item != null &&
                            !string.IsNullOrEmpty(itemLabel.Item.MrpPerson) &&
                            itemLabel.Item.MrpPerson.StartsWith("B") && itemLabel.Item.MrpPerson != "B03")
                        {
                            // A MustItemMaterial notice clears IsNewProc, so the order parameters
                            // are still built but CreateWorkFeedSO is not called.
                            if (productionNote.Process?.PrimaryName == ProcessNameEnum.MustItemMaterial) IsNewProc = false;

                            // Without a silk link, WorkOrderId and WorkOrderNo stay null, and the
                            // reservation lookup below is skipped because HasValue is false.
                            var param = new WorkFeedSOData()
                            {
                                WorkOrderId = silkWOProdNote?.WorkOrderId,
                                WorkOrderNo = silkWOProdNote?.WorkOrderNo,
                                ItemId = itemLabel.ItemId,
                                ProcessId = productionNote.ProcessId.GetValueOrDefault(),
                                Qty = itemLabel.Qty
                            };
                            var bomItem = param.ItemId;

                            // Reservation data comes from the first non-deleted BOM line of this
                            // work order for the label's item. When no such line exists, the
                            // reservation fields stay unset.
                            if (param.WorkOrderId.HasValue && param.WorkOrderId > 0)
                            {
                                var workOrderId = param.WorkOrderId.Value;
                                var bom = Query<WorkOrderBom>()
                                    .Where(p => p.WorkOrderId == workOrderId && p.ItemId == bomItem &&
                                                p.IsDelete != true).FirstOrDefault();
                                if (bom != null)
                                {
                                    param.ReservationNo = bom.ReserveNo;
                                    param.ReservationLineNo = bom.ReserveLineNo;
                                }
                            }

                            param.LotCode = itemLabel.Lot;
                            param.ProductLot = itemLabel.ProductBatch;
                            param.ItemLabelNo = itemLabel.Label;
                            // The storage location comes from the serial-state row when one was
                            // found; otherwise it is null.
                            param.AppointStorageLocationId = packingLabelSn?.StorageLocationId;

                            //涂胶工序跳过创建发货单
                            if (IsNewProc)
                                AppRuntime.Service.Resolve<WorkFeedSOController>().CreateWorkFeedSO(param, "");
                        }

                        #endregion
                    }
                    else
                    {
                        // Packing-label branch. The quantity fed, deducted and sent to the
                        // shipping order is the packing label's Qty.
                        PackingLabelSn packingLabelSn = null;
                        if (pckLabel != null)
                        {
                            if (pckLabel.Qty <= decimal.Zero)
                            {
                                throw new ValidationException("[{0}]包装条码数量为零".L10nFormat(barcode));
                            }

                            // Sequence-managed labels have the "W08" warehouse rule checked twice,
                            // by package number and then by label number. packingLabelSn keeps
                            // only the second lookup's result, which later supplies the storage
                            // location. Non-sequence labels leave packingLabelSn null.
                            if (pckLabel.IsSequence)
                            {
                                packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode)
                                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                                if (packingLabelSn != null &&
                                    packingLabelSn.Warehouse != null &&
                                    (packingLabelSn.Warehouse.Category != "W08" ||
                                     string.IsNullOrEmpty(packingLabelSn.Warehouse.Category)))
                                {
                                    throw new ValidationException("该条码不在车间线边库");
                                }

                                packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode)
                                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                                if (packingLabelSn != null &&
                                    packingLabelSn.Warehouse != null &&
                                    (packingLabelSn.Warehouse.Category != "W08" ||
                                     string.IsNullOrEmpty(packingLabelSn.Warehouse.Category)))
                                {
                                    throw new ValidationException("该条码不在车间线边库");
                                }
                            }

                            // PackingLabelEx shares the packing label's Id and supplies the colour
                            // master batch. A missing row leaves that batch null.
                            var packingLabelEx = Query<PackingLabelEx>().Where(p => p.Id == pckLabel.Id)
                                .FirstOrDefault();
                            ValidationItem(pckLabel.Item, silkWOProdNote);
                     
                            // ItemId.Value throws InvalidOperationException when the packing label
                            // has no item id.
                            GenerateProductFeedRecord(silkWOProdNote, new LabelData()
                            {
                                ItemId = pckLabel.ItemId.Value,
                                LabelNo = pckLabel.No,
                                LotNo = pckLabel.Lot,
                                ProductLot = pckLabel.ProductBatch,
                                Qty = pckLabel.Qty,
                                ColorMasterBatch = packingLabelEx?.ColorMasterBatch
                            }, productionNote);

                            BuckleMaterial(pckLabel.Item, pckLabel.Qty, silkWOProdNote, productionNote,barcode);

                            // The item is reloaded by id to test its MrpPerson: on a
                            // MustItemMaterial notice, a non-"B03" item clears IsNewProc. The next
                            // block also requires a non-"B03" item, so on such notices this path
                            // skips CreateWorkFeedSO.
                            var item = Query<Item>().Where(p => p.Id == pckLabel.ItemId)
                                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                            if (productionNote != null &&
                                productionNote.Process?.PrimaryName == ProcessNameEnum.MustItemMaterial &&
                                item != null && item.MrpPerson != "B03")
                            {
                                IsNewProc = false;
                            }

                            // Same shipping-order rule as the item-label branch. Here ProcessId
                            // and ItemId are read from the loaded Process and Item objects, and
                            // the lot, batch and label number come from the packing label.
                            if (productionNote != null && productionNote.Process != null &&
                                productionNote.Process.PrimaryName != ProcessNameEnum.TuftedShop && pckLabel.Item != null &&
                                !string.IsNullOrEmpty(pckLabel.Item.MrpPerson) &&
                                pckLabel.Item.MrpPerson.StartsWith("B") && pckLabel.Item.MrpPerson != "B03")
                            {
                                var param = new WorkFeedSOData()
                                {
                                    WorkOrderId = silkWOProdNote?.WorkOrderId,
                                    WorkOrderNo = silkWOProdNote?.WorkOrderNo,
                                    ItemId = pckLabel.Item.Id,
                                    ProcessId = productionNote.Process.Id,
                                    Qty = pckLabel.Qty
                                };
                                var bomItem = param.ItemId;

                                if (param.WorkOrderId.HasValue && param.WorkOrderId > 0)
                                {
                                    var workOrderId = param.WorkOrderId.Value;
                                    var bom = Query<WorkOrderBom>()
                                        .Where(p => p.WorkOrderId == workOrderId && p.ItemId == bomItem &&
                                                    p.IsDelete != true).FirstOrDefault();
                                    if (bom != null)
                                    {
                                        param.ReservationNo = bom.ReserveNo;
                                        param.ReservationLineNo = bom.ReserveLineNo;
                                    }
                                }

                                param.LotCode = pckLabel.Lot;
                                param.ProductLot = pckLabel.ProductBatch;
                                param.ItemLabelNo = pckLabel.No;
                                param.AppointStorageLocationId = packingLabelSn?.StorageLocationId;

                                //涂胶工序跳过创建发货单
                                if (IsNewProc)
                                    AppRuntime.Service.Resolve<WorkFeedSOController>().CreateWorkFeedSO(param, "");
                            }
                        }
                        else
                        {
                            throw new ValidationException("该标签无效，请确认标签".L10N());
                        }

                        // A packing-label scan returns exactly one Type 2 row, describing the
                        // packing label.
                        var result = new ReturnCollectionProdNoteLabel();
                        result.LabelNo = pckLabel.No;
                        result.ItemName = pckLabel.ItemName;
                        result.UnitName = pckLabel.ItemUnitName;
                        result.Qty = pckLabel.Qty;
                        result.Type = 2;
                        returnLabels.Add(result);
                    }

                    //草丝车间合并工序生成汇总数据
                    if (itemLabel != null)
                    {
                        // IsMergeProcess is true when the notice's process has code "JN" or "HD".
                        // The matching process ids are queried on every scan.
                        var processCodeList = new List<string>() { "JN" , "HD" };
                        var listProcess = Query<Process>().Where(m => processCodeList.Contains(m.Code)).ToList();
                        var listProcessId = listProcess.Select(m => m.Id).ToList();
                        var IsMergeProcess = listProcessId.Where(m => m == productionNote.ProcessId).ToList().Count > 0;
                        // Summary rows are saved only for "B03" items fed through a silk link on
                        // those processes. itemLabel.WorkOrderId.Value, ProcessId.Value and
                        // MachineId.Value throw InvalidOperationException when unset.
                        if (itemLabel.Item.MrpPerson == "B03" && silkWOProdNote != null && IsMergeProcess)
                        {
                            var grassSilkSummaryController = AppRuntime.Service.Resolve<GrassSilkSummaryController>();
                            grassSilkSummaryController.SaveGrassSilkSummaryDtl(itemLabel.WorkOrderId.Value,
                                itemLabel.ItemId, silkWOProdNote.WorkOrderId, silkWOProdNote.WorkOrder.ProductId,
                                silkWOProdNote.ProductionNoteId, silkWOProdNote.ProductionNote.ProcessId.Value,
                                itemLabel.Lot,
                                silkWOProdNote.ProductionNote.MachineId.Value, itemLabel.ProductBatch,
                                itemLabel.ColorMasterBatch);
                        }

                        //新增生成工单生产批次：经过毛衣纱抽检合格后新增生产批次，并审核通过
                        if (!string.IsNullOrEmpty(itemLabel.Item.MrpPerson) &&
                            itemLabel.Item.MrpPerson.ToUpper().StartsWith("B"))
                        {
                            // Product lots are updated for items whose MrpPerson starts with "B",
                            // in either case because of ToUpper. Without a silk link, the work
                            // orders are found through this notice's ProductionWorkOrderDtl and
                            // ProductNoteVolume rows. UpdateProductLot then runs for each work
                            // order whose product MrpPerson starts with "B".
                            if (silkWOProdNote == null)
                            {
                                    var wos = Query<WorkOrder>().Join<ProductionWorkOrderDtl>((a, b) => a.Id == b.WorkOrderId)
                                        .Join<ProductionWorkOrderDtl, ProductNoteVolume>((b, c) => b.ProductionVolumeId == c.Id)
                                        .Where<ProductNoteVolume>((a, c) => c.ProdNoteId == productionNote.Id).ToList();

                                foreach (var wo in wos)
                                {
                                    if (wo != null && wo.Product != null && !string.IsNullOrEmpty(wo.Product.MrpPerson) &&
                                        wo.Product.MrpPerson.ToUpper().StartsWith("B"))
                                    {
                                        var processNameEnum = productionNote.Process?.PrimaryName;
                                        AppRuntime.Service.Resolve<ProductLotController>()
                                            .UpdateProductLot(productionNote.Id, itemLabel.Id, wo, processNameEnum);
                                    }
                                }
                            }
                            else
                            {
                                // With a silk link, only that link's work order is checked. For a
                                // "B" product, ValidationProductNoteBatch may refuse the label
                                // before UpdateProductLot runs.
                                var workOrder = AppRuntime.Service.Resolve<WorkOrderController>()
                                    .GetWorkOrder(silkWOProdNote.WorkOrderId);
                                if (workOrder != null && workOrder.Product != null &&
                                    !string.IsNullOrEmpty(workOrder.Product.MrpPerson) &&
                                    workOrder.Product.MrpPerson.ToUpper().StartsWith("B"))
                                {
                                    ValidationProductNoteBatch(silkWOProdNote, itemLabel);
                                    var processNameEnum = productionNote.Process?.PrimaryName;

                                    AppRuntime.Service.Resolve<ProductLotController>()
                                        .UpdateProductLot(silkWOProdNote.ProductionNoteId, itemLabel.Id, workOrder,
                                            processNameEnum);
                                }
                            }
                        }
                    }

                    // Complete is reached only when every step above succeeded.
                    transaction.Complete();
                }

                #endregion

                return returnLabels;
        }

 
        /// <summary>
        /// 验证 批次 标签号 料号 通知单的批次号 三者是否一致
        /// 如果不一致，那么给出提示
        /// </summary>
        private void ValidationProductNoteBatch(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel)
        {
            // Applies only to Polish notices with AppointBatch set; otherwise any batch is
            // accepted. The notice must list a ProductNoteBatch for the label's product batch and
            // item. Example: label batch P7 for item 42 on notice N needs a row (N, P7, 42), or
            // the feed is refused.
            if( silkWOProdNote.ProductionNote.Process.PrimaryName != Core.Processs.Enums.ProcessNameEnum.Polish) return;

            //没有指定批次，不需要做验证。
            if (!silkWOProdNote.ProductionNote.AppointBatch) return;

            //查询对应的通知单生产批次列表
            var productNoteBatch = Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == silkWOProdNote.ProductionNoteId)
                .Where(p => p.ProductBatch == itemLabel.ProductBatch)
                .Where(p => p.ItemId == itemLabel.ItemId).FirstOrDefault();
            if (productNoteBatch == null)
                throw new ValidationException("通知单[{0}]没有指定标签[{1}]生产批次[{2}]。".L10nFormat(
                    silkWOProdNote.ProductionNote.No, itemLabel.Label, itemLabel.ProductBatch));
        }

        /// <summary>
        /// 上料采集-加载跨工厂标签条码
        /// </summary>
        public virtual List<ReturnCollectionProdNoteLabel> LoadItemCrossOrgPackingLabel(
            ProductionNote productionNote, SilkWOProdNote silkWOProdNote, PackingLabel packingLabel)
        {
            // Feeds a cross-organisation packing label. It finds or creates a ProductLot for the
            // link's work order and this notice, then writes the feed record with that lot's stock
            // lot instead of the label's own lot. It needs a notice, a packing label and a silk
            // link, and returns one Type 2 row. Unlike the common path, it deducts no stock and
            // creates no work-feed shipping order.
            var result = new List<ReturnCollectionProdNoteLabel>();

            if (productionNote == null) throw new ValidationException("【通知单】为空".L10N());
            if (packingLabel == null) throw new ValidationException("【标签条码】为空，请确认标签".L10N());
            if (silkWOProdNote == null) throw new ValidationException("草丝通知单与工单关系为空".L10N());

            //查询工单
            var currWorkOrder = Query<WorkOrder>().Where(p => p.Id == silkWOProdNote.WorkOrderId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (currWorkOrder == null) throw new ValidationException("没有找到Id【{0}】的工单".L10N());

            //查询包装标签关联的序列号标签
            var packingLabelEx = RepositoryFactory.GetById<PackingLabelEx>(packingLabel.Id);
            if (packingLabelEx == null)
                throw new ValidationException("没有找到Id【{0}】的【标签条码】".L10nFormat(packingLabel));

            var workOrderId = currWorkOrder.Id;
            var productionNoteId = productionNote.Id;
            var colorMasterBatch = packingLabelEx.ColorMasterBatch;
            var productBatch = packingLabelEx.ProductBatch;
            ProductLot productLot = null;

            // Lot handling depends on the work order product's ProductMrpView. "B02" reuses lots,
            // "B04", "B06" and "B07" always create one, and any other value is refused.
            if (currWorkOrder.ProductMrpView == "B02")
            {
                //注塑
                if (string.IsNullOrEmpty(packingLabelEx.ColorMasterBatch))
                    throw new ValidationException("标签条码【{0}】的【色母号】为空".L10nFormat(packingLabel.No));
                if (string.IsNullOrEmpty(packingLabelEx.ProductBatch))
                    throw new ValidationException("标签条码【{0}】的【生产批次】为空".L10nFormat(packingLabel.No));

                //查询【生产批次列表】
                productLot = Query<ProductLot>()
                    .Where(p => p.WorkOrderId == workOrderId && p.ColorMother == colorMasterBatch &&
                                p.Lot == productBatch).OrderBy(p => p.Id).FirstOrDefault();
                // For "B02", the query above takes the earliest lot (lowest Id) of this work order
                // with the same colour and batch; if none exists, a new lot is created. Example:
                // lot 10 exists for notice A. A scan for notice B with a matching colour and batch
                // finds lot 10 here, then checks below for a lot on notice B.
                if (productLot == null)
                {
                    //创建【批次列表】
                    var productLotData = new ProductLotData()
                    {
                        ProductionNoteId = productionNote.Id,
                        ProductId = currWorkOrder.ProductId,
                        WorkOrderId = currWorkOrder.Id,
                        ColorMother = colorMasterBatch,
                        Lot = packingLabelEx.ProductBatch,
                    };
                    productLot = CreateProductLot(productLotData);
                }
                else
                {
                    // Reuse path: the found lot's OnhandLot must be set. A second query then looks
                    // for a lot with that OnhandLot on this work order and this notice, and
                    // creates a new lot when none is found.
                    var onhandLot = productLot.OnhandLot;
                    if (string.IsNullOrEmpty(onhandLot))
                        throw new ValidationException("【生产批次列表】的【库存批次】为空".L10nFormat(packingLabel.No));

                    productLot = Query<ProductLot>()
                        .Where(p => p.WorkOrderId == workOrderId && p.ProductionNoteId == productionNoteId &&
                                    p.OnhandLot == onhandLot).FirstOrDefault();
                    if (productLot == null)
                    {
                        //创建【批次列表】
                        var productLotData = new ProductLotData()
                        {
                            ProductionNoteId = productionNote.Id,
                            ProductId = currWorkOrder.ProductId,
                            WorkOrderId = currWorkOrder.Id,
                            ColorMother = colorMasterBatch,
                            Lot = packingLabelEx.ProductBatch,
                        };
                        productLot = CreateProductLot(productLotData);
                    }
                }
            }
            else if (currWorkOrder.ProductMrpView == "B04" || currWorkOrder.ProductMrpView == "B06" ||
                     currWorkOrder.ProductMrpView == "B07")
            {
                //吹塑|模压
                //创建【批次列表】
                var productLotData = new ProductLotData()
                {
                    ProductionNoteId = productionNote.Id,
                    ProductId = currWorkOrder.ProductId,
                    WorkOrderId = currWorkOrder.Id,
                    ColorMother = colorMasterBatch,
                    Lot = packingLabelEx.ProductBatch,
                };
                productLot = CreateProductLot(productLotData);
            }
            else
            {
                throw new ValidationException("跨工厂调拨标签上料：通知单【{0}】的产品的MRP控制者是【{1}】,无法上料".L10nFormat(productionNote.No,
                    currWorkOrder.ProductMrpView));
            }

            if (productLot == null)
                throw new ValidationException("【生产批次列表】为空".L10nFormat(packingLabel.No));

            // The feed uses the lot's OnhandLot as LotNo, along with its Lot and ColorMother, so
            // the recorded lot is the lot list entry and not the label's own lot.
            var labelData = new LabelData
            {
                ItemId = packingLabelEx.ItemId.Value,
                LabelNo = packingLabelEx.No, //标签条码
                LotNo = productLot.OnhandLot, //库存批次
                ProductLot = productLot.Lot,
                Qty = packingLabelEx.Qty,
                ColorMasterBatch = productLot.ColorMother
            };

            // The feed header is created in WaitCheck state.
            GenerateProductFeedRecordCrossOrg(productionNote, currWorkOrder, labelData,
                CheckStateEnum.WaitCheck);

            var returnLabel = new ReturnCollectionProdNoteLabel();
            returnLabel.LabelNo = packingLabel.No;
            returnLabel.ItemName = packingLabel.ItemName;
            returnLabel.UnitName = packingLabel.ItemUnitName;
            returnLabel.Qty = packingLabel.Qty;
            returnLabel.Type = 2;
            result.Add(returnLabel);
            return result;
        }

        /// <summary>
        /// 生成投料信息：【工序线边扫描流水物料标签表】
        /// </summary>
        public virtual void GenerateProductFeedRecordCrossOrg(ProductionNote productionNote, WorkOrder wo,
            LabelData labelData, CheckStateEnum CheckState)
        {
            // Writes one feed detail per label inside an MES scope. The notice's UpdateDate is
            // touched and a label already fed under Picking is refused. The header for this
            // notice, work order number and component is then created or incremented, and the
            // detail row is saved.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //更新【生产通知单】
                DB.Update<ProductionNote>().Where(p => p.Id == productionNote.Id).Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                // The duplicate test is global: any Picking detail with this label number, on any
                // notice, blocks the scan. The message names that detail's ProductNo.
                var feedRecordDetail = Query<FeedRecordDetail>().Where(p =>
                        p.LabelNo == labelData.LabelNo && p.BusinessType == BusinessTypeEnum.Picking)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (feedRecordDetail != null)
                    throw new ValidationException("标签" + labelData.LabelNo + "已在通知单" + feedRecordDetail.ProductNo +
                                                  "上存在上料记录，不允许重复上料，请核对后再操作".L10N());

                //1、【生产投料记录】
                var productFeedRecord = Query<ProductFeedRecord>()
                    .Where(p => p.ProductionNoteId == productionNote.Id && p.WorkOrder.No == wo.No
                                                                        && p.ComponentId == labelData.ItemId)
                    .FirstOrDefault();

                // A new header needs a BOM requirement: the first BOM line for the component gives
                // NeedQty, and a missing line or a RequireQty of zero is refused. FeedQty and
                // TrueFeedQty both start at the label quantity.
                if (productFeedRecord == null)
                {
                    var needQty = wo.BomList.Where(p => p.ItemId == labelData.ItemId)
                        .FirstOrDefault()?.RequireQty ?? decimal.Zero;
                    if (needQty == decimal.Zero)
                        throw new ValidationException("工单需求数量为0或标签物料不在BOM中。".L10nFormat());
                    productFeedRecord = new ProductFeedRecord()
                    {
                        ContractNo = productionNote.ContractNo,
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = wo.Id,
                        ComponentId = labelData.ItemId,
                        NeedQty = needQty,
                        FeedQty = labelData.Qty,
                        TrueFeedQty = labelData.Qty,
                        CheckState = CheckState, //初始化的“检验状态”
                        DataSource = DataSourceEnum.LoadingCollection,
                        PostingDate = DateTime.Now,
                    };
                    productFeedRecord.GenerateId();
                    RepositoryFactory.Save(productFeedRecord);
                }
                else
                {
                    // An existing header is incremented in the database as FeedQty + qty, rather
                    // than from a value read earlier. Example: FeedQty 100 and a label of 25 gives
                    // 125, and TrueFeedQty rises by the same 25.
                    DB.Update<ProductFeedRecord>().Where(p => p.Id == productFeedRecord.Id)
                        .Set(p => p.FeedQty, p => p.FeedQty + labelData.Qty)
                        .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + labelData.Qty)
                        .Execute();
                }

                //2、【生产投料明细】
                var item = Query<Item>().Where(p => p.Id == labelData.ItemId).FirstOrDefault();
                var curvature = item?.Curvature;
                // BatchCurvature is Straight only when the item's Curvature equals the text
                // compared here; any other value, or a missing item, gives Circular. The colour
                // master batch is taken from labelData.
                var productFeedRecordDetail = new FeedRecordDetail()
                {
                    LabelNo = labelData.LabelNo,
                    BusinessType = BusinessTypeEnum.Picking,
                    ProductId = labelData.ItemId,
                    LotNo = labelData.LotNo,
                    ProductLot = labelData.ProductLot,
                    Qty = labelData.Qty,
                    ProductFeedRecordId = productFeedRecord.Id,
                    BatchCurvature = curvature == "直丝" ? BatchCurvature.Straight : BatchCurvature.Circular,
                    //写入色母号
                    ColorMasterBatch = labelData.ColorMasterBatch
                };
                RepositoryFactory.Save(productFeedRecordDetail);

                transaction.Complete();
            }
        }

        /// <summary>
        /// 获取或创建【生产批次列表】
        /// </summary>
        /// <param name="productLotData"></param>
        /// <returns></returns>
        public virtual ProductLot CreateProductLot(ProductLotData productLotData)
        {
            if (productLotData == null)
            {
                throw new ValidationException(
                    "创建【批次列表】,传入参数为空".L10nFormat(AppRuntime.InvOrg.Value));
            }

            //查询库存组织
            var invOrg = Query<InvOrg>().Where(p => p.Code == AppRuntime.InvOrg.Value)
                .FirstOrDefault();
            // The current inventory organisation must exist. Its Code selects FirstCode: 1010
            // gives "S", while 1610 and every other code give "G".
            if (invOrg == null)
            {
                throw new ValidationException(
                    "库存组织[{0}]不存在".L10nFormat(AppRuntime.InvOrg.Value));
            }
            var firstCode = "G";
            if (invOrg.Code == 1610)
            {
                firstCode = "G";
            }
            else if (invOrg.Code == 1010)
            {
                firstCode = "S";
            }
            // Year is taken from the application clock at creation. SeqNo, SourceNo,
            // InspectionType and WireDrawingLot are left null.
            var year = DateTime.Now.Year;
            var productLot = new ProductLot()
            {
                PersistenceStatus = PersistenceStatus.New
            };
            productLot.GenerateId();
            productLot.ProductionNoteId = productLotData.ProductionNoteId;          //【生产通知单】
            productLot.ProductId = productLotData.ProductId;    //成品 
            productLot.WorkOrderId = productLotData.WorkOrderId;        //【工单】
            productLot.ColorMother = productLotData.ColorMother;            //色母号     
            productLot.FirstCode = firstCode;      //组织首字母（见上面）
            productLot.Lot = productLotData.Lot;  //标签号内的批次号
            productLot.Year = year;         //当前年份
            productLot.SeqNo = null; //流水码
            productLot.SourceNo = null;          //源头单号
            productLot.InspectionType = null;         //质量类别
            productLot.WireDrawingLot = null;       //拉丝批次
            // OnhandLot takes the first value returned by GetWorkOrderLot(1), or null if it
            // returns none. The cross-organisation path later feeds with this value as LotNo.
            productLot.OnhandLot = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderLot(1)
                .FirstOrDefault();       //库存批次

            //创建【颜色批次列表】
            var item = Query<Item>().Where(p => p.Id == productLotData.ProductId).FirstOrDefault();
            if (item != null)
            {
                // The product's Color text becomes one ColorLot per distinct colour: the
                // multi-colour words are removed, then the text is split on '、' and '&'. Example:
                // "Red&Blue&Red" gives Red and Blue, each with its own serial number from
                // GetColorLotSerialNo. Empty pieces are kept, so "Red&" also yields an empty
                // colour.
                var color = item.Color;
                if (!string.IsNullOrEmpty(color))
                {
                    color = color.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                    var colors = color.Split(new char[] { '、', '&' }).Distinct().ToList();
                    if (colors.Count > 0)
                    {
                        var productionNoteController = AppRuntime.Service.Resolve<ProductLotController>();
                        foreach (var s in colors)
                        {
                            var colorLot = new ColorLot();
                            colorLot.Color = s;
                            colorLot.SerialNo = productionNoteController.GetColorLotSerialNo();
                            productLot.ColorLotList.Add(colorLot);
                        }
                    }
                }
            }


            // The lot and its ColorLotList are saved together, and callers receive the saved lot
            // with its generated Id.
            RepositoryFactory.Save(productLot);

            return productLot;
        }

        /// <summary>
        /// 草坪扫描背胶上料通知单
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public virtual List<ReturnCollectionProdNoteLabel> ScanSuperMarketGrassNote(ProductionNote productionNote,
            string barcode)
        {
            // Feeds a bonding-lawn notice in one MES scope. For non-inventory General or
            // Reproduction notices the barcode is a parent label whose child item label is fed.
            // For Rework or inventory notices it is a label or package number. After its checks it
            // writes the feed, deducts stock and may create a work-feed shipping order against the
            // lawn work order.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                var list = new List<ReturnCollectionProdNoteLabel>();
                ItemLabel itemLabel = null;
                if (productionNote.IsInventory == false &&
                    (productionNote.ProductionType == ProductionType.General
                     || productionNote.ProductionType == ProductionType.Reproduction))
                {
                    // Only the first item label with this ParentLabel is taken, so one child label
                    // stands for the whole package.
                    itemLabel = Query<ItemLabel>().Where(p => p.ParentLabel == barcode)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                var packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var packingLabelController = AppRuntime.Service.Resolve<PackingLabelController>();
                // GetPackingLabelByP resolves the packing label in the parent-label case. The next
                // two blocks replace it when the notice kind uses label or package numbers
                // instead.
                var pckLabel = packingLabelController.GetPackingLabelByP(barcode);
                // Rework notices, and inventory notices that have no item label yet, look
                // everything up by label number: the item label, a non-scrapped packing label and
                // its serial-state row.
                if ((productionNote.ProductionType == ProductionType.Rework || productionNote.IsInventory == true) &&
                    itemLabel == null)
                {
                    itemLabel = Query<ItemLabel>().Where(p => p.Label == barcode)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    pckLabel = Query<PackingLabel>().Where(p => p.No == barcode && p.IsScrapped == false)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                // An inventory notice that still has no item label and no serial-state row tries
                // the barcode as a package number, again skipping scrapped packing labels.
                if (productionNote.IsInventory == true && itemLabel == null && packingLabelSn == null)
                {
                    pckLabel = Query<PackingLabel>().Where(p => p.PackageNo == barcode && p.IsScrapped == false)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    packingLabelSn = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                // Whichever lookup won, a serial-state row is required and must be Qualified. When
                // it has a warehouse, that warehouse's Category must be "W08".
                if (packingLabelSn == null)
                {
                    throw new ValidationException("根据上级条码未找到序列号状态表数据".L10N());
                }

                if (packingLabelSn.OnhandState != OnhandState.Qualified)
                {
                    throw new ValidationException("序列号状态表状态不是合格状态！".L10N());
                }

                if (packingLabelSn.Warehouse != null && (packingLabelSn.Warehouse.Category != "W08" ||
                                                         string.IsNullOrEmpty(packingLabelSn.Warehouse.Category)))
                {
                    throw new ValidationException("该条码不在车间线边库");
                }


                if (pckLabel == null) throw new ValidationException("标签查询未查询到数据，请检查是否入库。".L10N());

                //备注合同号格式：合同号/合同行号
                if (pckLabel.RemarkContractNo.IsNotEmpty())
                {
                    // Example: "C100/20" passes only for a notice with ContractNo "C100" and
                    // ContractLineNo "20". "C100" alone is refused, and any parts after the second
                    // slash are ignored.
                    var remarkContract = pckLabel.RemarkContractNo.Split(new char[] { '/' });
                    if (remarkContract.Length < 2)
                        throw new ValidationException("标签[{0}]的备注合同号[{1}]格式异常，请检查。"
                            .L10nFormat(barcode, pckLabel.RemarkContractNo));
                    if (remarkContract[0] != productionNote.ContractNo ||
                        remarkContract[1] != productionNote.ContractLineNo)
                        throw new ValidationException("标签[{0}]的备注合同号与通知单的合同号/合同行号不匹配。"
                            .L10nFormat(barcode));
                }

                // A closed lawn work order behind the notice blocks feeding. A notice without a
                // LawnWOProdNote is not checked.
                var lawnWOProdNote = Query<LawnWOProdNote>().Where(m => m.ProductionNoteId == productionNote.Id)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (lawnWOProdNote != null)
                {
                    if (lawnWOProdNote.WorkStateView == WorkOrderState.Closed)
                    {
                        throw new ValidationException("该通知单对应工单已关闭，不允许上料，请开启工单或者切换通知单上料".L10N());
                    }
                }

                // Inventory notices without an item label feed the packing label itself. Every
                // other case must have an item label with a positive quantity.
                if (itemLabel == null && productionNote.IsInventory == true)
                {
                    var packingLabelEx = Query<PackingLabelEx>().Where(p => p.Id == pckLabel.Id)
                        .FirstOrDefault();

                    GenerateProductFeedRecord(null, new LabelData()
                    {
                        ItemId = pckLabel.ItemId.Value,
                        LabelNo = pckLabel.No,
                        LotNo = pckLabel.Lot,
                        ProductLot = pckLabel.ProductBatch,
                        Qty = pckLabel.Qty,
                        ColorMasterBatch = packingLabelEx?.ColorMasterBatch
                    }, productionNote);

                    BuckleMaterial(pckLabel.Item, pckLabel.Qty, null, productionNote,barcode);
                }
                else
                {
                    if (itemLabel == null)
                    {
                        throw new ValidationException("标签号[{0}]无效。".L10nFormat(barcode));
                    }

                    if (!(itemLabel.Qty > decimal.Zero))
                    {
                        throw new ValidationException("[{0}]标签净重为0，请先进行称重".L10nFormat(barcode));
                    }

                    // A serial-state ProjectNo of "*" skips the sale-order test. Otherwise the
                    // item label's sale order and line must equal the notice's contract and line.
                    if (packingLabelSn.ProjectNo != "*")
                    {
                        if (itemLabel.SaleOrderNo != productionNote.ContractNo ||
                            itemLabel.SaleOrderLineNo != productionNote.ContractLineNo)
                        {
                            throw new ValidationException(
                                "物料标签与通知单的合同号、合同行号不匹配。".L10nFormat(barcode));
                        }
                    }

                    //直接上料
                    GenerateProductFeedRecord(null, new LabelData()
                    {
                        ItemId = itemLabel.ItemId,
                        LabelNo = itemLabel.Label,
                        LotNo = itemLabel.Lot,
                        ProductLot = itemLabel.ProductBatch,
                        Qty = itemLabel.Qty,
                        ColorMasterBatch = itemLabel?.ColorMasterBatch
                    }, productionNote);

                    BuckleMaterial(itemLabel.Item, itemLabel.Qty, null, productionNote,barcode);
                }

                // The work-feed parameters always use the packing label's item, lot and quantity,
                // even when an item label was fed. They use the lawn work order when a
                // LawnWOProdNote exists. pckLabel.Item is dereferenced here.
                var param = new WorkFeedSOData()
                {
                    WorkOrderId = lawnWOProdNote?.LawnWorkOrderId,
                    WorkOrderNo = lawnWOProdNote?.LawnWorkOrder.No,
                    ItemId = pckLabel.Item.Id,
                    ProcessId = productionNote.Process.Id,
                    Qty = pckLabel.Qty,
                };
                var bomItem = param.ItemId;
                if (param.WorkOrderId.HasValue && param.WorkOrderId > 0)
                {
                    var woId = param.WorkOrderId.Value;
                    var bom = Query<WorkOrderBom>()
                        .Where(p => p.WorkOrderId == woId && p.ItemId == bomItem &&
                                    p.IsDelete != true).FirstOrDefault();
                    if (bom != null)
                    {
                        param.ReservationNo = bom?.ReserveNo;
                        param.ReservationLineNo = bom?.ReserveLineNo;
                    }
                }

                param.LotCode = pckLabel.Lot;
                param.ProductLot = pckLabel.ProductBatch;
                param.ItemLabelNo = pckLabel.No;
                param.AppointStorageLocationId = packingLabelSn.StorageLocationId;

                // The notice is reloaded with view properties to read its PrimaryName. A
                // MustItemMaterial notice with a non-"B03" item skips CreateWorkFeedSO; otherwise
                // the packing label's InitProjectNo is passed to it.
                var createFeedShippingOrder = true;
                var reloadedNote = Query<ProductionNote>().Where(p => p.Id == productionNote.Id)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var item = Query<Item>().Where(p => p.Id == pckLabel.ItemId)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (reloadedNote != null && reloadedNote.PrimaryName == ProcessNameEnum.MustItemMaterial && item != null && item.MrpPerson != "B03")
                {
                    createFeedShippingOrder = false;
                }

                if (createFeedShippingOrder)
                {
                    AppRuntime.Service.Resolve<WorkFeedSOController>().CreateWorkFeedSO(param, pckLabel.InitProjectNo);
                }

                var result = new ReturnCollectionProdNoteLabel();
                // The returned row is always Type 2. It describes the packing label for inventory
                // notices without an item label, and the item label in every other case.
                if (itemLabel == null && productionNote.IsInventory == true)
                {
                    result.LabelNo = pckLabel.No;
                    result.ItemName = pckLabel.ItemName;
                    result.UnitName = pckLabel.ItemUnitName;
                    result.Qty = pckLabel.Qty;
                }
                else
                {
                    result.LabelNo = itemLabel.Label;
                    result.ItemName = itemLabel.ItemName;
                    result.UnitName = itemLabel.UnitName;
                    result.Qty = itemLabel.Qty;
                }

                result.Type = 2;
                list.Add(result);
                transaction.Complete();
                return list;
            }
        }

        public virtual void ValidationItem(Item item, SilkWOProdNote silkWOProdNote)
        {
        }

        /// <summary>
        /// 生成投料信息：【工序线边扫描流水物料标签表】
        /// </summary>
        private void GenerateProductFeedRecord(ProductionNote productionNote, WorkOrder wo, LabelData labelData,
            CheckStateEnum CheckState)
        {
            // Follows the same steps as GenerateProductFeedRecordCrossOrg: touch the notice,
            // refuse a label already fed under Picking, create the header from BOM demand or
            // increment it in the database, then save a detail. The only difference is that the
            // detail's colour master batch is read from the ItemLabel with this label number, and
            // is null when no such item label exists.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //更新【生产通知单】
                DB.Update<ProductionNote>().Where(p => p.Id == productionNote.Id).Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                var feedRecordDetail = Query<FeedRecordDetail>().Where(p =>
                        p.LabelNo == labelData.LabelNo && p.BusinessType == BusinessTypeEnum.Picking)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (feedRecordDetail != null)
                    throw new ValidationException("标签" + labelData.LabelNo + "已在通知单" + feedRecordDetail.ProductNo +
                                                  "上存在上料记录，不允许重复上料，请核对后再操作".L10N());

                //1、【生产投料记录】
                var productFeedRecord = Query<ProductFeedRecord>()
                    .Where(p => p.ProductionNoteId == productionNote.Id && p.WorkOrder.No == wo.No
                                                                        && p.ComponentId == labelData.ItemId)
                    .FirstOrDefault();

                if (productFeedRecord == null)
                {
                    var needQty = wo.BomList.Where(p => p.ItemId == labelData.ItemId)
                        .FirstOrDefault()?.RequireQty ?? decimal.Zero;
                    if (needQty == decimal.Zero)
                        throw new ValidationException("工单需求数量为0或标签物料不在BOM中。".L10nFormat());
                    productFeedRecord = new ProductFeedRecord()
                    {
                        ContractNo = productionNote.ContractNo,
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = wo.Id,
                        ComponentId = labelData.ItemId,
                        NeedQty = needQty,
                        FeedQty = labelData.Qty,
                        TrueFeedQty = labelData.Qty,
                        CheckState = CheckState, //初始化的“检验状态”
                        DataSource = DataSourceEnum.LoadingCollection,
                        PostingDate = DateTime.Now,
                    };
                    productFeedRecord.GenerateId();
                    RepositoryFactory.Save(productFeedRecord);
                }
                else
                {
                    DB.Update<ProductFeedRecord>().Where(p => p.Id == productFeedRecord.Id)
                        .Set(p => p.FeedQty, p => p.FeedQty + labelData.Qty)
                        .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + labelData.Qty)
                        .Execute();
                }

                //2、【生产投料明细】
                var item = Query<Item>().Where(p => p.Id == labelData.ItemId).FirstOrDefault();
                var curvature = item?.Curvature;
                var itemLabel = Query<ItemLabel>().Where(p => p.Label == labelData.LabelNo).FirstOrDefault();
                var productFeedRecordDetail = new FeedRecordDetail()
                {
                    LabelNo = labelData.LabelNo,
                    BusinessType = BusinessTypeEnum.Picking,
                    ProductId = labelData.ItemId,
                    LotNo = labelData.LotNo,
                    ProductLot = labelData.ProductLot,
                    Qty = labelData.Qty,
                    ProductFeedRecordId = productFeedRecord.Id,
                    BatchCurvature = curvature == "直丝" ? BatchCurvature.Straight : BatchCurvature.Circular,
                    //写入色母号
                    ColorMasterBatch = itemLabel?.ColorMasterBatch
                };
                RepositoryFactory.Save(productFeedRecordDetail);

                transaction.Complete();
            }
        }

        /// <summary>
        /// Counts onhand-move requirement rows that are linked, through their details and serial
        /// rows, to a packing label with this number. Any match gives true.
        /// </summary>
        private bool isSelectOnhandMoveFnc(string lableNo)
        {
            var count = Query<RequirementOnhandMove>()
                .Join<OnhandMoveDetail>((a, b) => a.Id == b.RequirementId)
                .Join<OnhandMoveDetail, OnhandMoveSn>((b, c) => b.Id == c.InventoryAllocateDetailId)
                .Where<OnhandMoveSn>((a, c) => c.PackingLabel.No == lableNo).Count();

            return count > 0;
        }

        /// <summary>
        /// 统一扣料逻辑
        /// </summary>
        public virtual void BuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote,
            ProductionNote productionNote,string barcode=null)
        {
            // Chooses how to deduct from the item category feed rule of QualityType. A missing
            // rule or collection method is refused, and OnlyCheck deducts nothing.
            // LoadingCollection deducts through LoadingColBuckleMaterial, and SystemCalculation
            // calls SystemCalcBuckleMaterial. item must be non-null because its Id is read first.
            var itemCateFeedRuleController = AppRuntime.Service.Resolve<ItemCateFeedRuleController>();
            var itemCateFeedRule = itemCateFeedRuleController.GetItemCateFeedRule(item.Id, CategoryType.QualityType);
            if (itemCateFeedRule == null || itemCateFeedRule.AcqMethod == null)
                throw new ValidationException("物料[{0}]没有维护物料分类投料规则-质量类别-采集方式。"
                    .L10nFormat(item.Code));

            //采集方式为仅检查时，不扣料
            if (itemCateFeedRule.AcqMethod == AcqMethodEnum.OnlyCheck) return;

            //物料扣取方式为上料采集扣料时
            if (itemCateFeedRule.MaterialDeduction.GetValueOrDefault() == MaterialDeductionEnum.LoadingCollection)
                LoadingColBuckleMaterial(item, qty, silkWOProdNote, productionNote,barcode);

                if (itemCateFeedRule.MaterialDeduction.GetValueOrDefault() == MaterialDeductionEnum.SystemCalculation)
                    SystemCalcBuckleMaterial(item, qty, silkWOProdNote);
        }

        /// <summary>
        /// 上料扣料扣料处理
        /// </summary>
        public virtual void LoadingColBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote,
            ProductionNote productionNote,string barcode=null)
        {
            //根据工单的机台，查找线边仓编码。
            var machine = productionNote.Machine;
            // Deduction needs the notice's machine and that machine's lineside warehouse for
            // ShippingSO; either one missing is refused.
            if (machine == null)
                throw new ValidationException("通知单[{0}]没有机台号。".L10nFormat(productionNote.No));

            var linesideWarehouse = AppRuntime.Service.Resolve<LinesideWarehouseController>()
                .GetLinesideWarehouse(machine.Id, BusinessType.ShippingSO);
            if (linesideWarehouse == null)
                throw new ValidationException("机台[{0}]没有维护产线线边仓-投料数据。".L10nFormat(machine.Code));

            // The posting and delivery dates come from GetDbTime on the Warehouse repository.
            var postingDate = RepositoryFactory.Find<Warehouse>().GetDbTime();

            // A Line-type lineside warehouse, or any "B03" item, builds one virtual shipping order
            // with a single line, which is created and finished at once. Otherwise only
            // BondingLawn notices deduct, by serial row. Any other case deducts nothing here.
            if (linesideWarehouse.Warehouse.LibraryType == CYVIVO.Warehouses.LibraryType.Line || item.MrpPerson == "B03")
            {
                var soEvent = new RemoteWorkFeedSOEvent();
                soEvent.RemoteSOEventList = new List<RemoteSOEvent>();
                // The enterprise is found by the machine code and must exist; its Id goes on the
                // order.
                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterpriseByCode(machine.Code);
                if (enterprise == null)
                    throw new ValidationException("企业模型[{0}]没有维护上级部门。".L10nFormat(machine.Code));
                var callEvent = new RemoteSOEvent();
                callEvent.OrderType = (int)OrderType.ShippingSOEntry;
                callEvent.PriorityType = (int)PriorityType.常规件;
                callEvent.EnterpriseId = enterprise.Id;
                callEvent.DeliveryDate = postingDate;
                callEvent.IsWo = true;
                callEvent.IsWoShip = true;
                callEvent.ShippingOrderNo = 
                    AppRuntime.Service.Resolve<ShippingOrderService>()
                        .GetShippingOrderNoByOrderType((OrderType)callEvent.OrderType);
                callEvent.PostingDate = postingDate;
                // With inventory organisation "1610", the shipper code comes from
                // InvReservationController; any other organisation sends "*".
                if (AppRuntime.InvOrg.Value.ToString() == "1610")
                    callEvent.ShipperCode =
                        AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                else
                    callEvent.ShipperCode =
                        "*";
                //如果工单物料为内部交易件，从中间库区发出，否则从线边仓发出
                if (item.MrpPerson == "B03")
                {
                    // For "B03" items the order ships from warehouse "D001", otherwise from the
                    // machine's lineside warehouse. The first warehouse with that code is used.
                    var warehouse = Query<Warehouse>().Where(m =>m.Code == "D001").FirstOrDefault();
                    callEvent.ShippingWareHouseId = warehouse.Id;
                }
                else
                {
                    callEvent.ShippingWareHouseId = linesideWarehouse.WarehouseId;
                }

                callEvent.DetailList = new List<RemoteSODTLEvent>();
                var dtlCallEvent = new RemoteSODTLEvent();
                dtlCallEvent.LineNo = "1";
                // The work order comes from the silk link when one is given. Lawn scans pass null,
                // so the notice's LawnWOProdNote supplies it instead.
                if (silkWOProdNote != null)
                {
                    dtlCallEvent.WorkNo = silkWOProdNote.WorkOrder?.No;
                    callEvent.WorkOrderId = silkWOProdNote.WorkOrder?.Id;
                }
                else
                {
                    //草坪工序
                    var silkWOProdNoteLawn = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id)
                        .FirstOrDefault();
                    dtlCallEvent.WorkNo = silkWOProdNoteLawn?.LawnWorkOrder?.No;
                    callEvent.WorkOrderId = silkWOProdNoteLawn?.LawnWorkOrder?.Id;
                }

                dtlCallEvent.ItemId = item.Id;
                dtlCallEvent.ExpectQty = qty;

                // When the work order id is positive, the reservation number and line are copied
                // from the first non-deleted BOM line of that work order for this item.
                if (callEvent.WorkOrderId.HasValue && callEvent.WorkOrderId.Value > 0 && dtlCallEvent.ItemId > 0)
                {
                    var bom = Query<WorkOrderBom>().Where(p =>
                            p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == dtlCallEvent.ItemId &&
                            p.IsDelete != true)
                        .FirstOrDefault();
                    if (bom != null)
                    {
                        dtlCallEvent.ReservationNo = bom.ReserveNo;
                        dtlCallEvent.ReservationLineNo = bom.ReserveLineNo;
                    }
                }

                //set-添加物料批次、物料标签、物料质检结论
                var itemLabel = Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault();
                // Lot, product batch and inspection result come from the item label whose Label
                // equals the barcode. For a packing-label barcode with no such item label, they
                // stay null.
                dtlCallEvent.AppointLotCode = itemLabel?.Lot;
                dtlCallEvent.ProductLot = itemLabel?.ProductBatch;
                if (itemLabel != null)
                    callEvent.InspectionResult = itemLabel.InspectionResult;
                callEvent.DetailList.Add(dtlCallEvent);

                soEvent.RemoteSOEventList.Add(callEvent);
                // The serial row found by packing label number supplies the storage location,
                // which may be null.
                var packingLabel = Query<PackingLabelSn>().Where(m => m.PackingLabel.No == barcode)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                dtlCallEvent.AppointStorageLocationId = packingLabel?.StorageLocationId;
                AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderAndFinishForVirtual(soEvent);
            }
            else if (productionNote.Process.PrimaryName == ProcessNameEnum.BondingLawn)
            {
                // BondingLawn path: partial shipping is allowed, goods ship from the lineside
                // warehouse, and no posting or delivery date is set. With a silk link only WorkNo
                // is filled; without one, both WorkNo and WorkOrderId come from the
                // LawnWOProdNote.
                var soEvent = new RemoteWorkFeedSOEvent();
                soEvent.RemoteSOEventList = new List<RemoteSOEvent>();
                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterpriseByCode(machine.Code);
                if (enterprise == null)
                    throw new ValidationException("企业模型[{0}]没有维护上级部门。".L10nFormat(machine.Code));
                var callEvent = new RemoteSOEvent();
                callEvent.OrderType = (int)OrderType.ShippingSOEntry;
                callEvent.PriorityType = (int)PriorityType.常规件;
                callEvent.EnterpriseId = enterprise.Id;
                callEvent.ShippingWareHouseId = linesideWarehouse.WarehouseId;
                callEvent.IsPartShipping = true;//允许少发
                if (AppRuntime.InvOrg.Value.ToString() == "1610")
                    callEvent.ShipperCode =
                        AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                else
                    callEvent.ShipperCode =
                        "*";
                callEvent.DetailList = new List<RemoteSODTLEvent>();
                var dtlCallEvent = new RemoteSODTLEvent();
                dtlCallEvent.LineNo = "1";
                if (silkWOProdNote != null)
                    dtlCallEvent.WorkNo = silkWOProdNote.WorkOrder?.No;
                else
                {
                    var silkWOProdNoteLawn = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id)
                        .FirstOrDefault();
                    dtlCallEvent.WorkNo = silkWOProdNoteLawn?.LawnWorkOrder?.No;
                    callEvent.WorkOrderId = silkWOProdNoteLawn?.LawnWorkOrderId;
                }

                dtlCallEvent.ItemId = item.Id;
                dtlCallEvent.ExpectQty = qty;

                if (callEvent.WorkOrderId.HasValue && callEvent.WorkOrderId.Value > 0 && dtlCallEvent.ItemId > 0)
                {
                    var bom = Query<WorkOrderBom>().Where(p =>
                            p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == dtlCallEvent.ItemId &&
                            p.IsDelete != true)
                        .FirstOrDefault();
                    if (bom != null)
                    {
                        dtlCallEvent.ReservationNo = bom.ReserveNo;
                        dtlCallEvent.ReservationLineNo = bom.ReserveLineNo;
                    }
                }

                //set-添加物料批次、物料标签
                var itemLabel = Query<ItemLabel>().Where(p => p.ParentLabel == barcode).FirstOrDefault();
                // Here the item label is matched by ParentLabel, because bonding-lawn barcodes may
                // be parent labels.
                dtlCallEvent.AppointLotCode = itemLabel?.Lot;
                dtlCallEvent.ProductLot = itemLabel?.ProductBatch;
                callEvent.DetailList.Add(dtlCallEvent);

                soEvent.RemoteSOEventList.Add(callEvent);
                // The serial row is found by package number, or by label number on Rework notices,
                // matching ScanSuperMarketGrassNote. A missing row is refused before the order is
                // created and finished with it.
                var packingLabel = Query<PackingLabelSn>().Where(m => m.PackingLabel.PackageNo == barcode)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (productionNote.ProductionType == ProductionType.Rework)
                {
                    packingLabel = Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                if (packingLabel == null)
                {
                    throw new ValidationException("无【{0}】序列号状态标签".L10nFormat(barcode));
                }

                dtlCallEvent.AppointStorageLocationId = packingLabel.StorageLocationId;
                AppRuntime.Service.Resolve<ShippingOrderController>()
                    .CreateShippingOrderAndFinish_New(soEvent, packingLabel);
            }
        }

        /// <summary>
        /// 系统计算扣料逻辑处理
        /// </summary>
        public virtual void SystemCalcBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote)
        {
            // Returns at once without a silk link, as on every call from ScanSuperMarketGrassNote,
            // which always passes null.
            if (silkWOProdNote == null) return;

            if (silkWOProdNote.WorkOrder.NoteType == WorkOrderNoteType.Lawn)
            {
            }
        }

        /// <summary>
        /// 扫描通知单-生成背胶上报顺序(阀门)
        /// </summary>
        public virtual List<double> GenerateAdhesiveReportSeq(ProductionNote lawnShopProdNote, ItemLabel itemLabel,
            double? currMachineId = default(double?))
        {
            // Builds adhesive report sequences for a tufted-shop label in one MES scope. It
            // touches the label's UpdateDate first, reads the label's report details for this
            // notice that have both box numbers, and builds the sequences. It then writes the sum
            // of SingleRollArea over all of the notice's sequences to AddGlueFinishQty and returns
            // the ids of the sequences built or reused for this label. Example: sequences of 12.5,
            // 12.5 and 10 give 35.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //直接更新，不Load
                DB.Update<ItemLabel>().Where(p => p.Id == itemLabel.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                var reportDetails = Query<LawnWorkReportDetail>()
                    .Where(p => p.ItemLabelId == itemLabel.Id && p.LawnWorkReport.ProductionNote.No == lawnShopProdNote.No
                                                              && p.StartBoxNum != null && p.EndBoxNum != null)
                    .OrderBy(p => p.CreateDate)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                // A label with no such report detail cannot be fed. The details are ordered by
                // CreateDate, oldest first.
                if (!reportDetails.Any())
                    throw new ValidationException("找不到草坪报工管理【{0}】-标签号【{1}】的报工明细"
                        .L10nFormat(lawnShopProdNote.No, itemLabel.Label));
                //生产通知单号+行号+卷的层数
                var list = GenerateSeqByReportDtl(lawnShopProdNote, reportDetails, itemLabel, currMachineId);

                //更新通知单生产数量
                var allSeqs = Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == lawnShopProdNote.Id)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (allSeqs.Count > 0)
                {
                    var qty = decimal.Zero;
                    qty = allSeqs.Sum(p => p.SingleRollArea);
                    DB.Update<ProductionNote>().Set(p => p.AddGlueFinishQty, qty)
                        .Where(p => p.Id == lawnShopProdNote.Id).Execute();
                }

                transaction.Complete();
                return list;
            }
        }

        /// <summary>
        /// 扫描通知单-从主标签与物料标签生成背胶上报顺序
        /// </summary>
        private List<double> GenerateSeqByReportDtl(ProductionNote lawnShopProdNote,
            EntityList<LawnWorkReportDetail> reportDetails, ItemLabel itemLabel, double? currMachineId)
        {
            // The shift comes from GetDbTime's hour: 7 to 18 is Day, anything else is Night. The
            // work date is the day before when the hour is below 7, and its date part uses
            // DateTime.Today. Example: 02:30 gives Night on yesterday's date, and 20:00 gives
            // Night on today's.
            var result = new EntityList<AdhesiveReportSeq>(); //返回值，背靠背顺序
            var nowTime = RepositoryFactory.Find<AdhesiveReportSeq>().GetDbTime();
            var workShift = nowTime.Hour >= 7 && nowTime.Hour < 19 ? WorkShift.Day : WorkShift.Night;
            var workDate = nowTime.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today; //看看是昨天还是今天

            // Existing sequences and volumes are loaded for the distinct volume ids of the
            // details, in batches via SplitContains. adhesiveReportSeq then serves as the
            // in-memory pool that AddSeq searches.
            var volumeIds = reportDetails.Select(p => p.ProductNoteVolumeIdView).Distinct().ToList();
            //新，为了解决in 2100条数据的问题
            var adhesiveReportSeq = volumeIds
                .SplitContains(ids =>
                {
                    return Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == lawnShopProdNote.Id &&
                                                                 ids.Contains(p.ProductNoteVolumeId))
                        .ToList();
                });

            var editProductionVol = volumeIds
                .SplitContains(ids =>
                {
                    return Query<ProductNoteVolume>().Where(p => ids.Contains(p.Id) )
                        .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                });
            // All volumes of the notice are kept so a detail's volume can be mapped to its notice
            // line by LineNo. All non-scrapped item labels of the notice and process are kept so
            // labels can be found by parent label.
            var productionNoteVolume = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == lawnShopProdNote.Id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()); //查询数据库原有这个通知单的卷信息

            var itemLabels = Query<ItemLabel>().Where(p => p.ProductionNoteNo == lawnShopProdNote.No
                                                           && p.ProcessId == lawnShopProdNote.ProcessId
                                                           && p.LabelStatus != LabelStatus.Scrapped)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()); //所有物料标签
            // For NoFlip notices the details run newest first, and the layers within a detail run
            // from EndBoxNum down to StartBoxNum.
            if (lawnShopProdNote.FlipCarpetType == FlipCarpetType.NoFlip)
                reportDetails = reportDetails.OrderByDescending(p => p.CreateDate).ToList().AsEntityList();
            foreach (var detail in reportDetails)
            {
                //第一步：获取标签对应报工按层计划的起始层数，结束层数
                var start = lawnShopProdNote.FlipCarpetType == FlipCarpetType.Flip
                    ? (int)detail.StartBoxNum.Value
                    : (int)detail.EndBoxNum.Value;//获取标签对应的开始切卷层数
                var end = lawnShopProdNote.FlipCarpetType == FlipCarpetType.Flip
                    ? (int)detail.EndBoxNum.Value
                    : (int)detail.StartBoxNum.Value;//获取标签对应的结束层数
                // Layers run one by one from start to end in either direction; comparing against
                // end + step makes the loop stop just after end. Example: Flip with StartBoxNum 3
                // and EndBoxNum 5 gives 3, 4, 5, while NoFlip with the same numbers gives 5, 4, 3.
                // Equal numbers give a single layer.
                var step = start <= end ? 1 : -1;//切卷顺序
                for (var j = start; j != end + step; j += step)//从开始层数打印到结束的最后一层
                {
                    //第二步。按每一层生成背胶上报序列
                    var seq = AddSeq(adhesiveReportSeq, lawnShopProdNote.Id, detail, j.ToString(), workDate, workShift);
                    // The tufting machine and work group come from the scanned label. MachineId is
                    // set only on new sequences, so a reused sequence keeps whatever MachineId it
                    // already had.
                    seq.TuftingMachineId = itemLabel.MachineId;
                    seq.TuftingWorkGroupId = itemLabel.WorkGroupId;
                    //记录当时上料的机台
                    if (currMachineId != null && seq.PersistenceStatus == PersistenceStatus.New)
                        seq.MachineId = currMachineId;
                    result.Add(seq);
                    // Adding the sequence to the pool lets a later detail covering the same layer
                    // find and reuse it instead of creating a second one.
                    adhesiveReportSeq.Add(seq);

                    // The volume must be among those loaded and must have a production volume. Its
                    // LineNo must also match one of the notice's volumes.
                    double tuftProdVolumeId = seq.ProductNoteVolumeId.Value;
                    var seqNoteVolume = editProductionVol?.FirstOrDefault(p => p.Id == tuftProdVolumeId);
                    if (seqNoteVolume == null)
                        throw new ValidationException("没有找到Id[{0}]的卷号段".L10nFormat(tuftProdVolumeId));
                    if (!seqNoteVolume.ProductionVolumeId.HasValue)
                        throw new ValidationException("生产通知单[{0}]没有找到卷号段信息".L10nFormat(lawnShopProdNote.No));
                    var productionNoteVolumn = productionNoteVolume.
                        FirstOrDefault(p => p.LineNo==seqNoteVolume.LineNo);
                    if (productionNoteVolumn == null)
                        throw new ValidationException("生产通知单[{0}]没有找到行号为[{1}]的卷号段信息"
                            .L10nFormat(lawnShopProdNote.No,seqNoteVolume.LineNo));

                    // The parent label prefix is notice number/line number/report volume number,
                    // for example "PN1/2/PFX3". Pre-cut volumes match parent labels containing the
                    // prefix plus "-", such as "PN1/2/PFX3-1"; normal volumes need an exact match.
                    // At least one label must match.
                    var volumnPrefix = "{0}/{1}/{2}".FormatArgs(lawnShopProdNote.No,
                        productionNoteVolumn.LineNo, seq.ReportVolumeNo);

                    List<ItemLabel> productionLabels = null;
                    if (productionNoteVolumn.IsPreCut)
                        productionLabels = itemLabels.Where(p => p.ParentLabel != null && p.ParentLabel.Contains(volumnPrefix + "-")).ToList();//预切的卷
                    else
                        productionLabels = itemLabels.Where(p => p.ParentLabel != null && p.ParentLabel == volumnPrefix).ToList();//常规卷

                    if (productionLabels == null || !(productionLabels.Count > 0))
                        throw new ValidationException("没有找到主标签是[{0}]的物料标签。"
                            .L10nFormat(volumnPrefix));

                    // Every matched label must have a positive work order id and process id before
                    // any inspection is raised.
                    if (productionLabels.Any(p=>p.WorkOrderId == null || p.WorkOrderId <= 0))
                        throw new ValidationException("主标签[{0}]的物料标签，有物料标签没关联工单。"
                            .L10nFormat(volumnPrefix));

                    if (productionLabels.Any(p => p.ProcessId == null || p.ProcessId <= 0))
                        throw new ValidationException("主标签[{0}]的物料标签，有物料标签工序为空。"
                            .L10nFormat(volumnPrefix));

                    // Pre-cut volumes raise one inspection per label; normal volumes raise one
                    // inspection covering all matched labels.
                    if (productionNoteVolumn.IsPreCut)
                    {
                        foreach (var preCutLabel in productionLabels)
                        {
                            GenerateGluePatrolInsp(lawnShopProdNote, seq, detail, productionNoteVolumn,
                                new List<ItemLabel>() { preCutLabel });
                        }
                    }
                    else
                        GenerateGluePatrolInsp(lawnShopProdNote, seq, detail, productionNoteVolumn, productionLabels);
                }
            }

            //全部为已存在的背胶报工顺序，提示不得重复上料
            if (result.Any() && result.All(p => p.PersistenceStatus == PersistenceStatus.Unchanged))
                throw new ValidationException("标签号{0}已生成背胶报工顺序，请勿重复上料".L10nFormat(itemLabel.Label));

            // Saving happens only after every layer has passed its checks. If every sequence was
            // already stored and Unchanged, the scan was refused just above as a repeat.
            RepositoryFactory.Save(result);
            
            var seqIds = result.Select(m => m.Id).ToList();
            return seqIds;
        }

        /// <summary>
        /// 生成背胶上报顺序--按层
        /// </summary>
        private AdhesiveReportSeq AddSeq(EntityList<AdhesiveReportSeq> olds, double noteId,
            LawnWorkReportDetail detail, string v, DateTime date, WorkShift shift)
        {
            // A sequence's number is the detail's prefix plus the layer. An existing sequence
            // matches on volume and on either the full number or the bare layer, such as "PFX3" or
            // "3", and its number is then rewritten to the full form. New sequences start as
            // ToBeReport with the given date and shift and the current employee's work group. Qty
            // is the single-layer area, or zero when missing.
            var no = detail.PrefixView + v;
            var seq = olds.FirstOrDefault(p =>
                p.ProductNoteVolumeId == detail.ProductNoteVolumeIdView && (p.ReportVolumeNo == no || p.ReportVolumeNo == v));
            if (seq == null)
            {
                seq = new AdhesiveReportSeq();
                seq.ProductionNoteId = noteId;
                seq.ProductNoteVolumeId = detail.ProductNoteVolumeIdView;
                seq.ReportState = ReportState.ToBeReport;
                seq.WorkShiftDate = date;
                seq.WorkShift = shift;
                seq.PersistenceStatus = PersistenceStatus.New;
                var employee = GetById<Employee>(AppRuntime.IdentityId);
                seq.WorkGroupId = employee?.WorkGroupId;
            }

            seq.ReportVolumeNo = no;
            seq.Qty = detail.LawnWorkReportAreaView.GetValueOrDefault(); //单层面积
            return seq;
        }

        /// <summary>
        /// 生成巡检
        /// </summary>
        /// <returns></returns>
        private void GenerateGluePatrolInsp(ProductionNote productionNote, AdhesiveReportSeq adhesiveReportSeq,
            LawnWorkReportDetail reportDetail, ProductNoteVolume productNoteVolume,
            List<ItemLabel> itemLabelList)
        {
            // Raises a glue patrol inspection event only for InkJetting notices whose process has
            // IsInspectionTask set. For any other notice it does nothing after the volume check,
            // which requires the production volume to have volume details.
            var nowTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();

            var prodNoteVolumeId = productNoteVolume.Id;

            //需要根据生产通知单查找
            var prodNoteVolumeList = AppRuntime.Service.Resolve<LawnProdNoteController>().GetVolumeDetailList(productNoteVolume.ProductionVolumeId.Value);
            if (prodNoteVolumeList.Count == 0)
                throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到工单信息".L10nFormat(productionNote.No,
                    productNoteVolume.VolumeNo));

            var eventMessage = new GluePatrolInspEvent();
            if (productionNote.Process != null && productionNote.Process.PrimaryName == ProcessNameEnum.InkJetting && //产前巡检
                productionNote.Process.IsInspectionTask)
            {
                var label = itemLabelList.FirstOrDefault();

                var areaRate =-2000; //比例
                // The work order comes from the first detail row, in list order, that has the
                // maximum Area and an AreaRate above areaRate; if there is none, the call is
                // refused. That work order's product supplies the spec model and product type.
                var maxArea = prodNoteVolumeList.Max(p => p.Area); //面积最大
                var maxAreaRate = prodNoteVolumeList.FirstOrDefault(p => p.Area == maxArea && p.AreaRate>areaRate); //同一面积优先选择比例大的
                if (maxAreaRate == null)
                    throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到最大面积的工单信息".L10nFormat(productionNote.No,
                        productNoteVolume.VolumeNo));
                var workOrderId = maxAreaRate.WorkOrderId;
                var workOrder = RepositoryFactory.GetById<WorkOrder>(workOrderId);
                if (workOrder == null) throw new ValidationException("没有找到Id:[{0}]的的工单".L10nFormat(workOrderId));
                var item = RepositoryFactory.GetById<Item>(workOrder.ProductId);
                if (item == null) throw new ValidationException("没有找到Id:[{0}]的的物料".L10nFormat(workOrder.ProductId));

                eventMessage.ProductId = workOrder.ProductId;
                eventMessage.SilkName = workOrder.SilkName;
                eventMessage.InspectionType = InspectionType.ProductionPatrolInspAppliType; //产前巡检
                eventMessage.SpecModel = item.SpecificationModel;
                eventMessage.ProductModel = item.ProductType;

                eventMessage.ProductionNoteId = productionNote.Id;
                eventMessage.ProductionVolumeId = productNoteVolume.ProductionVolumeId.Value;
                
                //报工班次
                eventMessage.Shift = adhesiveReportSeq.WorkShift;
                eventMessage.ReportVolumeNo = adhesiveReportSeq.ReportVolumeNo;
                eventMessage.Model = productNoteVolume.LawnModel;
                eventMessage.LineId = adhesiveReportSeq.MachineId;
                eventMessage.VolumeLongStd = label?.VolumeLong;
                //所有条形码，加逗号
                eventMessage.LabelNo = string.Join(",", itemLabelList.Select(p => p.Label));
                // Volume length and parent label come from the first label in the list; for a
                // pre-cut call that is the single label passed in. A blank parent label is
                // refused.
                eventMessage.ParentLabel = label?.ParentLabel;
                eventMessage.TuftingMachine = adhesiveReportSeq.TuftingMachine?.Name;
                eventMessage.InspType = GluePatrolInspType.PDA;
                eventMessage.LoadItemTime = nowTime;
                eventMessage.GrassVolumeType = (int)productNoteVolume.GrassVolumeType;

                if (string.IsNullOrEmpty(eventMessage.ParentLabel))
                    throw new ValidationException("存在[主标签]为空的[物料标签]".L10N());

                // The notice's machine must belong to a workshop. The work group falls back to 0
                // when the sequence has none.
                if (!productionNote.Machine.WorkShopId.HasValue) throw new ValidationException("当前生产资源[{0}]没有关联车间。".L10nFormat(productionNote.Machine.Name));
                eventMessage.WorkShopId = productionNote.Machine.WorkShopId.Value;
                eventMessage.WorkGroupId = adhesiveReportSeq.WorkGroupId??0;
                AppRuntime.Service.Resolve<IGluePatrolInsp>().GenerateGluePatrolInsp(eventMessage);
            }
        }

        /// <summary>
        /// 获取加捻工单号
        /// </summary>
        [ApiService("获取加捻工单号")]
        [return: ApiReturn("获取加捻工单号")]
        public virtual string GetSchedulingFromItemLabel(string label)
        {
            // Returns the twisting order number linked to a label's work order. The first
            // scheduling of that work order supplies TwistingNo, and the twisting scheduling with
            // that No gives OrderNo. An unknown label, a missing scheduling, an empty TwistingNo
            // or no twisting match each return an empty string.
            var query = Query<ItemLabel>();
            query.Where(p => p.Label == label);
            var itemLabel = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (itemLabel == null)
            {
                return "";
            }

            var workOrderId = itemLabel.WorkOrderId;
            var schedulingQuery = Query<SchedulingBase>();
            if (itemLabel.WorkOrderId != null)
            {
                schedulingQuery.Where(p => p.WorkOrderId == workOrderId);
            }

            var sbase = schedulingQuery
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (sbase == null) return "";
            // Tufting schedulings of the same contract and the twisting scheduling are fetched in
            // one query, and the twisting match is picked from that list.
            var relatedSchedulings = Query<SchedulingBase>()
                .Where(p => (p.Process == SchedulingProcess.Tufting && p.ContractNo == sbase.ContractNo) ||
                            (p.Process == SchedulingProcess.Twisting && p.No == sbase.TwistingNo)).ToList();
            var res = relatedSchedulings.FirstOrDefault(p => p.ContractNo == sbase.ContractNo && p.ContractLineNo == sbase.ContractLineNo);
            var result = "";
            if (sbase.TwistingNo.IsNotEmpty())
            {
                var twisting = relatedSchedulings.FirstOrDefault(p => p.No == sbase.TwistingNo);
                if (twisting != null)
                {
                    result = twisting.OrderNo;
                }
            }

            return result;
        }

        /// <summary>
        /// 通过物料标签上料J20生成原料信息数据
        /// </summary>
        /// <param name="labelNo"></param>
        /// <param name="workOrderNo"></param>
        public virtual void CollectMaterialComparisonReport(string labelNo, string workOrderNo)
        {
            // Feeds a label into this work order's silk link whose notice runs on machine "J20",
            // as a ProdNoteType 1 scan with no current machine. Without such a link the call is
            // refused.
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.WorkOrder.No == workOrderNo &&
                                                                    p.ProductionNote.Machine.Code == "J20")
                .FirstOrDefault();
            if (silkWOProdNote != null)
            {
                CollectionProdNoteLabelNew(labelNo, silkWOProdNote.Id, 1,0);
            }
            else
            {
                throw new ValidationException("找不到对应加捻J20生产通知单".L10N());
            }
        }
    }
}
