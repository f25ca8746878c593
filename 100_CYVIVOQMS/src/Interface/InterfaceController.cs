/*
 * Carries quality inspection results into label and inventory records. The label updaters write an
 * inspection result, handling scheme and usage plan id onto the same barcodes in up to three label
 * tables. CreateInvFrozen groups serials by stock identity and submits a quality freeze for each
 * group whose available stock covers it. The volume-sortie queries read serial rows from an
 * inventory inspection or from stored serials and group them into sortie models; each model's Id
 * and DetailJson let GetVolumeNoSortieSns rebuild its serial list later. For onhand adjustment,
 * GetLotLpnOnhandDic must run first so that AuditOnhandAdjust can find each label's lot/LPN stock,
 * then build, save and audit one adjust bill.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.MES.ProductionVolumes;
using Newtonsoft.Json;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Common;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.QMS.QualityExceptions;

namespace CYVIVO.QMS.Interface
{
    public class InterfaceController : DomainController
    {
        /// <summary>
        /// Writes the given values onto every row whose barcode is in the list, in three tables
        /// matched on three different columns (Barcode, Label, No). InStorageBarcodeDetail gets no
        /// usage plan id. The three updates run one after another, and no transaction is opened in
        /// this method.
        /// </summary>
        public virtual void UpdateLabel(List<string> barcodeList, InspectionResult inspectionResult = InspectionResult.OK, ZENNOTIAProcessMode? processMode = CYVIVO.EventMessages.ZENNOTIAProcessMode.FPY, double? productionUsagePlanId = default(double?))
        {
            DB.Update<InStorageBarcodeDetail>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.Barcode))
                .Execute();
            DB.Update<CYVIVO.Packages.ItemLabels.ItemLabel>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.Label))
                .Execute();
            DB.Update<CYVIVO.WMS.Common.PackingLabelEx>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.No))
                .Execute();
        }

        /// <summary>
        /// Works like UpdateLabel, except that the item label table keeps its current inspection
        /// result: only its usage plan id and handling scheme change. The other two tables still
        /// get the new result.
        /// </summary>
        public virtual void UpdateLabelWithNoResult(List<string> barcodeList, InspectionResult inspectionResult = InspectionResult.OK, ZENNOTIAProcessMode? processMode = CYVIVO.EventMessages.ZENNOTIAProcessMode.FPY, double? productionUsagePlanId = default(double?))
        {
            DB.Update<InStorageBarcodeDetail>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.Barcode))
                .Execute();
            DB.Update<CYVIVO.Packages.ItemLabels.ItemLabel>()
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.Label))
                .Execute();
            DB.Update<CYVIVO.WMS.Common.PackingLabelEx>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.No))
                .Execute();
        }

        /// <summary>
        /// Only the packing label table is touched; storage barcode and item label rows for the
        /// same barcodes keep their values.
        /// </summary>
        public virtual void UpdateLabelPackingLabelEx(List<string> barcodeList, InspectionResult inspectionResult = InspectionResult.OK, ZENNOTIAProcessMode? processMode = CYVIVO.EventMessages.ZENNOTIAProcessMode.FPY, double? productionUsagePlanId = default(double?))
        {
            DB.Update<CYVIVO.WMS.Common.PackingLabelEx>()
                .Set(p => p.InspectionResult, inspectionResult)
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => barcodeList.Contains(p.No))
                .Execute();
        }

        /// <summary>
        /// Takes a comma-separated serial list. Empty entries from doubled or trailing commas are
        /// dropped. When none of the serials exist, it returns without doing anything.
        /// </summary>
        public virtual void CreateInvFrozen(string labelNos)
        {
            var snList = labelNos.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Serials that are not found are simply absent from the result, so they add nothing to
            // any group quantity.
            var sns = Query<PackingLabelSn>().Where(p => snList.Contains(p.Sn)).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
            if (sns.Count <= 0)
                return;
            // One freeze request per stock identity: serials share a group only when warehouse,
            // location, item, lot, project, task, LPN and owner all match. For example, serials A
            // and B on the same LPN and lot form one group with quantity A.Qty + B.Qty.
            var snGroups = sns.GroupBy(g => new { g.WarehouseId, g.StorageLocationId, g.ItemId, g.Lot, g.ProjectNo, g.TaskNo, g.Lpn, g.StorerCode });
            foreach (var g in snGroups)
            {
                var optionalParam = new InvOptionalParam();
                optionalParam.Lpn = g.Key.Lpn;
                optionalParam.StorerCode = g.Key.StorerCode;
                optionalParam.ProjectNo = g.Key.ProjectNo;
                optionalParam.TaskNo = g.Key.TaskNo;
                optionalParam.ProjectNo = g.Key.ProjectNo;
                optionalParam.State = OnhandState.QualityFrozen;
                var qty = g.ToList().Sum(p => p.Qty);
                var invOnhandController = Resolve<InvOnhandController>();
                // The location and, below, the warehouse are read through .Value, so a serial with
                // a null location or warehouse throws InvalidOperationException instead of being
                // skipped.
                var lotLock = invOnhandController.GetLotLpnOnhandNotZero(g.Key.StorageLocationId.Value, g.Key.ItemId, g.Key.Lot, optionalParam);
                // A group is skipped silently when no onhand record is found or its available
                // quantity cannot cover the whole group. Example: available 5 against a group of 8
                // freezes nothing for that group, while available 8 freezes all 8.
                if (lotLock == null || (lotLock.AvailableQty <= 0 || lotLock.AvailableQty < qty))
                    continue;
                // Location code and LPN come from the found onhand record, not from the serials,
                // and the request lists every serial in the group.
                var data = new SubmitInvFrozneData();
                data.WarehouseId = g.Key.WarehouseId.Value;
                data.LotLpnOnhandId = lotLock.Id;
                data.Qty = qty;
                data.LocCode = lotLock.StorageLocationCode;
                data.Lpn = lotLock.Lpn;
                data.ReasonId = g.Key.WarehouseId.Value;
                data.OrderType = 180;
                data.Sns = g.ToList().Select(p => p.Sn).ToList();
                // Each group is submitted in its own call, and the returned number is not used
                // further.
                var no = Resolve<InvFrozenController>().SubmitFrozen(data);
            }
        }

        public virtual void CreateAndonManage()
        { }

        /// <summary>
        /// Pages production notes whose type is in the given list. A number filter on the key is
        /// added only when the key is not empty.
        /// </summary>
        public virtual EntityList<ProductionNote> GetProductionNotes(PagingInfo pagingInfo, string key, List<ProdNoteType> noteTypes)
        {
            var queryer = Query<ProductionNote>().Where(p => noteTypes.Contains(p.NoteType));
            if (key.IsNotEmpty())
                queryer.Where(p => p.No.Contains(key));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ProductionNote> GetSilkProductionNotes(PagingInfo pagingInfo, string key)
        {
            return GetProductionNotes(pagingInfo, key, new List<ProdNoteType>() { ProdNoteType.SUN });
        }

        public virtual EntityList<ProductionNote> GetLawnProductionNotes(PagingInfo pagingInfo, string key)
        {
            // The lawn list covers both LUW and LUW_BACK_GLUE, so back-glue notes appear alongside
            // plain ones.
            return GetProductionNotes(pagingInfo, key, new List<ProdNoteType>() { ProdNoteType.LUW, ProdNoteType.LUW_BACK_GLUE });
        }

        /// <summary>
        /// Reads the serials of one inventory inspection by its number. The item comes through the
        /// detail, and the warehouse through a left join, so an inspection without a warehouse
        /// still returns its serials. The projection fills no contract number; GetSns sets it from
        /// the criteria afterwards.
        /// </summary>
        private EntityList<InStorageSnModel> GetInvInspSns(VolumeNoSortieModelCriteria criteria)
        {
            var queryer = Query<InventoryInspectionSn>().Join<InventoryInspectionDetail>((p, d) => p.InventoryInspectionDetailId == d.Id).
                Join<InventoryInspectionDetail, CYVIVO.Items.Item>((d, i) => d.ItemId == i.Id).
                Join<InventoryInspection>((p, insp) => p.InventoryInspectionId == insp.Id).
                LeftJoin<InventoryInspection, CYVIVO.Warehouses.Warehouse>((insp, w) => insp.WarehouseId == w.Id).
                Where<InventoryInspection>((p, insp) => insp.No == criteria.InventoryInspNo);
            return queryer.Select<InventoryInspection, InventoryInspectionDetail, CYVIVO.Items.Item, CYVIVO.Warehouses.Warehouse>((p, insp, d, i, w) => new { Sn = p.SN, ProductionNoteNo = p.TaskNo, VolumeNo = p.VolumeNo, VolumeNoSortie = p.VolumeNoSortie, SpecificationModel = i.SpecificationModel, ItemCode = i.Code, Qty = p.Qty, WarehouseCode = w.Code })
                .ToList<InStorageSnModel>().AsEntityList();
        }

        /// <summary>
        /// Each filter is added only when its criterion is set, so with no criteria every stored
        /// serial row is read.
        /// </summary>
        private EntityList<InStorageSnModel> GetInStorageSns(VolumeNoSortieModelCriteria criteria)
        {
            var queryer = Query<InStorageSnModel>();
            if (criteria.ContractNo.IsNotEmpty())
                queryer.Where(p => p.ContractNo.Contains(criteria.ContractNo + "/%"));
            if (criteria.ProductionNoteNo.IsNotEmpty())
                queryer.Where(p => p.ProductionNoteNo == criteria.ProductionNoteNo);
            if (criteria.VolumeNoSortie.IsNotEmpty())
                queryer.Where(p => p.VolumeNoSortie == criteria.VolumeNoSortie);
            var sns = queryer.ToList();
            return sns;
        }

        /// <summary>
        /// The source depends on the inspection number. When one is given, only inspection serials
        /// are read, and the contract, note and sortie criteria do not filter them. When none is
        /// given, stored serials are filtered by those fields.
        /// </summary>
        public virtual EntityList<InStorageSnModel> GetSns(VolumeNoSortieModelCriteria criteria)
        {
            EntityList<InStorageSnModel> sns;

            if (criteria.InventoryInspNo.IsNullOrEmpty())
            {
                sns = GetInStorageSns(criteria);
            }
            else
            {
                sns = GetInvInspSns(criteria);
            }

            // The total count is just the list size, because neither source is paged.
            sns.SetTotalCount(sns.Count);

            sns.ForEach(p =>
            {
                // Normalizes contract numbers. An empty one takes the requested contract, and one
                // containing a slash is cut at the first slash: "C100/2" becomes "C100", while
                // "C100" stays as it is. GetVolumeNoSorties groups on this normalized value, so
                // rows that differ only after the slash merge into one group.
                if (p.ContractNo.IsNullOrEmpty())
                    p.ContractNo = criteria.ContractNo;
                else
                    if (p.ContractNo.IndexOf("/") > -1)
                    p.ContractNo = p.ContractNo.Substring(0, p.ContractNo.IndexOf("/"));

            }
            );

            return sns;
        }

        /// <summary>
        /// Returns each distinct note, sortie and volume combination among stored serials once,
        /// however many serials share it, for use as a selection list.
        /// </summary>
        public virtual EntityList<VolumeNoSortiesSelectModel> GetVolumeNoSortieSelect(string contractNo,string productionNoteNo)
        {
            var criteria = new VolumeNoSortieModelCriteria();
            criteria.ContractNo = contractNo;
            criteria.ProductionNoteNo = productionNoteNo;

            var sns = GetInStorageSns(criteria);
            var selectModels = new EntityList<VolumeNoSortiesSelectModel>();
            var sysGroup = sns.GroupBy(p => new {p.ProductionNoteNo, p.VolumeNoSortie,p.VolumeNo });
            foreach (var gSn in sysGroup)
            {
                var selectModel = new VolumeNoSortiesSelectModel();
                selectModel.ProductionNoteNo = gSn.Key.ProductionNoteNo;
                selectModel.VolumeNoSortie = gSn.Key.VolumeNoSortie;
                selectModel.VolumeNo = gSn.Key.VolumeNo;
                selectModels.Add(selectModel);
            }
            selectModels.SetTotalCount(selectModels.Count());
            return selectModels;
        }

        /// <summary>
        /// Builds one row per distinct combination of normalized contract, note, sortie, volume,
        /// machine, tufting machine and warehouse. Rows are numbered from 1 in grouping order.
        /// </summary>
        public virtual EntityList<VolumeNoSortieModel> GetVolumeNoSorties(VolumeNoSortieModelCriteria criteria)
        {
            var sns = GetSns(criteria);

            var sortieModels = new EntityList<VolumeNoSortieModel>();
            var sysGroup = sns.GroupBy(p => new {ContactNo = p.ContractNo, p.ProductionNoteNo, p.VolumeNoSortie, p.VolumeNo, p.MachineNo, p.TuftingMachine,p.WarehouseCode });
            int lineNo = 1;
            foreach (var gSn in sysGroup)
            {
                // Runs one query per group. The machine columns shown come from these sortie
                // records, not from the serial fields used in the group key.
                var noteSorties = Query<VolumeNoSortie>().Where(p => p.ProductionNote.No == gSn.Key.ProductionNoteNo && p.No == gSn.Key.VolumeNoSortie).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
                // Distinct keeps each machine once in the joined text. string.Join turns a null
                // entry into an empty item between commas.
                var tftMachines = noteSorties.Select(p => p.TuftingMachineView).Distinct().ToList();
                var backMachine = noteSorties.Select(p => p.BackGlueMachineView).Distinct().ToList();

                var sortieModel = new VolumeNoSortieModel();
                // The id packs the batch, contract and note into one key. GetVolumeNoSortieSns
                // reads that key back with GetCriteria, so the two must stay in step.
                sortieModel.Id = VolumeNoSortieExtension.CreateKey(gSn.Key.VolumeNoSortie, gSn.Key.ContactNo, gSn.Key.ProductionNoteNo);
                sortieModel.ContractNo = gSn.Key.ContactNo;
                sortieModel.ProductionNoteNo = gSn.Key.ProductionNoteNo;
                sortieModel.VolumeNoSortie = gSn.Key.VolumeNoSortie;
                sortieModel.MachineNo = string.Join(",", backMachine);
                sortieModel.TuftingMachine = string.Join(",", tftMachines);
                sortieModel.WhCode = gSn.Key.WarehouseCode;
                // Storage locations are de-duplicated. Serials, item codes and parent labels keep
                // repeats and group order, so the i-th entries of those three lists belong to the
                // same serial.
                sortieModel.StorageLocationCode = string.Join(",", gSn.ToList().Select(p => p.StorageLocationCode).Distinct());
                sortieModel.LineNo = lineNo++;
                sortieModel.Sns = string.Join(",", gSn.ToList().Select(p => p.Sn));
                sortieModel.ItemCodes = string.Join(",", gSn.ToList().Select(p => p.ItemCode));
                sortieModel.ParentSns = string.Join(",", gSn.ToList().Select(p => p.ParentLabel));
                // Qty is the sum over the group's serials, e.g. 12.5 + 7.5 gives 20.
                sortieModel.Qty = gSn.ToList().Select(p => p.Qty).Sum();
                // The per-serial detail is kept as JSON text on the model and carries the group's
                // line number. GetVolumeNoSortieSns deserializes this text back into rows.
                var detailSns = new EntityList<VolumeNoSortieSnModel>();                
                foreach(var g in gSn.ToList())
                {
                    var sn = new VolumeNoSortieSnModel();
                    sn.Sn = g.Sn;
                    sn.ItemCode = g.ItemCode;
                    sn.LineNo = sortieModel.LineNo;
                    sn.ItemSpecificationModel = g.SpecificationModel;
                    detailSns.Add(sn);
                }
                sortieModel.DetailJson= JsonConvert.SerializeObject(detailSns);

                sortieModels.Add(sortieModel);
            }
            sortieModels.SetTotalCount(sortieModels.Count());
            return sortieModels;
        }

        /// <summary>
        /// Returns null when nothing matches. When several groups match, for example different
        /// volumes or warehouses within one sortie, it returns the first.
        /// </summary>
        public virtual VolumeNoSortieModel GetVolumeNoSortie(string contractNo, string productionNoteNo, string volumeNoSortie)
        {
            var criteria = new VolumeNoSortieModelCriteria();
            criteria.ContractNo = contractNo;
            criteria.ProductionNoteNo = productionNoteNo;
            criteria.VolumeNoSortie = volumeNoSortie;
            var sortieModel = GetVolumeNoSorties(criteria).FirstOrDefault();
            return sortieModel;
        }

        /// <summary>
        /// Rebuilds the criteria from the key made in GetVolumeNoSorties, reruns the whole grouping
        /// and takes the first row's detail JSON. With no match it returns an empty list, not null.
        /// </summary>
        public virtual EntityList<VolumeNoSortieSnModel> GetVolumeNoSortieSns(string parentId)
        {
            var criteria = VolumeNoSortieExtension.GetCriteria(parentId);
            var json = GetVolumeNoSorties(criteria).FirstOrDefault()?.DetailJson;
            var sns = new EntityList<VolumeNoSortieSnModel>();
            if (json != null)
                sns.AddRange(JsonConvert.DeserializeObject<List<VolumeNoSortieSnModel>>(json));
            return sns;
        }

        /// <summary>
        /// Maps an item label and the chosen defects into a silk quality exception record. A label
        /// without an inspection result is rejected before mapping, because the result is cast to
        /// int. The inspector is the current identity, the date is the local clock, and the
        /// quantity is the label's net weight.
        /// </summary>
        public virtual QualityExceptionSilkInfo ToSilkExceptionInfo(CYVIVO.Packages.ItemLabels.ItemLabel p, ExceptionSelectModel selectException)
        {
            if (p.InspectionResult == null)
                throw new ValidationException(
                    "物料标签:[{0}]没有【质检结果】".L10nFormat(p.Label));
            var info =new QualityExceptionSilkInfo()
            {
                ProcessId = p.ProcessId,
                ProductionNoteNo = p.ProductionNoteNo,
                MachineName = p.Machine.Name,
                ResourceId = p.MachineId,
                BatchNo = p.ProductBatch,
                ColorMasterNo = p.ColorMasterBatch,
                Model = p.Specification,
                InspectionResult = (int)p.InspectionResult,
                InspectionId = AppRuntime.IdentityId,
                InspectionDate = DateTime.Now,
                DefectDescription = selectException.DefectDescription,
                DefectIds = selectException.DefectIds,
                DefectCodes = selectException.DefectCodes,
                JoinDefectCodeDescriptions = selectException.DefectDescription,
                SourceType = (int)SourceType.PackingLabel,
                SourceNo = p.Label,
                LabelNo = p.Label,
                Qty = p.NetWeight
            };
            return info;
        }

        /// <summary>
        /// Each entry may hold several comma-separated numbers. Blanks are dropped and duplicates
        /// removed before the query, so ["A,B", "B", ""] queries A and B.
        /// </summary>
        public virtual EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> GetItemLabels(List<string> labelNos)
        {
            var labelNoList = labelNos.Where(p=>p.IsNotEmpty()).SelectMany(p=>p.Split(',')).Where(p=>p.IsNotEmpty()).Distinct().ToList();
            var labelList = Query<CYVIVO.Packages.ItemLabels.ItemLabel>().Where(p => labelNoList.Contains(p.Label)).ToList();
            return labelList;
        }

        /// <summary>
        /// Passes the list straight to PackingLabelExController; unlike GetItemLabels, no splitting
        /// or de-duplication is done here.
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelExs(List<string> labelNos)
        {
            var labelList = Resolve<PackingLabelExController>().GetPackingLabelsNoView(labelNos);
            return labelList;
        }

        /// <summary>
        /// Maps each item label id to the lot/LPN onhand record that holds it. Candidates share the
        /// label's lot and item and have positive quantity; the first whose packing-label serials
        /// include the label number wins. Unmatched labels are left out, which AuditOnhandAdjust
        /// reports as missing stock. A label id listed twice makes Dictionary.Add throw. Each
        /// candidate costs one serial lookup.
        /// </summary>
        public virtual Dictionary<double, LotLpnOnhand> GetLotLpnOnhandDic(List<CYVIVO.Packages.ItemLabels.ItemLabel> labelList)
        {
           
            var dic = new Dictionary<double, LotLpnOnhand>();
            foreach (var label in labelList)
            {
                LotLpnOnhand lotLpnOnhand = null;
                var lpnOnhands = Query<LotLpnOnhand>().Where(p => p.LotCode == label.Lot &&
                                                                  p.ItemId == label.ItemId &&
                                                                  p.Qty > 0).ToList();
                foreach (var lpnOnhand in lpnOnhands)
                {
                    var sns = Resolve<PackingLabelExController>().GetLpnPackingLabelSns(lpnOnhand.Id);
                    if (sns.Count <= 0)
                        continue;
                    var isCurLabelOfOnhand = sns.Select(p => p.PackingLabelNo).Distinct().ToList().Contains(label.Label);
                    if (!isCurLabelOfOnhand)
                        continue;
                    lotLpnOnhand = lpnOnhand;
                    break;
                }
                if (lotLpnOnhand != null)
                {
                    dic.Add(label.Id, lotLpnOnhand);
                }
            }
            return dic;
        }

        /// <summary>
        /// Uses the same matching for packing labels, compared on No. There is no positive-quantity
        /// filter here, so a zero-quantity onhand can be chosen if it lists the label.
        /// </summary>
        public virtual Dictionary<double, LotLpnOnhand> GetLotLpnOnhandDic(List<PackingLabelEx> labelList)
        {
            var dic = new Dictionary<double, LotLpnOnhand>();
            foreach (var label in labelList)
            {
                LotLpnOnhand lotLpnOnhand = null;
                var lpnOnhands = Query<LotLpnOnhand>().Where(p => p.LotCode == label.Lot && p.ItemId == label.ItemId).ToList();
                foreach (var lpnOnhand in lpnOnhands)
                {
                    var sns = Resolve<PackingLabelExController>().GetLpnPackingLabelSns(lpnOnhand.Id);
                    if (sns.Count <= 0)
                        continue;
                    var isCurLabelOfOnhand = sns.Select(p => p.PackingLabelNo).Distinct().ToList().Contains(label.No);
                    if (!isCurLabelOfOnhand)
                        continue;
                    lotLpnOnhand = lpnOnhand;
                    break;
                }
                if (lotLpnOnhand != null)
                {
                    dic.Add(label.Id, lotLpnOnhand);
                }
            }
            return dic;
        }

        /// <summary>
        /// Same as the item label version, but the SQL-based lookup returns label numbers directly,
        /// so they are compared without projecting PackingLabelNo.
        /// </summary>
        public virtual Dictionary<double, LotLpnOnhand> GetLotLpnOnhandDicBySql(List<CYVIVO.Packages.ItemLabels.ItemLabel> labelList)
        {
            var dic = new Dictionary<double, LotLpnOnhand>();
            foreach (var label in labelList)
            {
                LotLpnOnhand lotLpnOnhand = null;
                var lpnOnhands = Query<LotLpnOnhand>().Where(p => p.LotCode == label.Lot &&
                                                                  p.ItemId == label.ItemId &&
                                                                  p.Qty > 0).ToList();
                foreach (var lpnOnhand in lpnOnhands)
                {
                    var sns = Resolve<PackingLabelExController>().GetLpnPackingLabelSnsBySql(lpnOnhand.Id);
                    if (sns.Count <= 0)
                        continue;
                    var isCurLabelOfOnhand = sns.Distinct().ToList().Contains(label.Label);
                    if (!isCurLabelOfOnhand)
                        continue;
                    lotLpnOnhand = lpnOnhand;
                    break;
                }
                if (lotLpnOnhand != null)
                {
                    dic.Add(label.Id, lotLpnOnhand);
                }
            }
            return dic;
        }

        /// <summary>
        /// Builds one adjust bill that moves each label's onhand line to the quality-frozen state,
        /// then saves and audits it. The bill's warehouse is taken from the first label's onhand.
        /// labelNo appears only in the first error message. An empty label list throws from
        /// First().
        /// </summary>
        public virtual void AuditOnhandAdjust(string labelNo, List<CYVIVO.Packages.ItemLabels.ItemLabel> labelList, Dictionary<double, LotLpnOnhand> lotLpnOnhandDic,SourceType sourceType)
        {
            // The reason is found by its fixed name. If it is absent, the bill gets a null reason
            // id but keeps the same description text.
            var reason = Query<Reason>().Where(p => p.Name == "修正错误").FirstOrDefault();
            LotLpnOnhand lotLpnOnhand;
            if (!lotLpnOnhandDic.TryGetValue(labelList.First().Id, out lotLpnOnhand) || lotLpnOnhand == null)
                throw new ValidationException(
                                    "标签号:[{0}]没有找到[批次和标签库存]".L10nFormat(labelNo));
            // The bill header is built before the transaction scope opens; only saving and
            // auditing run inside it.
            var bill = CreateBill(lotLpnOnhand.WarehouseId, OrderType.QCCFUN, reason?.Id, "修正错误",sourceType);
            // Complete is reached only after the save and the audit both succeed. An exception
            // before that point leaves the scope uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                int lineNo = 1;
                foreach (var label in labelList)
                {
                    LotLpnOnhand labelOnhand;
                    if (!lotLpnOnhandDic.TryGetValue(label.Id, out labelOnhand))
                        throw new ValidationException(
                                            "标签号:[{0}]没有找到[批次和标签库存]".L10nFormat(label.Label));
                    // Each line records the onhand's current quantities and state and adjusts by
                    // the label's quantity into QualityFrozen. Lines are numbered 1, 2, 3 in label
                    // order.
                    var dtl = CreateBillDtl(labelOnhand, lineNo.ToString(), label.Qty, OnhandState.QualityFrozen);
                    bill.Detail.Add(dtl);
                    var itemStockData = Resolve<ItemExtController>().GetItemStockData(dtl.ItemId);
                    // Only serial-tracked items get serial rows, built from this label's own
                    // barcode and linked to this line.
                    if (itemStockData.IsSerialNumber == true)
                    {
                        CreateSn(new List<string>() { label.Label }, bill, dtl);
                    }
                    lineNo++;
                }
                RepositoryFactory.Save(bill);
                Resolve<OnhandAdjustController>().AuditOnhandAdjust(new List<double>() { bill.Id },"");
                scope.Complete();
            }
        }

        /// <summary>
        /// Packing label version of the same flow. It uses label No in error messages and when
        /// creating serials.
        /// </summary>
        public virtual void AuditOnhandAdjust(string labelNo, List<PackingLabelEx> labelList, Dictionary<double, LotLpnOnhand> lotLpnOnhandDic, SourceType sourceType)
        {
            var reason = Query<Reason>().Where(p => p.Name == "修正错误").FirstOrDefault();
            LotLpnOnhand lotLpnOnhand;
            if (!lotLpnOnhandDic.TryGetValue(labelList.First().Id, out lotLpnOnhand) || lotLpnOnhand == null)
                throw new ValidationException(
                                    "标签号:[{0}]没有找到[批次和标签库存]".L10nFormat(labelNo));
            var bill = CreateBill(lotLpnOnhand.WarehouseId, OrderType.QCCFUN, reason?.Id, "修正错误", sourceType);
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                int lineNo = 1;
                foreach (var label in labelList)
                {
                    LotLpnOnhand labelOnhand;
                    if (!lotLpnOnhandDic.TryGetValue(label.Id, out labelOnhand))
                        throw new ValidationException(
                                            "标签号:[{0}]没有找到[批次和标签库存]".L10nFormat(label.No));
                    var dtl = CreateBillDtl(labelOnhand, lineNo.ToString(), label.Qty, OnhandState.QualityFrozen);
                    bill.Detail.Add(dtl);
                    var itemStockData = Resolve<ItemExtController>().GetItemStockData(dtl.ItemId);
                    if (itemStockData.IsSerialNumber == true)
                    {
                        CreateSn(new List<string>() { label.No }, bill, dtl);
                    }
                    lineNo++;
                }
                RepositoryFactory.Save(bill);
                Resolve<OnhandAdjustController>().AuditOnhandAdjust(new List<double>() { bill.Id }, "");
                scope.Complete();
            }
        }

        /// <summary>
        /// Builds an unsaved adjust header with a new id and number, marked as audited by the
        /// current identity at the current time. Its order type is QCCFUN, and its transaction is
        /// the first one configured for that type, or null if there is none.
        /// </summary>
        private OnhandAdjust CreateBill(double warehouseId,
            OrderType orderType,
            double? reasonId,string reasonDesc,SourceType sourceType)
        {
            var onhandAdjust = new OnhandAdjust();
            onhandAdjust.GenerateId();
            onhandAdjust.No = Resolve<OnhandAdjustController>().GetNo();
            onhandAdjust.SourceType = sourceType;
            onhandAdjust.WarehouseId = warehouseId;
            onhandAdjust.OrderType = OrderType.QCCFUN;
            onhandAdjust.TransDate = DateTime.Now;
            onhandAdjust.State = OnhandAdjustState.Created;
            onhandAdjust.Transaction = Resolve<TransactionController>().GetTransactions(onhandAdjust.OrderType).FirstOrDefault();
            onhandAdjust.AuditById = AppRuntime.IdentityId;
            onhandAdjust.AuditDate = DateTime.Now;
            onhandAdjust.ReasonId = reasonId;
            onhandAdjust.ReasonDesc = reasonDesc;
            return onhandAdjust;
        }

        /// <summary>
        /// Copies the onhand record's location, ownership and quantity columns as the line's
        /// current values; AdjustQty and NewOnhandState describe the change. The id is generated
        /// here so that CreateSn can link serials to the line before anything is saved.
        /// </summary>
        private OnhandAdjustDetail CreateBillDtl(LotLpnOnhand onhand,string lineNo,decimal qty, OnhandState newState)
        {
            var dtl = new OnhandAdjustDetail();
            dtl.GenerateId();
            dtl.LotLpnOnhandId = onhand.Id;
            dtl.LineNo = lineNo;
            dtl.StorageAreaId = onhand.StorageAreaId;
            dtl.StorageLocationId = onhand.StorageLocationId;
            dtl.ItemId = onhand.ItemId;
            dtl.Lot = onhand.Lot;
            dtl.Lpn = onhand.Lpn;
            dtl.Qty = onhand.Qty;
            dtl.AvailableQty = onhand.AvailableQty;
            dtl.AllottedQty = onhand.AllottedQty;
            dtl.FreezingQty = onhand.FreezingQty;
            dtl.StorerCode = onhand.StorerCode;
            dtl.ProjectNo = onhand.ProjectNo;
            dtl.TaskNo = onhand.TaskNo;
            dtl.OnhandState = onhand.State;
            dtl.AdjustQty = qty;
            dtl.NewOnhandState = newState;
            dtl.ItemExtProp = onhand.ItemExtProp;
            dtl.ItemExtPropName = onhand.ItemExtPropName;
            return dtl;
        }

        /// <summary>
        /// Turns each barcode's base data into an adjust serial row, copying line number, item,
        /// ownership and state fields from the detail line.
        /// </summary>
        private void CreateSn(List<string> barcodeList,
            OnhandAdjust bill, OnhandAdjustDetail dtl)
        {
            //读取的二维码
            var labelList = Resolve<PackingLabelExService>().GetLabelBaseDatas(barcodeList, false);
            var snList = labelList.Select(p=>new OnhandAdjustSn()
            {
                LineNo = dtl.LineNo,
                PackageNo = p.PackageNo,
                No = p.No,
                Qty = p.Qty,
                ItemId = dtl.ItemId,
                OnhandAdjustId = dtl.OnhandAdjustId,
                OnhandAdjustDetailId = dtl.Id,
                StorerCode = dtl.StorerCode,
                ProjectNo = dtl.ProjectNo,
                TaskNo = dtl.TaskNo,
                OnhandState = dtl.OnhandState,
                ItemExtProp = dtl.ItemExtProp,
                ItemExtPropName = dtl.ItemExtPropName,
                NewStorerCode = dtl.NewStorerCode,
                NewProjectNo = dtl.NewProjectNo,
                NewTaskNo = dtl.NewTaskNo,
                NewOnhandState = dtl.NewOnhandState,
            }).ToList();
            var snEntity = new EntityList<OnhandAdjustSn>();
            snEntity.AddRange(snList.Distinct().ToList());
            // Serials are added to the bill's own serial list, not to the detail; each row carries
            // the detail id and line number that tie it to its line.
            bill.SnList.AddRange(snEntity);
        }
    }
}
