/*
 * Computes the group and ingot figures for grass-silk production notes and moves notes between
 * review states. ComputeIngotLength follows a note to its work order, that order's scheduling rows
 * and its item. From them it derives GroupQtyStd, StubbleQty, GroupQty, GroupWeightReqs and
 * IngotLength, then saves the note. The state methods each load a note by Id, reject any note not
 * in an allowed state, then write the new State with a direct DB.Update. A note whose GroupQtyStd
 * is already positive is returned as it is, so the figures are computed once.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Items;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionNotes.Datas;
using StringExtension = System.StringExtension;
using CYVIVO.Core.Processs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes.Enum;
using System.Linq.Expressions;

namespace CYVIVO.MES.SilkWorkOrders
{
	public partial class SilkWorkOrderController : DomainController
	{
		/// <summary>
		/// 设置草丝通知单的团数要求和锭长
		/// </summary>
		/// <param name="productionNote"></param>
		/// <returns></returns>
		public virtual ProductionNote ComputeIngotLength(ProductionNote productionNote)
		{
			// A positive GroupQtyStd marks the figures as already set, so a repeat call neither
			// recomputes nor saves.
			if (productionNote.GroupQtyStd > 0) return productionNote;
			if (productionNote.IsSaleOutGrass == YesNo.Yes || productionNote.IsSampleOrderNew == YesNo.Yes) return productionNote;
			// The work order is resolved from the note id through ProductionNoteController; a note
			// without one is a validation error.
			var workOrder = AppRuntime.Service.Resolve<ProductionNoteController>().GetWorkOrderBySilk(productionNote.Id);
			if (workOrder == null)
				throw new ValidationException("草丝通知单【{0}】没有找到对应的工单。".L10nFormat(productionNote.No));

			var wodata = this.GetProductionNoteDatas(workOrder.Id);
			// When wodata is null, ?. yields a null contract number, which counts as empty below.
			var ContractNo = wodata?.ContractNo;
			// 合同号为空时的处理
			if (ContractNo.IsNullOrEmpty() && productionNote.Process.PrimaryName != ProcessNameEnum.秤丝折
				)
			{
				// An empty contract ends processing only for processes other than 秤丝折; a 秤丝折 note
				// without a contract still gets its figures.
				return productionNote;
				// 返回原封不动的对象
			}

			// 根据物料的关联关系计算出总根数
			var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
			if (item == null)
			{
				throw new ValidationException("不存在Id[{0}]的物料。".L10nFormat(workOrder.ProductId));
			}


			//是判断草丝通知单是外发单，样品单,外发草丝                ||  合同号为空的并且   工序不等于秤丝折的
			var Conform = productionNote.IsSaleOutGrass == YesNo.Yes || productionNote.IsSampleOrderNew == YesNo.Yes || ContractNo.IsNullOrEmpty() && productionNote.Process.PrimaryName != ProcessNameEnum.秤丝折;
			var ctrl = AppRuntime.Service.Resolve<ProductionNoteController>();

			// 切丝及秤丝折工序的处理
			{
				// 首先尝试通过工单关联的排产计算取团数
				if (productionNote.Process.PrimaryName == ProcessNameEnum.切丝)
				{
					// For 切丝, scheduling rows are matched directly on WorkOrderId.
					var schelist = this.Query<SchedulingBase>().Where(p => p.WorkOrderId == workOrder.Id).ToList();
					decimal GroupQty;
					GroupQty = 0m;
					if (schelist.Count > 0)
					{
						// The largest CliqueQty is used only if some row has a positive
						// IawnItemId; otherwise, or with no rows, 252 is used. Example: rows with
						// CliqueQty 120 and 126, one with IawnItemId 5, give 126, and a
						// SpecificationModel containing 拆分 doubles it to 252.
						if (schelist.Any(p => p.IawnItemId != null && p.IawnItemId > 0))
						{
							GroupQty = schelist.Max(p => p.CliqueQty);
							if (item != null && !StringExtension.IsNullOrEmpty(item.SpecificationModel) && item.SpecificationModel.Contains("拆分"))
							{
								GroupQty *= 2;
							}
						}
						else GroupQty = 252;
					}
					else
					{
						GroupQty = 252;
					}


					// GroupQtyStd is set before the checks below, so a throw leaves the in-memory
					// note changed but not saved.
					productionNote.GroupQtyStd = GroupQty;




					// A GroupQty of 1 or less is rejected, which also covers a negative maximum
					// CliqueQty.
					if (GroupQty == 0)
					{
						throw new ValidationException("工单【{0}】对应的排产信息的【团数基准】为零，无法计算出【团数要求】。".L10nFormat(workOrder.No));
					}
					else if (GroupQty <= 1)
					{
						throw new ValidationException("工单【{0}】对应的排产信息的【团数】应该大于1。".L10nFormat(workOrder.No));
					}

					decimal _groupWeightMax = ctrl.GetProductionNoteGroupWeightMax();
					decimal rootQty = 0;
					decimal rootCount = 0;

					// rootCount grows from 1 until the weight per group, (PlanQty − 50) /
					// (GroupQty × rootCount) rounded to 3 places, is no more than the limit.
					// Example: PlanQty 5050, GroupQty 252 and a limit of 10 give 19.841 at count 1
					// and 9.921 at count 2, so the loop stops at 2.
					do
					{
						rootCount += 1;
						rootQty = Math.Round((workOrder.PlanQty - 50) / (GroupQty * rootCount), 3);
					}
					while (rootQty > _groupWeightMax);

					if (Conform)
					{
						rootQty = 0;
						productionNote.IngotLength = decimal.Zero;
					}

					productionNote.GroupWeightReqs = rootQty;

					productionNote.StubbleQty = rootCount;
					// The total group count is the base count times rootCount, e.g. 252 × 2 = 504.
					productionNote.GroupQty = productionNote.GroupQtyStd * rootCount;
					if (Conform)
						productionNote.GroupWeightReqs = decimal.Zero;

					RepositoryFactory.Save(productionNote);
				}
				else if (productionNote.Process.PrimaryName == ProcessNameEnum.秤丝折 ||
						 productionNote.Process.PrimaryName == ProcessNameEnum.秤丝折重点异常
						)
				{
					// For 秤丝折, scheduling rows are reached through AssociatedPlan entries whose
					// AssociatedId is one of this work order's scheduling ids, and each entry's
					// Scheduling is used.
					var schelist = this.Query<SchedulingBase>().Where(p => p.WorkOrderId == workOrder.Id).ToList();
					var schIds = schelist.Select(p => p.Id).ToList();
					var plandaolist = this.Query<AssociatedPlan>().Where(p => schIds.Contains(p.AssociatedId)).ToList();
					var ss = plandaolist.Select(p => p.Scheduling).ToList();

					decimal GroupQty;
					GroupQty = 0m;
					if (ss.Count > 0)
					{
						// The default of 252 matches the 切丝 branch, but here no 拆分 doubling and no
						// check for 1 or less is applied.
						if (ss.Any(p => p.IawnItemId != null && p.IawnItemId > 0)) GroupQty = ss.Max(p => p.CliqueQty);
						else GroupQty = 252;
					}
					else
					{
						GroupQty = 252;
					}

					productionNote.GroupQtyStd = GroupQty;


					if (productionNote.GroupQtyStd == 0)
					{
						throw new ValidationException("生产订单【{0}】的【团数】为零。".L10nFormat(workOrder.No));
					}

					decimal rootQty = 0;
					// RootQty is stored as text: an empty value leaves 0, and non-numeric text
					// throws. Either way, zero is rejected next.
					if (!StringExtension.IsNullOrEmpty(item.RootQty))
					{
						if (!decimal.TryParse(item.RootQty, out rootQty))
						{
							throw new ValidationException("物料[{0}]的[根数值]:[{1}]不是数值".L10nFormat(item.Code, item.RootQty));
						}
					}

					if (rootQty == 0)
					{
						throw new ValidationException("物料[{0}]的[根数值]是零，无法计算出[单团净重上限]".L10nFormat(item.Code));
					}

					decimal medianGramWeight = 0;
					// A MedianGramWeight that fails to parse silently stays 0 and is then reported
					// as zero. SilkWeight is only set when parsing succeeds.
					if (!StringExtension.IsNullOrEmpty(item.MedianGramWeight))
					{
						if (decimal.TryParse(item.MedianGramWeight, out medianGramWeight))
						{
							productionNote.SilkWeight = medianGramWeight;
						}
					}

					if (medianGramWeight == 0)
					{
						throw new ValidationException("物料[{0}]的[中间值克重]是零，无法计算出[锭长]".L10nFormat(item.Code));
					}

					// The ingot length is grams per root, rounded to 3 places; e.g. 12.5 / 4 =
					// 3.125.
					decimal _ingotLength = Math.Round((medianGramWeight / rootQty), 3);
					decimal _planQty = workOrder.PlanQty;
					// GetProductionNoteData supplies the ingot length, stubble count, group count
					// and group weight that are copied onto the note below.
					var result = ctrl.GetProductionNoteData(_ingotLength, _planQty, medianGramWeight, productionNote.GroupQtyStd);

					
					if (Conform)
					{
						result.IngotLength = decimal.Zero;
						result.GroupWeightReqs = decimal.Zero;
					}


					productionNote.IngotLength = result.IngotLength;
					productionNote.StubbleQty = result.StubbleQty;
					productionNote.GroupQty = result.GroupQty;
					productionNote.GroupWeightReqs = result.GroupWeightReqs;

					if (Conform)
					{
						productionNote.IngotLength = decimal.Zero;
						productionNote.GroupWeightReqs = decimal.Zero;
					}
					RepositoryFactory.Save(productionNote);
				}
			}
			// Notes whose process is neither 切丝 nor 秤丝折 come back unchanged and unsaved.
			return productionNote;
		}

		/// <summary>
		/// 拒绝草丝生产通知单
		/// </summary>
		/// <param name="productionNoteId"></param>
		public virtual void RejectSilkProductionNote(double productionNoteId)
		{
			// Rejection moves a note one step back: ToBeProd goes to New and PendingReview goes to
			// ToBeProd. Any other state is an error.
			var productionNote = Query<ProductionNote>()
				.Where(p => p.Id == productionNoteId).FirstOrDefault();
			if (productionNote == null)
				throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(productionNoteId));

			if (productionNote.State != ProdNoteState.ToBeProd &&
					productionNote.State != ProdNoteState.PendingReview)
				throw new ValidationException("生产通知单[{0}]是[{1}]状态，不是[{2}]或[{3}]状态"
						.L10nFormat(productionNote.No,
							productionNote.State.ToLabel(),
							ProdNoteState.ToBeProd.ToLabel(),
							ProdNoteState.PendingReview.ToLabel()));

			if (productionNote.State == ProdNoteState.ToBeProd)
				DB.Update<ProductionNote>().Set(p => p.State, ProdNoteState.New).Where(p => p.Id == productionNoteId).Execute();
			else if (productionNote.State == ProdNoteState.PendingReview)
				DB.Update<ProductionNote>().Set(p => p.State, ProdNoteState.ToBeProd).Where(p => p.Id == productionNoteId).Execute();
		}

		/// <summary>
		/// 拒绝草丝生产通知单
		/// </summary>
		public virtual void RejectSilkProductionNote(bool isReject, double id)
		{
			// With isReject true, either allowed state goes to New. With false, the note goes to
			// PendingReview, but only if its process does not set NeedProcsAudit to No. A null
			// Process skips that check.
			var productionNote = Query<ProductionNote>()
				.Where(p => p.Id == id).FirstOrDefault();
			if (productionNote == null)
				throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));


			if (productionNote.State != ProdNoteState.ToBeProd &&
					productionNote.State != ProdNoteState.PendingReview)
				throw new ValidationException("生产通知单[{0}]是[{1}]状态，不是[{2}]或[{3}]状态"
						.L10nFormat(id,
							productionNote.State.ToLabel(),
							ProdNoteState.ToBeProd.ToLabel(),
							ProdNoteState.PendingReview.ToLabel()));

			if (isReject)
			{
				DB.Update<ProductionNote>().Where(p => p.Id == id).Set(p => p.State, ProdNoteState.New).Execute();
			}
			else
			{
				if(productionNote.Process!=null && productionNote.Process.NeedProcsAudit == YesNo.No)
				{
					throw new ValidationException("当前工序;[{0}],不需要工艺驳回".L10nFormat(productionNote.Process.Name));
				}
				DB.Update<ProductionNote>().Where(p => p.Id == id).Set(p => p.State, ProdNoteState.PendingReview).Execute();
			}
		}

		/// <summary>
		/// 草丝通知单审核
		/// </summary>
		/// <param name="id"></param>
		public virtual void ManageAuditSilkProductionNote(double id)
		{
			// Process is eagerly loaded because the checks below read its PrimaryName.
			var q = new EagerLoadOptions();
			q.LoadWith(ProductionNote.ProcessProperty);
			q.LoadWithViewProperty(

				);
			var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(q);
			if (productionNote == null)
				throw new ValidationException("没有找到Id为[{0}]的生产通知单。".L10nFormat(id));

			if (productionNote.State != ProdNoteState.ToBeAudit)
				throw new ValidationException("生产通知单[{0}]是[{1}]状态，不是[{2}]状态。".L10nFormat(productionNote.No, productionNote.State.ToLabel(), ProdNoteState.ToBeAudit.ToLabel()));

			// Audit requires a machine and a process, and for 小切 or 切丝 a color master batch number
			// as well. The first missing item is the one reported.
			if (productionNote.MachineId == null)
				throw new ValidationException("生产通知单[{0}]审核不通过：机台号必填，不能为空。".L10nFormat(productionNote.No));

			if (productionNote.Process == null)
				throw new ValidationException("生产通知单[{0}]审核不通过：工序必填，不能为空。".L10nFormat(productionNote.No));

			if (productionNote.Process.PrimaryName == ProcessNameEnum.小切 || productionNote.Process.PrimaryName == ProcessNameEnum.切丝)
			{
				if (productionNote.ColorMasterBatch.IsNullOrEmpty())
					throw new ValidationException("生产通知单[{0}]审核不通过：【色母号】不能为空。".L10nFormat(productionNote.No));
			}

			// A passing audit moves the note from ToBeAudit to ToBeSend.
			DB.Update<ProductionNote>().Where(p => p.Id == id).Set(p => p.State, ProdNoteState.ToBeSend).Execute();
		}

		/// <summary>
		/// 拒绝待发送状态的生产通知单
		/// </summary>
		public virtual void RejectToBeSendProductionNote(double id)
		{
			var productionNote = Query<ProductionNote>()
				.Where(p => p.Id == id).FirstOrDefault();
			if (productionNote == null)
				throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));


			// Both ToBeSend and ToBeAudit notes return to ToBeProd, skipping any intermediate
			// state.
			if (productionNote.State != ProdNoteState.ToBeSend &&
					productionNote.State != ProdNoteState.ToBeAudit)
				throw new ValidationException("生产通知单[{0}]是[{1}]状态，不是[{2}]或[{3}]状态"
						.L10nFormat(productionNote.No,
							productionNote.State.ToLabel(),
							ProdNoteState.ToBeSend.ToLabel(),
							ProdNoteState.ToBeAudit.ToLabel()));


			DB.Update<ProductionNote>().Set(p => p.State, ProdNoteState.ToBeProd).Where(p => p.Id == id).Execute();
		}


	}
}
