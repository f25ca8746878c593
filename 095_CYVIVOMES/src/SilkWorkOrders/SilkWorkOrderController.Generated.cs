/*
 * Creates cost-center item labels and publishes a receipt event for a label. It also assigns
 * work-order production notes to another machine by copying them, and works out how much water
 * weight to deduct for a label or product. Label creation and the event are separate calls:
 * CreateAsn reads the label's Qty, ProcessId, Label, Lot and CostCenterId, so it needs a label
 * that is already filled in. The three water methods share one mapping from the item's MrpPerson
 * code to a water type and, in the two quantity methods, the same hot/cold season test against
 * database time. GetItemInfo supplies the item whose merge flag changes the specification key used
 * in those lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Packages;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using System.Linq.Expressions;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.DataAuth;
using CYVIVO.Logging;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Lib.Extent;

 namespace CYVIVO.MES.SilkWorkOrders
 {
	public partial class SilkWorkOrderController : DomainController
	{

		/// <summary>
		/// Builds and saves a zero-quantity label for the item code in data. The label number is
		/// the first value of a one-segment batch from the configured number rule, the production
		/// date is the database clock, the work group comes from the current identity's employee
		/// record and the factory comes from the plan-factory enterprise of the current inventory
		/// org. It throws a ValidationException before saving anything if the item or the numbering
		/// rule is missing.
		/// </summary>
		private CYVIVO.Packages.ItemLabels.ItemLabel CreateCostCenterAsnReturnItemLabel(
			CYVIVO.MES.SilkWorkOrders.Datas.SubmitLabelData data)
		{
			var item = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItem(data.ItemCode);
			if (item == null)
				throw new CYVIVO.Domain.Validation.ValidationException("没有找到物料编码为[{0}]的物料".L10nFormat(data.ItemCode));
			// The config must carry a barcode rule, and its NumberRuleId is read with .Value, so
			// that id must also be set.
			var config = CYVIVO.Common.Configs.ConfigService.GetConfig(new CYVIVO.Packages.ItemLabels.Configs.ItemLabelNoConfig(), typeof(CYVIVO.Packages.ItemLabels.ItemLabel));
			if (config == null || config.BacodeRule == null)
				throw new CYVIVO.Domain.Validation.ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());
			var itemLabel = new CYVIVO.Packages.ItemLabels.ItemLabel
			{
				Label = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault(),
				BusinessType = data.BusinessType,
				ItemId = item.Id,
				ItemGroupId = item.ItemGroupId,
				Specification = item.SpecificationModel,
				WorkGroupId = RF.GetById<CYVIVO.Resources.Employees.Employee>(AppRuntime.IdentityId)?.WorkGroupId,
				WorkShift = data.WorkShift,
				ProcessId = data.ProcessId,
				ProductBatch = data.ProductBatch,
				UnitId = item.UnitId,
				VolumeQty = (decimal)data.VolumeQty,
				FixtureType = data.FixtureType,
				IngotCylinderType = data.IngotCylinderType,
				PartitionType = data.PartitionType,
				LayerQty = data.LayerQty,
				TareWeight = data.TareWeight,
				ProductionDate = RepositoryFactory.Find<CYVIVO.Packages.ItemLabels.ItemLabel>().GetDbTime(),
				IsInspection = false,
				IsReproduction = false,
				Qty = decimal.Zero,
				InboundType = data.InboundType,
				FactoryId = AppRuntime.Service.Resolve<CYVIVO.Resources.Enterprises.EnterpriseController>().GetEnterprises(
				AppRuntime.InvOrg.ToString(), Resources.Enterprises.EnterpriseType.PlanFactory)?.Id,
				CostCenterId = data.CostCenterId
			};
			// The label is saved before it is returned, so the caller gets a persisted label whose
			// fields can feed CreateAsn.
			RepositoryFactory.Save(itemLabel);
			return itemLabel;
		}
		/// <summary>
		/// Publishes one ProductToAsnEvent holding one header and one detail line, both filled from
		/// the label and asnData; nothing is written to the repository here.
		/// </summary>
		private void CreateAsn(CYVIVO.Packages.ItemLabels.ItemLabel label, CYVIVO.MES.SilkWorkOrders.Datas.SubmitAsnData asnData)
		{
			var productToAsnEvent = new CYVIVO.EventMessages.Receipt.ProductToAsnEvent();
			var remoteAsnEventList = new List<CYVIVO.EventMessages.Receipt.RemoteAsnEvent>();
			var remoteAsnEvent = new CYVIVO.EventMessages.Receipt.RemoteAsnEvent();
			remoteAsnEvent.OrderType = (int)asnData.OrderType;
			remoteAsnEvent.TransactionCode = asnData.TransactionCode;
			remoteAsnEvent.PriorityType = 0;
			remoteAsnEvent.DeliveryDate = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime();
			// label.ProcessId must have a value, because .Value is read to pick the customer-type
			// warehouse for that process.
			remoteAsnEvent.WarehouseId = GetWarehouseId(label.ProcessId.Value, CYVIVO.LES.LinesideWarehouses.Enums.BusinessType.Customer);
			remoteAsnEvent.ReceiveQty = label.Qty;
			remoteAsnEvent.IsAddAsnSn = true;
			remoteAsnEvent.IsKeepSave = false;
			remoteAsnEvent.ShipperId = GetShipperId();
			remoteAsnEvent.DetailList = new List<CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent>();
			var remoteAsnDTLEvent = new CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent();
			remoteAsnDTLEvent.ItemId = label.ItemId;
			// A label with zero or negative Qty expects 999. A label from
			// CreateCostCenterAsnReturnItemLabel has Qty 0, so its detail line expects 999 while
			// ReceiveQty stays 0.
			remoteAsnDTLEvent.ExpectQty = label.Qty <= 0 ? 999 : label.Qty;
			remoteAsnDTLEvent.SN = label.Label;
			remoteAsnDTLEvent.PackageNo = label.ParentLabel;
			remoteAsnDTLEvent.LotAtt01 = label.ProductionDate;
			remoteAsnDTLEvent.LotAtt04 = label.Lot;
			remoteAsnDTLEvent.ItemPropertyDatas = new List<CYVIVO.EventMessages.ItemPropertyData>();
			remoteAsnDTLEvent.CostCenterId = label.CostCenterId;
			remoteAsnEvent.DetailList.Add(remoteAsnDTLEvent);
			remoteAsnEventList.Add(remoteAsnEvent);
			productToAsnEvent.RemoteAsnEventList = remoteAsnEventList;
			// Publishing is the method's only output, so the receipt exists only if a subscriber
			// handles the event.
			AppRuntime.EventBus.Publish(productToAsnEvent);
		}
		/// <summary>
		/// Copies each production note linked to the given work orders onto machineId as a new note
		/// in Sended state. Each copy is bound to the same work order, gets its lot, craft and
		/// parameter rows, and the source note is flagged as assigned. All checks run before the
		/// transaction opens, so a rejected request writes nothing.
		/// </summary>
		public virtual void SubmitAppointTask(List<CYVIVO.MES.SilkWorkOrders.Datas.SubmitAppointTaskData> submitDatas
			, double machineId, CYVIVO.Core.Processs.Enums.ProcessNameEnum processNameEnum)
		{
			var workOrderIds = submitDatas.Select(p => p.WorkOrderId).ToList();
			// Loads every work-order/production-note link for the requested work orders; prodNotes
			// is a deferred projection of these rows and is enumerated again by each later step.
			var silkWOProdNotes = workOrderIds.SplitContains(ids => Query<SilkWOProdNote>().Where(p => ids.Contains(p.WorkOrderId)).ToList());
			var prodNotes = silkWOProdNotes.Select(p => p.ProductionNote);
			// Every requested work order must have at least one linked note whose process code is
			// J20; all the offending ids are reported together in one exception.
			var noJ20Ids = workOrderIds.Where(t => !silkWOProdNotes.Any(p => p.WorkOrderId == t && p.ProductionNote.Process.Code == "J20")).ToList();
			if (noJ20Ids.Count > 0)
				throw new ValidationException("工单ID[{0}]不存在J20或H20机台通知单,不能进行指派任务。".L10nFormat(string.Join(",", noJ20Ids)));
			// The state check covers every linked note, not only the J20 ones: each must be Sended
			// or Producing.
			var prodNoNames = prodNotes.Where(p => !p.State.Belongs(CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.Sended
				, CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.Producing)).Select(p => p.No).ToList();
			if (prodNoNames.Count > 0)
				throw new ValidationException("生产通知单[{0}]不是[已下发]或[生产中]状态,不能进行指派任务。".L10nFormat(string.Join(",", prodNoNames)));
			// Every save and the IsAppoint update share the MES transaction, so nothing commits
			// unless Complete is reached after the last note.
			using (var transaction = DbAccesserFactory.TransactionScope("MES"))
			{
				foreach (var prodNote in prodNotes)
				{
					#region 创建新的工作中心的通知单（基本内容和原工作中心的一样 仅生产数量设置为新的生产数量 通知单状态已下发）
					var newProductionNote = new CYVIVO.MES.ProductionNotes.ProductionNote();
					// Clone copies the source note first; the lines that follow then override the
					// machine, preparation state, number, mesh flag, state and inventory flag.
					newProductionNote.Clone(prodNote);
					newProductionNote.MachineId = machineId;
					newProductionNote.PreItemState = MES.ProductionNotes.Enum.PrepareItemState.Wait; //备料状态重置为未准备状态
					newProductionNote.No = AppRuntime.Service.Resolve<MES.ProductionNotes.ProductionNoteController>().GetProductionNoteNo();
					newProductionNote.IsMesh = prodNote.IsMesh;
					newProductionNote.State = MES.ProductionNotes.Enum.ProdNoteState.Sended;
					newProductionNote.IsInventory = false;
					// The id is generated before saving so the link row and the copied child rows
					// can point at the new note.
					newProductionNote.GenerateId();
					RepositoryFactory.Save(newProductionNote);
					//绑定工单
					var task = new SilkWOProdNote();
					task.ProductionNoteId = newProductionNote.Id;
					// Looks up the link row for this source note to reuse its work order, so the
					// copy is bound to the same work order as the source.
					task.WorkOrderId = silkWOProdNotes.FirstOrDefault(p => p.ProductionNote.Id == prodNote.Id).WorkOrderId;
					task.GenerateId();
					// INDEX_ takes the same value as the freshly generated Id.
					task.INDEX_ = task.Id;
					RepositoryFactory.Save(task);

					#region 复制生产批次信息
					// Lot rows are not cloned: each existing lot object is re-pointed at the new
					// note, given a new id and saved.
					prodNote.ProductLotList.ForEach(p =>
					{
						p.ProductionNoteId = newProductionNote.Id;
						p.GenerateId();
						RepositoryFactory.Save(p);
					});

					// Each craft is cloned with its own new id first, so that its parameter copies
					// can reference productBatchCraft.Id.
					foreach (var craft in prodNote.ProdBatchCraftList)
					{
						//复制工艺信息
						var productBatchCraft = new CYVIVO.MES.ProductionNotes.ProductBatchCraft();
						productBatchCraft.Clone(craft);
						productBatchCraft.ProductionNoteId = newProductionNote.Id;
						productBatchCraft.GenerateId();
						RepositoryFactory.Save(productBatchCraft);
						foreach (var param in craft.ProductBatchParatList)
						{
							//复制工艺参数信息
							var productBatchPara = new CYVIVO.MES.ProductionNotes.ProductBatchPara();
							productBatchPara.Clone(param);
							productBatchPara.ProductBatchCraftId = productBatchCraft.Id;
							productBatchPara.GenerateId();
							RepositoryFactory.Save(productBatchPara);
						}
					}
					#endregion
					#region 更新为已指派状态
					// The source note is flagged through a direct update rather than through a
					// save of the loaded entity.
					DB.Update<CYVIVO.MES.ProductionNotes.ProductionNote>().Set(p => p.IsAppoint, "1").Where(p => p.Id == prodNote.Id).Execute();
					#endregion

					#endregion
				}
				transaction.Complete();
			}
		}
		/// <summary>
		/// 获取扣水重量
		/// </summary>
		/// <param name="itemLabel"></param>
		private decimal GetBuckleWaterQty(CYVIVO.Packages.ItemLabels.ItemLabel itemLabel)
		{
			// Returns zero unless the label's process is marked for water deduction and the
			// label's business type is Normal, Repeat or InventoryProduce.
			var process = RF.GetById<Process>(itemLabel.ProcessId);
			if (process == null)
				throw new ValidationException("物料标签[{0}]工序不存在。工序ID：[{1}]。".L10nFormat(itemLabel.Label, itemLabel.ProcessId));
			var itemLabelBusinessTypes = new List<CYVIVO.Items.ItemLabelBusinessType>
			{
				 CYVIVO.Items.ItemLabelBusinessType.Normal,CYVIVO.Items.ItemLabelBusinessType.Repeat,
				 CYVIVO.Items.ItemLabelBusinessType.InventoryProduce
			};
			decimal buckleWaterQty = decimal.Zero;
			if (process.IsBuckleWater && itemLabel.BusinessType.HasValue && itemLabelBusinessTypes.Contains(itemLabel.BusinessType.Value))
			{
				MES.ProductSilkWaters.WaterTypeEnum waterTypeEnum;
				// MrpPerson codes B01, B02, B04, B05 and B07 map to the Product standard, B03 to
				// Semi and C04 to Fail; any other code returns zero straight away.
				switch (itemLabel.Item.MrpPerson)
				{
					case "B01":
					case "B02":
					case "B04":
					case "B05":
					case "B07":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Product;
						break;
					case "B03":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Semi;
						break;
					case "C04"://短丝
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Fail;
						break;
					default:
						return decimal.Zero;
				}
				// For a merged item the suffix is appended to the loaded item's specification,
				// which then becomes the lookup key. For example, a spec "X" becomes "X(合股)" and
				// must match a standard stored under that key.
				var item = GetItemInfo(itemLabel.ItemId);
				if (item != null)
				{
					if (item.IsMerge.GetValueOrDefault())
						item.SpecificationModel += "(合股)";
				}
				var productSilkWater = AppRuntime.Service.Resolve<MES.ProductSilkWaters.ProductSilkWatercontroller>().GetProductSilkWater(waterTypeEnum, item.SpecificationModel);
				// With no matching standard the deduction is zero, whatever the water type.
				if (productSilkWater == null)
				{
					return decimal.Zero;
				}
				// A standard that is found must have both hot-season bounds, with the end strictly
				// after the start, or a ValidationException is thrown.
				if (productSilkWater.HotSeasonStartTime == null)
					throw new ValidationException("扣水标准热季开始时间不能为空。".L10N());
				if (productSilkWater.HotSeasonEndTime == null)
					throw new ValidationException("扣水标准热季结束时间不能为空。".L10N());
				if (productSilkWater.HotSeasonEndTime.Value <= productSilkWater.HotSeasonStartTime.Value)
					throw new ValidationException("扣水标准热季结束时间不能早于开始时间。".L10N());
				var today = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime().Date;
				var start = productSilkWater.HotSeasonStartTime.Value.Date;
				var end = productSilkWater.HotSeasonEndTime.Value.Date;
				//统一到同一年份后只比较月日
				today = today.AddYears(-today.Year + 1);
				start = start.AddYears(-start.Year + 1);
				end = end.AddYears(-end.Year + 1);
				if (today >= start && today <= end)
					buckleWaterQty = productSilkWater.HotSeasonWater.GetValueOrDefault();
				else
					buckleWaterQty = productSilkWater.ColdSeasonWater.GetValueOrDefault();
			}
			return buckleWaterQty;
		}

		/// <summary>
		/// 获取加强扣水重量
		/// </summary>
		/// <param name="itemLabel"></param>
		private decimal GetStrengthBuckleWaterQty(CYVIVO.Packages.ItemLabels.ItemLabel itemLabel)
		{
			// Uses the same gating, code mapping and season test as GetBuckleWaterQty, but looks
			// up the standard by the label's GlueType instead of the item specification.
			var process = RF.GetById<Process>(itemLabel.ProcessId);
			if (process == null)
				throw new ValidationException("物料标签[{0}]工序不存在。工序ID：[{1}]。".L10nFormat(itemLabel.Label, itemLabel.ProcessId));
			var itemLabelBusinessTypes = new List<CYVIVO.Items.ItemLabelBusinessType>
			{
				 CYVIVO.Items.ItemLabelBusinessType.Normal,CYVIVO.Items.ItemLabelBusinessType.Repeat,
				 CYVIVO.Items.ItemLabelBusinessType.InventoryProduce
			};
			decimal strengthBuckleWaterQty = decimal.Zero;
			if (process.IsBuckleWater && itemLabel.BusinessType.HasValue && itemLabelBusinessTypes.Contains(itemLabel.BusinessType.Value))
			{
				MES.ProductSilkWaters.WaterTypeEnum waterTypeEnum;
				//产品扣水类型
				switch (itemLabel.Item.MrpPerson)
				{
					case "B01":
					case "B02":
					case "B04":
					case "B05":
					case "B07":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Product;
						break;
					case "B03":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Semi;
						break;
					case "C04"://短丝
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Fail;
						break;
					default:
						return decimal.Zero;
				}
				var productSilkWater = AppRuntime.Service.Resolve<MES.ProductSilkWaters.ProductSilkWatercontroller>().GetProductSilkWater(waterTypeEnum, itemLabel.GlueType);
				if (productSilkWater == null)
				{
					// A missing standard is an error only for the Product type, which blocks
					// submission; for Semi and Fail it yields zero.
					if (waterTypeEnum == CYVIVO.MES.ProductSilkWaters.WaterTypeEnum.Product)
					{
						throw new ValidationException("加强扣水标准不存在，不能提交".L10N());
					}
					return decimal.Zero;
				}
				if (productSilkWater.HotSeasonStartTime == null)
					throw new ValidationException("扣水标准热季开始时间不能为空。".L10N());
				if (productSilkWater.HotSeasonEndTime == null)
					throw new ValidationException("扣水标准热季结束时间不能为空。".L10N());
				if (productSilkWater.HotSeasonEndTime.Value <= productSilkWater.HotSeasonStartTime.Value)
					throw new ValidationException("扣水标准热季结束时间不能早于开始时间。".L10N());
				var today = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime().Date;
				var start = productSilkWater.HotSeasonStartTime.Value.Date;
				var end = productSilkWater.HotSeasonEndTime.Value.Date;
				//统一到同一年份后只比较月日
				today = today.AddYears(-today.Year + 1);
				start = start.AddYears(-start.Year + 1);
				end = end.AddYears(-end.Year + 1);
				if (today >= start && today <= end)
					strengthBuckleWaterQty = productSilkWater.HotSeasonWater.GetValueOrDefault();
				else
					strengthBuckleWaterQty = productSilkWater.ColdSeasonWater.GetValueOrDefault();
			}
			return strengthBuckleWaterQty;
		}

		/// <summary>
		/// Returns false only when the process is marked for water deduction and either the
		/// product's MrpPerson code is unmapped or missing, or no Product-type standard exists for
		/// the model. Every other case returns true, including a missing Semi or Fail standard.
		/// Unlike the quantity methods, it does not check any business type.
		/// </summary>
		private bool ValidateBuckleWaterQty(MES.ProductionNotes.ProductionNote prod, SilkWOProdNote silkWOProdNote)
		{
			var process = RF.GetById<Process>(prod.ProcessId);
			if (process == null)
				throw new ValidationException("工序ID：[{0}]不存在".L10nFormat(prod.ProcessId));
			if (process.IsBuckleWater)
			{
				MES.ProductSilkWaters.WaterTypeEnum waterTypeEnum;
				//产品扣水类型
				switch (silkWOProdNote.WorkOrder.Product?.MrpPerson)
				{
					case "B01":
					case "B02":
					case "B04":
					case "B05":
					case "B07":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Product;
						break;
					case "B03":
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Semi;
						break;
					case "C04"://短丝
						waterTypeEnum = MES.ProductSilkWaters.WaterTypeEnum.Fail;
						break;
					default:
						return false;
				}
				// The model starts from the work order's product specification, gets the merge
				// suffix when the item is merged, and is then used as the lookup key, matching the
				// key built in GetBuckleWaterQty.
				var model = silkWOProdNote.WorkOrder.Product?.SpecificationModel;
				var item = GetItemInfo(silkWOProdNote.WorkOrder.ProductId);
				if (item != null)
				{
					if (item.IsMerge.GetValueOrDefault())
						model += "(合股)";
				}
				var productSilkWater = AppRuntime.Service.Resolve<MES.ProductSilkWaters.ProductSilkWatercontroller>().GetProductSilkWater(waterTypeEnum, model);
				if (productSilkWater == null)
				{
					if (waterTypeEnum == CYVIVO.MES.ProductSilkWaters.WaterTypeEnum.Product)
					{
						return false;
					}
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// 获取单个物料信息
		/// </summary>
		/// <param name="itemId"></param>
		private CYVIVO.Items.Item GetItemInfo(double itemId)
		{
			// Returns null when no item has this id.
			return Query<CYVIVO.Items.Item>().Where(p => p.Id == itemId).ToList().FirstOrDefault();
		}
	}
}
