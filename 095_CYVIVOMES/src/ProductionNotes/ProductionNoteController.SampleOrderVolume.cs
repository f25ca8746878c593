/*
 * Adds sample-order and volume operations to the production-note controller. It reads a note's
 * split flag, loads and checks the bill-generation config, and creates a lawn-factory note from
 * sample order data. It also recomputes production volume figures when a cost was edited, and
 * keeps a note's batch recipes and batch crafts in line with it. Creating a note needs
 * GetBillGenConfig to succeed, because its unit ID fills the new note. SaveProVolume writes the
 * volume updates and saves the list inside one MES transaction.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionDesigns.Configs;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Resources.WipResources;
using CYVIVO.WMS.Shipment.DeliveryPlans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.ProductionNotes
{
	public partial class ProductionNoteController : DomainController
	{
		/// <summary>
		/// 是否拆分单
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public virtual bool IsSplitOrder(double id)
		{
			// Only the split flag is selected, not the whole note.
			var queryer = Query<ProductionNote>().Where(p => p.Id == id)
				.Select(p => new
				{
					IS_SPLIT_ORDER = p.IsSplitOrder
				});

			ProductionNote data = queryer.FirstOrDefault();
			// An id with no matching note yields false rather than an error.
			return data?.IsSplitOrder ?? false;
		}

		public virtual BillGenerationConfigValue GetBillGenConfig()
		{
			// The config is looked up under the ProductionDesign type. Each check below throws, so
			// a returned value always has both UnitId and ProcessId set.
			BillGenerationConfigValue billGenConfigValue = ConfigService.GetConfig(new BillGenerationConfig(), typeof(ProductionDesign));
			if(billGenConfigValue == null)
			{
				throw new ValidationException("未找到创建生产单配置项，请配置".L10N());
			}
			if(!billGenConfigValue.UnitId.HasValue)
			{
				throw new ValidationException("未找到创建生产单默认单位，请配置".L10N());
			}
			if(!billGenConfigValue.ProcessId.HasValue)
			{
				throw new ValidationException("未找到创建生产单首道工序，请配置".L10N());
			}
			return billGenConfigValue;
		}

		public virtual void CreateSampleOrderLawnProdNote(SampleOrderData sampleOrderData)
		{
			if(sampleOrderData == null)
			{
				throw new ValidationException("【样品订单数据】为空".L10N());
			}
			if(sampleOrderData.ProductionNoteNo.IsNullOrEmpty())
			{
				throw new ValidationException("【样品订单】通知单号为空".L10N());
			}
			// Makes creation repeatable: if a lawn-factory note with this number already exists,
			// nothing is changed. A note with the same number but another type does not block
			// creation.
			var oldProdNote = Query<ProductionNote>().Where(p => p.No == sampleOrderData.ProductionNoteNo &&
				p.NoteType == ProdNoteType.LawnFactory).FirstOrDefault();
            if(oldProdNote != null)
            {
                return;
            }

			LawnProdNoteController lawnProdNoteController = AppRuntime.Service.Resolve<LawnProdNoteController>();
			// Throws before anything is saved if the config is incomplete. It also guarantees
			// UnitId has a value for the cast below.
			BillGenerationConfigValue configValue = GetBillGenConfig();
			DateTime dbTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();
			// New notes start as New for both state and scheduling, ToBeFinished for submission,
			// and Need for flat and curve batch confirmation, and are flagged as new sample
			// orders.
			var prodNote = new ProductionNote
			{
				No = sampleOrderData.ProductionNoteNo,            //生产通知单号
				Qty = sampleOrderData.Qty,                  //订单数量
				NoteType = ProdNoteType.LawnFactory,    //生产单类型
				IsMesh = YesNo.No,  //尺寸度量变更
				ProductionType = sampleOrderData.ProductionType,      //生产类型
				ContractNo = sampleOrderData.ContractNo,                //单据编号
				PlanBeginDate = sampleOrderData.PlanBeginDate,        //计划开始时间
				PlanEndDate = sampleOrderData.PlanEndDate,            //计划完成时间
				UnitId = (double)configValue.UnitId,           //单位ID
				BoxQty = sampleOrderData.BoxQty,
				CustShortName = sampleOrderData.CustShortName,              //客户
				Version = sampleOrderData.Version,                 //版本
				SortIndex = sampleOrderData.SortIndex,                 //顺序
				SpecialRequirement = sampleOrderData.SpecialRequirement,         //特殊要求
				PlanRemark = sampleOrderData.PlanRemark,                 //生产注意事项
				IsSampleOrderNew = YesNo.Yes,            //是否新编样品工单
				IsTop = false,                        //排单置顶
				State = ProdNoteState.New,               //生产单状态
				IsInventory = false,                 //有编盘数据
				ScheduleState = ScheduleState.New,                // 排产状态
				SubmitState = ProdNoteSubmitState.ToBeFinished,            //下工单状态
				ResignState = ResignState.No,                  //是否回收助剂
				FlatBatchConfirm = ConfirmState.Need,
				CurveBatchConfirm = ConfirmState.Need
			};
			prodNote.GenerateId();
			if(!sampleOrderData.ContractNo.IsNullOrEmpty())
			{
				// When several delivery plans match the contract code, the most recently updated
				// one supplies the delivery date. If none match, DeliveryDate stays unset.
				DeliveryPlan deliveryPlan = Query<DeliveryPlan>().Where(p => p.SaleOrder.Code == sampleOrderData.ContractNo)
					.OrderByDescending(p => p.UpdateDate).FirstOrDefault();
				if(deliveryPlan != null)
				{
					prodNote.DeliveryDate = deliveryPlan.PlanDeliveryDate;
				}
			}
			if (!sampleOrderData.MachineCode.IsNullOrEmpty())
			{
				// An unknown machine code leaves MachineId unset without raising an error.
				WipResource wipResource = Query<WipResource>().Where(p => p.Code == sampleOrderData.MachineCode).FirstOrDefault();
				if(wipResource != null)
				{
					prodNote.MachineId = wipResource.Id;
				}
			}

			// 创建草坪通知单
			RepositoryFactory.Save(prodNote);
		}

		public virtual void SaveProVolume(EntityList<ProductNoteVolume> data)
		{
			using(SingleTransactionScope tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
			{
				foreach(ProductNoteVolume NoteV in data)
				{
					if(Convert.ToString(NoteV.IsChange) != "")
					{
						// IsChange holds the pre-edit cost as text. Recalculation runs only when
						// it differs from the stored SingleCost. Example: Cost 12.5, TheoryCost
						// 10, Width 2, VolumeLong 100 gives CustVolume 12.5, CostArea 25 and
						// ProductionVolumeLong 112.5.
						if(Convert.ToDecimal(NoteV.IsChange) != NoteV.ProductionVolume.SingleCost)
						{
							//改前成本价
							decimal Cost = Convert.ToDecimal(NoteV.IsChange);
							//改前克重
							decimal VolumeLong = NoteV.ProductionVolume.VolumeLong;
							//因为上次没有传入客单要求克重的时候会把理论成本价带进来
							decimal TheoryCost = NoteV.ProductionVolume.TheoryCost;
							//幅宽
							decimal Width = NoteV.ProductionVolume.Width;
							//箱数
							decimal BoxQty = NoteV.ProductionVolume.BoxQty;
							//客单要求克重
							decimal CustVolume = 0;
							//成本价
							decimal CostPrice = 0;
							//客单要求的产量长度
							decimal CustCost = 0;
							//理论成本价
							if(Cost > TheoryCost)
							{
								// The larger of the edited cost and the theory cost is used, so
								// the result never falls below the theory value.
								CustVolume = Cost;
							}
							else
							{
								CustVolume = TheoryCost;
							}
							//计算成本价
							CostPrice = CustVolume * Width;
							var ProductionWidth = NoteV.ProductionVolume.ProductionWidth == null ? 0 : NoteV.ProductionVolume.ProductionWidth;
							//客单要求的产量长度
							CustCost = Math.Round(CustVolume + VolumeLong, 3);

							//超大规格转大规格
							if (NoteV.ProductionVolume.SuperToBig != null && NoteV.ProductionVolume.SuperToBig == YesNo.Yes)
							{
								//客户要求规格/默认规格 向上取值*默认规格+克重
								CustCost = Math.Ceiling(NoteV.ProductionVolume.VolumeLong / Convert.ToDecimal(NoteV.ProductionVolume.OldSupLong)) * Convert.ToDecimal(NoteV.ProductionVolume.OldSupLong) + CustVolume;
							}

							// With SuperToBig set, VolumeLong 250, OldSupLong 100 and CustVolume
							// 12.5 give ceiling(2.5) = 3, so 3 × 100 + 12.5 = 312.5 replaces the
							// plain sum.
							DB.Update<ProductionVolume>()
								.Set(p => p.SingleCost, Cost)
								.Set(p => p.ProductionVolumeLong, CustCost)
								//成本价=客单要求的克重*门幅
								.Set(p => p.CostArea, CostPrice)
								.Where(p => p.Id == NoteV.ProductionVolumeId)
								.Execute();
						}
					}
					// Cleared on every item, changed or not, so the saved list carries no pending
					// marker and a later save does not recompute.
					NoteV.IsChange = "";
				}
				RepositoryFactory.Save(data);
				// Complete is reached only after both the volume updates and the entity save. An
				// exception earlier leaves the scope without committing.
				tran.Complete();
			}
		}

		public virtual void DeleteProductBatchRecipe(List<double> ids)
		{
			// An empty list returns without issuing a delete statement.
			if(ids.Count <= 0)
			{
				return;
			}
			DB.Delete<ProductBatchRecipe>()
				.Where(p => ids.Contains(p.Id))
				.Execute();
		}

		public virtual void UpdateProductBatchRecipeMachine(double id, double? machineId)
		{
			// Sets the machine on every batch recipe of the note in one statement. A null
			// machineId clears it.
			DB.Update<ProductBatchRecipe>()
				.Set(p => p.MachineId, machineId)
				.Where(p => p.ProductionNoteId == id)
				.Execute();
		}

		public virtual void ValidateProductBatchCraftByMachine(double id)
		{
			// Loading with view properties makes StCraftCard available for the resource comparison
			// below.
			EntityList<ProductBatchCraft> productBatchCrafts = Query<ProductBatchCraft>().Where(p => p.ProductionNoteId == id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			if(productBatchCrafts.Count > 0)
			{
				ProductionNote note = GetProductionNoteByNoteId(id);
				// With no note, or no machine on the note, nothing is deleted.
				if(note != null && note.MachineId != null)
				{
					foreach(ProductBatchCraft batchCraft in productBatchCrafts)
					{
						// Each craft whose card resource differs from the note's machine is
						// deleted by its own statement.
						if(note.MachineId != batchCraft.StCraftCard.ResourceId)
						{
							DB.Delete<ProductBatchCraft>()
								.Where(p => p.Id == batchCraft.Id)
								.Execute();
						}
					}
				}
			}
		}
		/// <summary>
		/// Carries spin plate timing: the start is a nullable DateTime, while the end is kept as a
		/// string.
		/// </summary>
		[Serializable]
		public class SpinPlateInfo
		{	
			/// <summary>
			/// 编盘开始时间
			/// </summary>
			public DateTime? SpinPlateTime { get; set; }
			/// <summary>
			/// 编盘结束时间
			/// </summary>
			public string SpinPlateOver {get;set;}
		}

		/// <summary>
		/// Describes how an item is recovered: the method, an optional rate, and the material by id
		/// and name.
		/// </summary>
		[Serializable]
		public class BackItemInfo
		{
			/// <summary>
			/// 回收方式
			/// </summary>
			public BackItemType BackItemType { get; set; }
			/// <summary>
			/// 回收比例
			/// </summary>
			public decimal? BackItemRate { get; set; }
			/// <summary>
			/// 物料ID
			/// </summary>
			public double? ItemId { get; set; }
			/// <summary>
			/// 物料名称
			/// </summary>
			public string ItemName { get; set; }
		}

		/// <summary>
		/// Ties an andon period to a production note by id. StartTime is required, while EndTime
		/// may be null.
		/// </summary>
		[Serializable]
		public class AndonDetail
        {
			public DateTime StartTime { get; set; }

			public DateTime? EndTime { get; set; }

			public double ProductionNoteId { get; set; }
		}
	}
}
