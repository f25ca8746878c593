/*
 * Handles pallet (LPN) tallying for ASN receipts. CheckIfAfterCollect decides whether the selected
 * detail lines are still before collection or already past it. In the first case,
 * DiskSubmmitBeforeCollect only writes pile details from the scanned labels. In the second,
 * DiskSubmmitAfterCollect runs CheckSns and CheckAsnDtl, updates details and disks, disables the
 * label SNs, saves the ASN and posts one inventory move per label, each built by DiskTallyTran.
 * CreateSameTask, CreateAgvInstruct and CreateGroudingTask build follow-up tasks and AGV
 * instructions for a tallied LPN.
 */
namespace CYVIVO.WMS.Receipt.Interfaces {
	using Domain;
	using Inventory;
	using Common;
	using CYVIVO.Inventory.Onhands;
	using ManagedProperty;
	using Packages;
	using Packages.Boxs;
	using Resources.Employees;
	using CYVIVO.Common;
	using CYVIVO.Core.Common;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;
	using CYVIVO.Inventory.Commom;
	using CYVIVO.Inventory.Piles;
	using CYVIVO.Inventory.Task;
	using CYVIVO.Inventory.TransactionProcessing;
	using CYVIVO.Inventory.Transactions;
	using CYVIVO.Threading;
	using CYVIVO.Warehouses.Stations;
	using CYVIVO.WCS.Commom.Datas;
	using CYVIVO.WMS.Common;
	using CYVIVO.WMS.Inspections;
	using CYVIVO.WMS.Labels;
	using CYVIVO.WMS.Receipt;
	using CYVIVO.WMS.Shipment;
	using System;
	using System.Collections.Generic;
	using CYVIVO.WMS.Interfaces;
	using CYVIVO.Warehouses;
	using System.Collections;
	using System.Data;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.CompilerServices;
    using EventMessages;
    using System.Resources;
    using CYVIVO.MES.TaskManagement;
    using MES.TaskManagement;
    using Rbac;
    using ShipPlan;
    using CYVIVO.CSM;

    public partial class ReceiptController : DomainController {
        /// <summary>
        /// Throws if any detail carries a real LPN, that is, anything other than "*" or empty.
        /// Returns false when every detail is in ToBeCollect, Audit, PartCollect or Grounding.
        /// Otherwise the details must pass the post-collect checks, and the method returns true.
        /// Example: Audit plus Collect is not all in the first set, and the Audit line then fails
        /// the state check below.
        /// </summary>
        private bool CheckIfAfterCollect(List<double> asnDtlIds) {
            var asnDteails = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIds);
            if (asnDteails.Any(f => f.Lpn != "*" && f.Lpn.IsNotEmpty())) {
                throw new ValidationException("不符合码盘理货的条件[不符合明细LPN是空或*]".L10N());
            }
            if (!asnDteails.All(f=>(f.AsnState == AsnState.ToBeCollect 
                || f.AsnState == AsnState.Audit 
                || f.AsnState == AsnState.PartCollect
                || f.AsnState == AsnState.Grounding))) {
                if (asnDteails.Any(f => f.QuaInspectionState == QuaInspectionState.PartQuaInspection)) {
                    throw new ValidationException("不符合码盘理货的条件[不符合质检状态不是部分质检]".L10N());
                }
                // Any line that is not Collect, Inspection, QuaInspection or PartGrounding rejects
                // the whole batch.
                if (asnDteails.Any(f => f.AsnState != AsnState.Collect && f.AsnState != AsnState.Inspection
                    && f.AsnState != AsnState.QuaInspection && !(f.AsnState == AsnState.PartGrounding))) {
                    throw new ValidationException("不符合码盘理货的条件[不符合状态是已收货、已报检、已质检、部分上架之一]".L10N());
                }
                if (asnDteails.Any(f=>f.QuaInspectionProcess == ProcessMode.Sorting)) {
					throw new ValidationException("不符合码盘理货的条件[不符合质检处理不能是挑选]".L10N());
				}
                var disks = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDtlIds, null);
				// An empty disk list passes; the check fails only when disks exist and none of
				// them uses the "*" LPN.
				if (disks.Count > 0 && disks.All(f => f.Lpn != "*")) {
					throw new ValidationException("不符合码盘理货的条件[不符合没有码盘或有*号码盘]".L10N());
				}
                return true;
            }
            return false;
        }

        /// <summary>
        /// The label and lot lookups run even when pile is null, but nothing is saved in that case.
        /// </summary>
        private void DiskSubmmitBeforeCollect(DiskSubmmitBase submmitData, Pile pile) {
			var sns = submmitData.ScanSns.Select(f => f.ScanSn).ToList();
			var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(sns);
			var lotCodeList = labels.Select(f => f.Lot).ToList();
			var lots = AppRuntime.Service.Resolve<LotController>().GetLots(lotCodeList);
			if (pile != null) {
                EntityList<PileDetail> pileDetails = new EntityList<PileDetail>();
                labels.ForEach(p => {
					// Each label becomes one Qualified pile detail; LotId stays null when no lot
					// matches the label's lot code, and a null ItemId throws.
					var pileDetail = new PileDetail {
						ItemId = p.ItemId.Value,
						ItemExtProp = p.ItemExtProp,
						ItemExtPropName = p.ItemExtPropName,
						ItemState = ItemState.Qualified,
						LotId = lots.FirstOrDefault(f => f.Code == p.Lot)?.Id,
						PileId = pile.Id,
						Qty = p.Qty,
						Sn = p.No,
						WarehouseId = submmitData.WarehouseId
					};
					pileDetails.Add(pileDetail);
				});
                RepositoryFactory.Save(pileDetails);
			}
		}

        /// <summary>
        /// lowLabels must be non-empty, because First() throws otherwise; each label's SourceId is
        /// read as an ASN detail id.
        /// </summary>
        private void DiskSubmmitAfterCollect(DiskSubmmitBase submmitData, List<LabelBaseDataExt> lowLabels, List<string> sns, 
            List<DiskAsnDetailData> rst) {
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(submmitData.AsnNo, null);
            if (asn == null) throw new ValidationException("ASN不存在".L10N());
            var la = lowLabels.First();
            if (lowLabels.Any(p => p.AsnNo != submmitData.AsnNo)) {
                throw new ValidationException("最下级条码ASN单号不唯一".L10N());
			}
			var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(sns);
			CheckSns(labelSns, lowLabels, la.AsnNo, submmitData.WarehouseId);
			// Only the ASN details referenced by the labels take part; the checks below run before
			// any entity is changed.
			var asnDtlIds = lowLabels.Select(f => f.SourceId.Value).Distinct().ToList();
            var asnDtls = asn.AsnDetailList.Where(f => asnDtlIds.Contains(f.Id)).AsEntityList();
            AfterCollectCheckAsnDtl(asnDtls, false);
            CheckAsnDtl(asnDtls);
            var disks = asn.AsnDiskList.Where(f => f.Lpn == submmitData.Lpn).ToList();
			// With the default-to-MES flag, qualified details handled by Reception are switched to
			// MES before transactions are built.
			asnDtls.ForEach(p => {
                if (submmitData.AsnCollectDefaultToMes && p.InspectionResult == InspectionResult.Qualified && p.QuaInspectionProcess == ProcessMode.Reception) p.QuaInspectionProcess = ProcessMode.MES;
			});
			var collectDatas = new List<InvCollectData>();
            var stocks = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtls.Select(f => f.ItemId).ToList());
			var asnSns = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asn.Id);
            var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(asnDtls.Select(f => f.Lot).ToList());
            var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagements(OperationType.Tally, asn.WarehouseId, (x) => {
					x.Where(y => y.BillId == asn.Id && new[] { TaskState.Unallocated, TaskState.Cancel, TaskState.Complete }.Contains(y.State)
						&& y.OrderType == asn.OrderType).Exists<TaskOperator>((y, z) => z.Where(a => a.TaskManagementId == y.Id && a.EmployeeId == submmitData.EmployeeId));
				}, null, true);
			asnDtls.ForEach(p => {
				// The stock increment is the detail's full ActualQty only when the detail is
				// already in a post-collect state, otherwise 0.
				var quaStockQty = new[] { AsnState.Collect, AsnState.Inspection, AsnState.QuaInspection, AsnState.PartGrounding }.Contains(p.AsnState) ? p.ActualQty : 0;
				p.UpdateAsnDiskNoDTO(rst);
                if (p.AsnState == AsnState.Collect)
                {
                    p.CollectDate = DateTime.Now;
                }
                // Together with the next line, this leaves QuaInspectionClose when the lot code is
                // non-empty after NoneCodeToEmpty, and QualityCheck otherwise, because NoPlan is
                // mapped to QualityCheck.
                var quaInspectionState = p.Lot.NoneCodeToEmpty().IsNotEmpty() ? QuaInspectionState.QuaInspectionClose : QuaInspectionState.NoPlan;

                p.QuaInspectionState = !new[] { QuaInspectionState.QuaInspectionClose, QuaInspectionState.PartQuaInspectionClose }.Contains(quaInspectionState) ? QuaInspectionState.QualityCheck : quaInspectionState;
				foreach (var label in lowLabels) {
					// Only labels whose SourceId is this detail are processed in this pass.
					var asnDtl = asnDtls.FirstOrDefault(f => f.Id == label.SourceId. Value && f.Id == p.Id);
					if (asnDtl == null) continue;
					var collectQty = (decimal)label.Qty;
					var containerChildTotalQty = lowLabels.Sum(f => f.Qty);

					// One disk per LPN: the first matching label creates it with its own Qty as
					// ReceiveQty, and the list is refreshed so that later labels reuse that disk.
					var disk = disks.FirstOrDefault(f => f.Lpn == submmitData.Lpn);
					if (disk == null) {
						disk = new AsnDisk {
							Lpn = submmitData.Lpn,
							ReceiveQty = label.Qty,
						};
						asn.AsnDiskList.Add(disk);
						if (submmitData.AsnCollectDefaultToMes && disk.ReceiveTime == null) disk.ReceiveTime = DateTime.Now;
						disks = asn.AsnDiskList.Where(f => f.Lpn == submmitData.Lpn).ToList();
					}
					disk.AsnCollectDefaultToMes = submmitData.AsnCollectDefaultToMes;
					disk.OperatorNo = submmitData.OperatorNo;
					var invired = lotList.FirstOrDefault(f => f.Code == asnDtl.Lot);
					// Each label yields its own inventory move of label.Qty onto the submitted
					// LPN.
					var invCollectData = DiskTallyTran(asn, asnDtl, submmitData.Lpn, collectQty, invired);
					AsnService.GetPtwByAsn(asn, asnDtl, invCollectData.stockTrans);
					var lot = invCollectData.lot;
					// A lot created in this pass is cached so that later labels with the same code
					// reuse it instead of creating another.
					if (lot != null && lot.IsNewEntity()) lotList.Add(lot);
					// Obsolete ASNs and checking-and-booking lines or transactions skip the
					// inspection tagging.
					if (!asn.IsObsolete && asnDtl.QuaInspectionProcess != ProcessMode.CheckingAndBooking && invCollectData.baseTransactionData.TransactionType != TransactionType.CW_CheckingAndBooking) AppRuntime.Service.Resolve<AsnService>().InvTagToInspection(invCollectData.stockTrans.Qty, asnDtl);
					collectDatas.Add(invCollectData);
					var destItemStocks = stocks.Where(f => f.ItemId == asnDtl.ItemId).ToList();
					// The stock increment is applied once per matched label. Example: a Collect
					// detail with ActualQty 10 and two labels adds 20 to each stock row of that
					// item.
					destItemStocks.ForEach(f => { f.OpenBalanceQty += quaStockQty; f.BalanceQty += quaStockQty; });
					// Only the first scanned SN is matched against the ASN SN records.
					var asnSn = asnSns.FirstOrDefault(f => f.ItemCode == asnDtl.Item.Code && f.SN == sns[0]);
					if (asnSn != null) { asnSn.Lpn = invCollectData.stockTrans.ToLpn; }
				}
				// Order matters: SNs and the ASN are saved and the label SNs disabled before the
				// collected moves are posted in one InvTransaction call.
				p.DCCollectQty = p.ActualQty;
            });
			RepositoryFactory.Save(asnSns);
            UpdateDiskLabelSns(labelSns);
			RepositoryFactory.Save(asn);
            var invTransactionService = AppRuntime.Service.Resolve<InvTransactionController>();
			invTransactionService.InvTransaction(collectDatas);
        }

		/// <summary>
		/// Groups the SNs by LPN and sends one update per group, clearing the warehouse and setting
		/// the state to Disabled.
		/// </summary>
		private void UpdateDiskLabelSns(IList<LabelSnLocationData> labelSns) {
			var service = AppRuntime.Service.Resolve<PackingLabelSnService>();
			var pp = labelSns.GroupBy(p => p.Lpn).Select(p => new { Key = p.Key, Details = p.ToList() });
			foreach (var lpnItem in pp) {
				var ids = lpnItem.Details.Select(p => p.Id).ToList();
				service.UpdatePackingLabelSns(ids, p => {
					p.Set(x => x.WarehouseId, null); p.Set(x => x.SNState, SNState.Disabled);
				});
			}
        }

		/// <summary>
		/// All three rules throw a ValidationException on the first failure: every SN must be in
		/// this warehouse, every label must belong to asnNo, and every SN must be in WareHousing
		/// state.
		/// </summary>
		private void CheckSns(IList<LabelSnLocationData> labelSns, List<LabelBaseDataExt> lowLabels, string asnNo, double warehouseId) {
			if (labelSns.Any(f => f.WarehouseId != warehouseId)) throw new ValidationException("最下级条码所在仓库不是当前仓库".L10N());
			if (lowLabels.Any(f => f.AsnNo != asnNo)) throw new ValidationException("最下级条码的ASN单号不是{0}".L10nFormat(asnNo));
			if (labelSns.Count > 0 && labelSns.Any(p => p.SNState != SNState.WareHousing)) throw new ValidationException("最下级条码状态不是“入库”".L10N()); 
		}

        /// <summary>
        /// A missing pile is accepted; an existing one must be Idle.
        /// </summary>
        private void CheckPileData(Pile pile) {
            if (pile == null) {
                return;
            }

            if (pile.PileState != BoxState.Idle) {
                throw new ValidationException("LPN不是闲置状态".L10N());
            }
        }

        /// <summary>
        /// A disqualified detail must be handled by Reception, Claim or Return. The consistency
        /// rules that follow apply only when two or more details are mixed on one LPN, and each is
        /// compared with the first detail.
        /// </summary>
        private void CheckAsnDtl(EntityList<AsnDetail> asnDtls) {
			if (asnDtls.Any(f => f.InspectionResult == InspectionResult.Disqualification &&
                (f.QuaInspectionProcess != ProcessMode.Reception && f.QuaInspectionProcess != ProcessMode.Claim && f.QuaInspectionProcess != ProcessMode.Return))) {
				throw new ValidationException("质检不合格，处理方式需要是以下之一[特采、作废、退货]".L10N());
			}
			if (asnDtls.Count > 1) {
				var asnDtl = asnDtls.First();
				if (asnDtls.Any(f => f.ReceiveStorageLocationId != asnDtl.ReceiveStorageLocationId)) throw new ValidationException("条码对应收货明细的收货库位不一致".L10N());
				if (asnDtls.Any(f => f.QuaInspectionState != asnDtl.QuaInspectionState)) throw new ValidationException("条码对应收货明细的质检状态不一致".L10N());
				// When the first detail is qualified, the others must be qualified or handled by
				// Reception. Otherwise the first detail, if disqualified, must be Claim or Return,
				// and all details must share its process.
				if (asnDtl.InspectionResult == InspectionResult.Qualified) {
					if (asnDtls.Any(f => f.InspectionResult != InspectionResult.Qualified && f.QuaInspectionProcess != ProcessMode.Reception)) throw new ValidationException("条码对应收货明细的检验结果不一致".L10N());
				} else {
                    if (asnDtl.InspectionResult == InspectionResult.Disqualification && asnDtl.QuaInspectionProcess != ProcessMode.Claim && asnDtl.QuaInspectionProcess != ProcessMode.Return) {
						throw new ValidationException("条码对应收货明细的检验结果不合格而且不是作废或退货".L10N());
					}
                    if (asnDtls.Any(f => f.QuaInspectionProcess != asnDtl.QuaInspectionProcess)) throw new ValidationException("条码对应收货明细的质检处理不一致".L10N());
				}
			}
		}

		/// <summary>
		/// Builds a Receipt move from the "*" LPN to lpn within the detail's receive location, so
		/// only the LPN changes. Onhand state is Lock when the detail is QuaInspectionClose, and
		/// Qualified otherwise. asn.TransactionId must be set, since .Value throws on null. State
		/// validation is turned off.
		/// </summary>
		private InvCollectData DiskTallyTran(Asn asn, AsnDetail dtl, string lpn, decimal qty, Lot lot) {
			Employee employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
			var baseTransactionData = new BaseTransactionData {
				StorerCode = asn.ShipperCode,
				BillNo = asn.No,
				BillId = asn.Id,
				BillDetailNo = dtl.LineNo,
				BillDetailId = dtl.Id,
				ProjectNo = dtl.ProjectNo,
				TaskNo = dtl.TaskNo,
				EmployeeNo = employee?.Code,
				TransactionType = TransactionType.Receipt,
                OrderType = asn.OrderType,
                TransactionId = asn.TransactionId.Value,
			};
			var stockTrans = new StockTrans {
				FromLpn = "*",
				FromLocationId = dtl.ReceiveStorageLocationId,
                FromOnhandState = dtl.QuaInspectionState == QuaInspectionState.QuaInspectionClose ? OnhandState.Lock : OnhandState.Qualified,
				ToLpn = lpn,
				ToLocationId = dtl.ReceiveStorageLocationId,
                ToOnhandState = dtl.QuaInspectionState == QuaInspectionState.QuaInspectionClose ? OnhandState.Lock : OnhandState.Qualified,
				Qty = qty,
			};
			var invCollectData = new InvCollectData {
				item = dtl.Item,
				lot = lot,
				stockTrans = stockTrans,
				baseTransactionData = baseTransactionData,
				isValidateState = false,
				ItemExtProp = dtl.ItemExtProp,
				ItemExtPropName = dtl.ItemExtPropName,
				isNotCheckNone = true
			};
			return invCollectData;
		}
        /// <summary>
        /// Copies task as a new entity for a single disk: it gets the given quantity, the disk's
        /// LPN as source, target and second line number, a fresh number and id, and its own copies
        /// of the operators.
        /// </summary>
        private TaskManagement CreateSameTask(Asn asn, AsnDetail asnDetail, TaskManagement task, decimal qty, AsnDisk disk) {
            var newTask = new TaskManagement();
            newTask.Clone(task, CloneOptions.NewSingleEntity());
            newTask.Qty = qty;
            newTask.SuggestFromLpn = disk.Lpn;
            newTask.SuggestToLpn = disk.Lpn;
            newTask.TaskSourceId = disk.Id;
            newTask.SecondBillDtlNo = disk.Lpn;
            newTask.No = AppRuntime.Service.Resolve<TaskController>().GetTaskNo();
            newTask.GenerateId();
            // The id is generated first so that each copied operator can point at the new task.
            task.OperatorList.ForEach(p => {
                var entity = new TaskOperator();
                entity.Clone(p, CloneOptions.NewSingleEntity());
                entity.TaskManagementId = newTask.Id;
                newTask.OperatorList.Add(entity);
            });
            var location = AppRuntime.Service.Resolve<AsnService>().GetLocation(asn, asnDetail, disk);
            // The suggested target depends on the resolved location's type: a storage location
            // sets SuggestToLoc, while a station or station group sets SuggestToStation from the
            // Station code property.
            if (location is StorageLocation) {
                var storageLocation = location as StorageLocation;
                newTask.SuggestToLoc = storageLocation;
            } else if (location is Station) {
                newTask.SuggestToStation = location.GetProperty(Station.CodeProperty);
            } else if (location is StationGroup) {
                newTask.SuggestToStation = location.GetProperty(Station.CodeProperty);
            }
            RepositoryFactory.Save(newTask);
            return newTask;
        }

        /// <summary>
        /// The instruct type starts as PutawayAgv. For a target location, fromType 1 changes it to
        /// BufferAgv, and no instruct is created when location is null. Otherwise fromType 0
        /// changes it to ExtractAgv, and the instruct uses callAgvData.ToLoc with the warehouse id.
        /// Example: isToLoc false with fromType 2 keeps PutawayAgv.
        /// </summary>
        public virtual void CreateAgvInstruct(CallAgvData callAgvData, StorageLocation location, bool isToLoc, List<double> taskIds, int fromType = 0) {
            var instructController = AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.IInstruct>();
            callAgvData.InstructType = InstructType.PutawayAgv;
            if (isToLoc) {
                if (fromType == 1) {
                    callAgvData.InstructType = InstructType.BufferAgv;
                }
                if (location != null) {
                    instructController.CreateInstruct(callAgvData.Lpn, callAgvData.FromLoc, location, callAgvData.InstructType, taskIds, 0);
                }
            } else {
                if (fromType == 0) {
                    callAgvData.InstructType = InstructType.ExtractAgv;
				} 
				instructController.CreateInstruct(callAgvData.WarehouseId, callAgvData.Lpn, callAgvData.FromLoc, callAgvData.ToLoc, callAgvData.InstructType, taskIds, 0);
            }
        }

        /// <summary>
        /// Creates one Tally task set per disk, moving ReceiveQty (which must be set) from
        /// fromLocId on the same LPN; the target location stays 0 for the task logic to decide.
        /// </summary>
        public virtual void CreateGroudingTask(EntityList<AsnDisk> disks, string lpn, double fromLocId, string suggestToStation, List<double> taskIds) {
			var asnService = AppRuntime.Service.Resolve<AsnService>();
			var lots = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLots(disks.Select(f => f.LotCode).ToList());
			disks.ForEach(p => {
				var newStockTrans = new Dictionary<double, StockTrans>();
				var stockTransition = new StockTrans {
					FromLocationId = fromLocId,
					FromLpn = lpn,
					ToLocationId = 0d,
					ToLpn = lpn,
					Qty = p.ReceiveQty.Value,
				};
				var asnDtl = p.AsnDetail;
				// The move is keyed by disk id, so the created task can be traced back to its
				// disk.
				newStockTrans.Add(p.Id, stockTransition);
				var taskData = asnService.CreateTaskCollectData(p.Asn, asnDtl);
					// Onhand state follows the detail's inspection result and process, and lpn is
					// stored as the second line number.
					taskData.BaseTransactionData.OnhandState = asnService.GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess);
					taskData.ItemExtProp = asnDtl.ItemExtProp;
					taskData.ItemExtPropName = asnDtl.ItemExtPropName;
					taskData.operationType = OperationType.Tally;
					taskData.StockTransList = newStockTrans;
					taskData.SecondLineNo = lpn;
					taskData.ToWarehouseId = p.WarehouseId;
					taskData.Lot = lots.FirstOrDefault(f => f.Code == p.LotCode);
					taskData.SuggestToStation = suggestToStation;
					var taskManagers = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskData);
                    // The allotment rule runs through AsyncHelper.InvokeSafe after the tasks are
                    // created, and the new ids are appended to the caller's taskIds.
                    AsyncHelper.InvokeSafe(() => {
						AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(taskManagers);
                    });
					taskIds.AddRange(taskManagers.Select(a => a.Id).ToList());
					p.IsSelfBuildGroundingTask = true;
			});
            // All disks, now flagged as having a self-built grounding task, are saved together
            // after the loop.
            RepositoryFactory.Save(disks);
		}
	}
}
