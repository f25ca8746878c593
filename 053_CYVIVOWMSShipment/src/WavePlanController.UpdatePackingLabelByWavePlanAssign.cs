/*
 * Reverses picking for wave-plan assignments and supports the picking flow.
 * UnPickingWavePlanAssignData runs in one WMS transaction scope. It checks that each selected
 * assignment is picked, the wave is not finished or closed, and no detail has sown quantity. It
 * then clears the pick fields on each assignment and posts reversing inventory transactions. After
 * that it moves serial labels back, lowers detail picking quantities and wave state, replaces pick
 * tasks, and for sales waves reduces the sowing pool. FinishPickingTaskByWavePlanAssign and
 * CreateAndUpdateForSowPoolData cover the forward side: they finish pick tasks and add picked
 * stock to a sowing pool.
 */
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Threading;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.WMS.Shipment
{
	public partial class WavePlanController : DomainController
	{
		/// <summary>
		/// 根据波次分配明细列表修改标签明细的储位和容器
		/// </summary>
		/// <param name="assignList"></param>
		/// <param name="type">类型0目标库位和容器,1原库位容器</param>
		public virtual void UpdatePackingLabelByWavePlanAssign(List<WavePlanAssign> assignList,
			int type = 0)
		{
			// The service is resolved once. storageLocationId and lpn are shared across iterations
			// and reassigned only when type is 0 or 1.
			var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
			double? storageLocationId = null;
			string lpn = string.Empty;
			assignList.ForEach(p =>
			{
				var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(p.ItemId);
				// Only serial-numbered items with serial model Receive are touched; a null stock
				// record or any other item is skipped.
				if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value
					&& itemStockData.SerialModel == SerialModel.Receive)
				{
					// The serial numbers recorded for this wave and assignment select which
					// packing labels are updated.
					var wavePlanSnList = GetWavePlanSnByWavePlanAssignData(p.WavePlanId,p.AssignId);
					var snList = wavePlanSnList.Select(s => s.SN).ToList();

					if (type == 0)
					{
						storageLocationId = p.TargetStorageLocationId;
						lpn = p.TargetLpn;
					}
					else if (type == 1)
					{
						storageLocationId = p.SourceStorageLocationId;
						lpn = p.Lpn;
					}
					labelSnService.UpdatePackingLabelSns(snList, null, storageLocationId, lpn, true);
				}
			});
		}
		#region 完结任务 

		/// <summary>
		/// Builds one finish record per assignment, moving the picked quantity and lot from the
		/// picking location and LPN to the target. The nullable .Value reads throw if any of those
		/// fields is unset.
		/// </summary>
		public virtual void FinishPickingTaskByWavePlanAssign(EntityList<WavePlanAssign> wavePlanAssigns,List<double> empList)
		{
			var taskController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>();
			var taskFinishDataList = new List<CYVIVO.Inventory.Task.TaskFinishData>();
			wavePlanAssigns.ForEach(p =>
			{
				var stockTrans = new StockTrans
				{
					FromLocationId = p.PickingStorageLocationId.Value,
					FromLpn = p.PickingLpn,
					ToLocationId = p.TargetStorageLocationId.Value,
					ToLpn = p.TargetLpn,
					Qty = p.PickingQty.Value
				};

				taskFinishDataList.Add(new CYVIVO.Inventory.Task.TaskFinishData
				{
					OrderType = p.WavePlan.OrderType,
					EmployeeIdList = empList,
					BillDtlId = p.WavePlanDetailId,
					TaskSourceId = p.Id,
					LotId = p.PickingLotId.Value,
					StockTrans = stockTrans
				});
			});
			// An empty assignment list makes no FinishTask call.
			if(taskFinishDataList.Count> 0)
			taskController.FinishTask(taskFinishDataList);
		}
		#endregion
		#region 生成播种对列表

		/// <summary>
		/// Matches available pools on wave code, item, lot code, target location and LPN. No match
		/// creates a pool. Exactly one match takes the picked quantity; for example, Available 5,
		/// Sow 2 and picked 3 gives Available 8 and UnSow 6. Two or more matches change nothing.
		/// </summary>
		private void CreateAndUpdateForSowPoolData(WavePlan wavePlan, WavePlanAssign wavePlanAssign)
		{
			var wavePlanExtController = AppRuntime.Service.Resolve<WavePlanExtController>();
			EntityList<SowPool> sowPools =null;
			sowPools = wavePlanExtController.GetSowPools(e =>
			{
				e.Where(p => p.WavePlanCode == wavePlan.Code && p.ItemId == wavePlanAssign.ItemId
				&& p.LotCode == wavePlanAssign.PickingLot.Code
			&& p.OnhandState == OnhandState.Available && p.StorageLocationId == wavePlanAssign.TargetStorageLocationId.Value
				&& p.Lpn == wavePlanAssign.TargetLpn);
			});

			if (sowPools.Count == 0)
			{
				CreatedSowPoolData(wavePlan, wavePlanAssign);
			}
			if (sowPools.Count == 1)
			{
				sowPools.ForEach(q =>
				{
					q.AvailableSowQty += wavePlanAssign.PickingQty.Value;
					q.UnSowQty = q.AvailableSowQty - q.SowQty;
					q.WavePlanAssignId = wavePlanAssign.Id;
				});
				RepositoryFactory.Save(sowPools);
			}
		}
		/// <summary>
		/// The new line number is the highest numeric LineNo of the wave's pools plus one, so "1"
		/// and "3" give "4", and no pools give "1". int.Parse throws on a non-numeric LineNo.
		/// </summary>
		private void CreatedSowPoolData(WavePlan wavePlan, WavePlanAssign wavePlanAssign)
		{
			var wavePlanExtController = AppRuntime.Service.Resolve<WavePlanExtController>();
			var sowPoolDataList = wavePlanExtController.GetSowPoolDatas(wavePlan.Code, null);
			var data = new SowPool()
			{
				LineNo = sowPoolDataList.Count == 0 ? "1" : (sowPoolDataList.Max(c => int.Parse(c.LineNo)) + 1).ToString(),
				WavePlanCode = wavePlan.Code,
				WavePlanAssignId = wavePlanAssign.Id,
				ItemId = wavePlanAssign.ItemId,
				LotCode = wavePlanAssign.PickingLotCode,
				ItemExtProp = wavePlanAssign.LotLpnOnhandItemExtProp,
				ItemExtPropName = wavePlanAssign.ItemExtPropName,
				Lpn = wavePlanAssign.TargetLpn,
				AvailableSowQty = wavePlanAssign.PickingQty ?? 0,
				SowQty = 0,
				UnSowQty = wavePlanAssign.PickingQty ?? 0,
				IsSowing = false
			};
			// A missing target location stops the pool from being saved.
			if (!wavePlanAssign.TargetStorageLocationId.HasValue)
				throw new  Domain.Validation.ValidationException("没有目标库位".L10N());
			else
				data.StorageLocationId =wavePlanAssign.TargetStorageLocationId.Value;

			// The picking onhand record must exist, because its state, project, task and storer
			// are copied onto the pool.
			var lotLpnOnhand = RF.GetById<LotLpnOnhand>(wavePlanAssign.PickingLotLpnOnhandId);
			if (lotLpnOnhand == null) throw new  Domain.Validation.ValidationException("拣货库存不存在!".L10N());
			data.OnhandState = lotLpnOnhand.State;
			data.ProjectNo = lotLpnOnhand.ProjectNo;
			data.TaskNo = lotLpnOnhand.TaskNo;
			data.StorerCode = lotLpnOnhand.StorerCode;
			RepositoryFactory.Save(data);
		}
		#endregion

		#region 反拣货
		/// <summary>
		/// All steps share one transaction scope, so an exception before Complete leaves nothing
		/// saved.
		/// </summary>
		public virtual void UnPickingWavePlanAssignData(double wavePlanId,List<double> assignIdList)
		{
			var taskController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>();
			using (var txScope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
			{
				DB.Update<WavePlanAssign>().Where(p => assignIdList.Contains(p.Id)).Execute();

				// Assignments are loaded after the update above, and every later step works on
				// this list.
				var wavePlanAssigns = GetWavePlanAssignList(assignIdList);
				//检查所有拣货数据是否已完成
				if (wavePlanAssigns.Any(p => !p.IsPicking))
					throw new CYVIVO.Domain.Validation.ValidationException("所选的波次分配明细:{0}未拣货,不能进行反拣!".L10nFormat(string.Join(",", wavePlanAssigns.Where(p => !p.IsPicking).Select(p => p.LineNo).ToList())));

				//验证波次计划状态
				var wavePlan = RF.GetById<WavePlan>(wavePlanId);
				if (wavePlan == null) throw new Domain.Validation.ValidationException("波次计划不存在".L10N());
				if (wavePlan.WaveState == WaveState.Finish || wavePlan.WaveState == WaveState.Close)
					throw new Domain.Validation.ValidationException("波次计划:{0}状态是完工或关闭状态,不能进行反拣!".L10nFormat(wavePlan.Code));

				//检查波次计划明细是否已播种
				var wavePlanDetailIdList = wavePlanAssigns.Select(p => p.WavePlanDetailId).Distinct().ToList();
				// The details are read once here; both the sowing check and the quantity reduction
				// further down use this list.
				var wavePlanDetailDatas=GetWavePlanDetailDatas(wavePlanDetailIdList);

				if (wavePlanDetailDatas.Any(p => p.SowQty > 0))
					throw new CYVIVO.Domain.Validation.ValidationException("波次计划明细号:{0}已有播种过,不能进行反拣!".L10nFormat(string.Join(",", wavePlanDetailDatas.Where(p => p.SowQty > 0).Select(p => p.LineNo).ToList())));

				//拣货储位和容器不同，整箱拣货匹配为原储位原容器
				var newAssignList = new List<WavePlanAssign>();
				var invCollectDataList = new List<InvCollectData>();
				var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
				// Loose picks carry LPN "*" and are left out of the onhand lookup. The onhand rows
				// of box LPNs let GetNotEqualSource see whether a box has moved.
				var lpnList=wavePlanAssigns.Where(p=>p.PickingLpn!="*").Select(p => p.PickingLpn).ToList();
				var lotLpnOnhandList = invOnhandController.GetLotLpnOnHands(lpnList);
				// The picker code comes from the current identity and is stamped on the reversing
				// transactions and the new pick tasks.
				var picker= AppRuntime.Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
				wavePlanAssigns.Where(p => p.IsPicking).ForEach(p => {
					// GetNotEqualSource may rewrite the picking LPN and the source fields before
					// the inventory data below is built from them.
					var notEqualSource = GetNotEqualSource(p, lotLpnOnhandList);
					if (notEqualSource != null)
					{
						newAssignList.Add(notEqualSource);
					}

					// The assigned quantity becomes the quantity actually picked, so the recreated
					// task asks for what was picked.
					p.AssignQty = p.PickingQty ?? 0;
					p.IsPicking = false;
					p.PickerId = null;
					p.PickingDate = null;

					invCollectDataList.Add(WavePlanAssignUnPickingInvTransaction(wavePlan, p.WavePlanDetail, p,picker));

				});
				// All reversing moves are posted as one batch.
				AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDataList);

				// Assignments whose source was repointed take the picking onhand record as their
				// assigned onhand.
				SetAssignLotLpnOnhand(newAssignList);

				RepositoryFactory.Save(wavePlanAssigns);

				// The labels of every selected assign return to the source location and LPN,
				// including those whose source was repointed.
				UpdatePackingLabelByWavePlanAssign(wavePlanAssigns.ToList(), 1);


				// Each detail loses the picked quantity of its selected assignments; for example,
				// a detail at 10 with assignments picked 4 and 3 drops to 3 before its state is
				// recomputed.
				wavePlanDetailDatas.ForEach(p =>
				{
					decimal pickingQty = wavePlanAssigns.Where(q => q.WavePlanDetailId == p.Id && q.PickingQty != null).Sum(q => q.PickingQty.Value);
					p.PickingQty -= pickingQty;
					UpdateWavePlanDetailState(p);
				});
				RepositoryFactory.Save(wavePlanDetailDatas);

				var wavePlanController = AppRuntime.Service.Resolve<WavePlanController>();
				// The wave state is recomputed from the updated details of this wave.
				wavePlanController.UpdateWavePlanDataState(wavePlan, wavePlanDetailDatas.Where(q => q.WavePlanId == wavePlan.Id).ToList());
				RepositoryFactory.Save(wavePlan);


				//拣货任务
				UnFinishPickingTaskByWavePlanAssign(wavePlan, wavePlanAssigns);
				// Old pick tasks are undone first, then one new pick task is created per
				// assignment. Task allotment rules are applied through AsyncHelper.InvokeSafe.
				var taskCollectDataList = new List<CYVIVO.Inventory.Task.TaskCollectData>();
				wavePlanAssigns.ForEach(p => {
					taskCollectDataList.Add(CreatePickTask(wavePlan, p.WavePlanDetail, p, picker));
				});
				var tasks= taskController.CreateTask(taskCollectDataList);
				AsyncHelper.InvokeSafe(() =>
				{
					taskController.ExecuteTaskAllotRule(tasks);
				});

				#region 创建拣货播种对
				var wavePlanExtCtl = AppRuntime.Service.Resolve<WavePlanExtController>();
				// Only sales-order waves adjust sowing. The first pool matched on target location
				// and LPN loses the picked quantity. For example, Available 8, Sow 0 and picked 3
				// gives Available 5 and UnSow 5. No match changes nothing.
				if (wavePlan.OrderType == OrderType.WavePlanForSalesOrder)
				{//销售波次
					wavePlanAssigns.ForEach(
						wavePlanAssign =>
						{
							var sowPools = wavePlanExtCtl.GetSowPools(e =>
							{
								e.Where(p => p.WavePlanCode == wavePlan.Code && p.ItemId == wavePlanAssign.ItemId
									&& p.LotCode == wavePlanAssign.PickingLot.Code
											&& p.ItemExtPropName == wavePlanAssign.ItemExtPropName
					&& p.OnhandState == OnhandState.Available && p.StorageLocationId == wavePlanAssign.TargetStorageLocationId.Value
					&& p.Lpn == wavePlanAssign.TargetLpn);
							});

							var sowPool = sowPools.FirstOrDefault();
							if (sowPool != null)
							{
								sowPool.AvailableSowQty -= wavePlanAssign.PickingQty.Value;
								sowPool.UnSowQty = sowPool.AvailableSowQty - sowPool.SowQty;
								RepositoryFactory.Save(sowPool);
							}
						});
				}
				#endregion

				txScope.Complete();
			}
		}
		/// <summary>
		/// Moves stock back from the target location and LPN to the picking location and LPN. Both
		/// sides use the state of the picking onhand when its id is set, and otherwise the state of
		/// the assigned onhand.
		/// </summary>
		private InvCollectData WavePlanAssignUnPickingInvTransaction(WavePlan wavePlan, WavePlanDetail wavePlanDetail, WavePlanAssign wavePlanAssign, string employeeNo)
		{
			var stockTrans = new StockTrans
			{
				FromLocationId = wavePlanAssign.TargetStorageLocationId.Value,
				FromLpn = wavePlanAssign.TargetLpn,
				FromOnhandState = wavePlanAssign.PickingLotLpnOnhandId.HasValue ? wavePlanAssign.PickingLotLpnOnhand.State : wavePlanAssign.LotLpnOnhand.State,
				ToLocationId = wavePlanAssign.PickingStorageLocationId.Value,
				ToLpn = wavePlanAssign.PickingLpn,
				ToOnhandState = wavePlanAssign.PickingLotLpnOnhandId.HasValue ? wavePlanAssign.PickingLotLpnOnhand.State : wavePlanAssign.LotLpnOnhand.State,
				Qty = wavePlanAssign.PickingQty.Value
			};

			// If the picking area does not allow manual grounding, the destination becomes the
			// target again. The transaction is still recorded, but the stock stays where it is.
			if(!wavePlanAssign.PickingStorageLocation.Area.IsAllowManualGrounding)
			{//不能手工上架，目标设为原储位原容器
				stockTrans.ToLocationId= wavePlanAssign.TargetStorageLocationId.Value; 
				stockTrans.ToLpn= wavePlanAssign.TargetLpn;
			}

			var invTransactionData = new InvTransactionData
			{
				BillNo = wavePlan.Code,
				BillId = wavePlan.Id,
				BillDetailNo = wavePlanDetail.LineNo,
				BillDetailId = wavePlanDetail.Id,
				EmployeeNo = employeeNo,
				Remark = wavePlanAssign.Remark,
				OrderType = wavePlan.OrderType,
				TransactionType = TransactionType.CancelWavePlanAssignPicking,
				TransactionId = wavePlan.TransactionId,
				StorerCode = wavePlan.ShipperCode,
				ProjectNo = wavePlanAssign.ProjectNo,
				TaskNo = wavePlanAssign.TaskNo
			};

			var invCollectData = new InvCollectData() { };

			invCollectData.item = wavePlanAssign.Item;
			invCollectData.lot = wavePlanAssign.Lot;
			invCollectData.stockTrans = stockTrans;
			invCollectData.baseTransactionData = invTransactionData;
			// Both sides count as allotted quantity, and state validation is off.
			invCollectData.isFromAllottedQty = true;
			invCollectData.isToAllottedQty = true;
			invCollectData.isValidateState = false;
			invCollectData.ItemExtProp = wavePlanDetail.ItemExtProp;
			invCollectData.ItemExtPropName = wavePlanDetail.ItemExtPropName;
			return invCollectData;
		}

		/// <summary>
		/// 获取拣货储位和容器不相同的拣货数据
		/// </summary>
		/// <param name="soAssign"></param>
		/// <param name="lotLpnOnhandList"></param>
		/// <returns></returns>
		private WavePlanAssign GetNotEqualSource(WavePlanAssign soAssign, EntityList<LotLpnOnhand> lotLpnOnhandList)
		{
			WavePlanAssign notEqualAssign = null;
			// A box whose onhand record now sits somewhere other than the picking location is
			// treated as loose, with LPN "*".
			if (soAssign.PickingLpn!="*" && soAssign.PickingLpn!=soAssign.TargetLpn) {
				var onhandTemp = lotLpnOnhandList.FirstOrDefault(p => p.Lpn == soAssign.PickingLpn);
				if (onhandTemp!=null && onhandTemp.StorageLocationId!= soAssign.PickingStorageLocationId)
				{
					soAssign.PickingLpn = "*";//库位已变化整箱改为散货
				}
			}

			// For example, source LPN "A" with picking LPN "B" sets the source LPN to "B" and
			// returns the assignment.
			if(soAssign.SourceStorageLocationId!=soAssign.PickingStorageLocationId 
				|| soAssign.Lpn!=soAssign.PickingLpn
				|| soAssign.LotId != soAssign.PickingLotId)
			{
				soAssign.SourceStorageLocationId = soAssign.PickingStorageLocationId.Value;
                soAssign.SourceStorageLocation = soAssign.PickingStorageLocation;
                soAssign.Lpn = soAssign.PickingLpn;
				soAssign.LotId = soAssign.PickingLotId.Value;
				soAssign.Lot = soAssign.PickingLot;
				notEqualAssign = soAssign;
			}
			return notEqualAssign;
		}


		/// <summary>
		/// .Value throws if an assignment has no picking onhand id.
		/// </summary>
		private void SetAssignLotLpnOnhand(List<WavePlanAssign> assignList)
		{
			//把拣货箱库存作为分配箱库存
			foreach (var p in assignList)
			{
				p.LotLpnOnhandId = p.PickingLotLpnOnhandId.Value;
			}
			

		}
		#endregion
	}
}
