/*
 * Handles incoming-material inspection bills: confirming a bill as passed, writing its inspection
 * report, marking key inspection items, pushing results to merged child bills and deriving the
 * header result from its details. ConfirmPass and WritingReport each load the bill and set its
 * status and result fields. They then build its details through GetBillDetail, add blank value
 * rows with DealDtlsAndBuildValList and save inside one transaction. For recurring inspection,
 * SetSkipPeriod reads the supplier/item inspection characteristics and picks between SkipDays and
 * SkipBatches. These either release the bill for real inspection or auto-pass it through
 * UpdateIqcBillInspInfo. Config lookups supply the bill-number rule, the value count and the
 * auto-pass inspector, and they throw ValidationException when a required setting is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Linq.Expressions;

using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Common;

using CYVIVO.Core;

using CYVIVO.Defects.InspectionItems;

using CYVIVO.Resources.Employees;

using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.ApiInterface;


using CYVIVO.EventMessages;

using CYVIVO.IQC.IqcEvents;
using CYVIVO.IQC.Configs;
using CYVIVO.IQC.Common;



namespace CYVIVO.IQC.IqcBills
{
	public partial class IqcBillController : BillController, IInspBillInterface
	{
		#region [IQC-0097]
		/// <summary>
		/// Marks details whose standard item has a key-inspection record for this item and
		/// inspection mode, but only while the record's CumulativeQty is within the configured
		/// WarningQty. With no such records, it restores the flags from deleted details instead.
		/// The same bill instance is returned.
		/// </summary>
		public virtual IqcBill UpdateDetailsIsKeyInspItems(IqcBill shipBill)
		{
			var custSolveConfig = ConfigService.GetConfig(new FailedItemWarningConfig(), typeof(IqcBill));//取得配置
			var keyItems = IsKeyInspItem(shipBill);//查询是否关键检验项次
			if (keyItems.Count > 0)//存在关键检验
			{                
				foreach (var item in keyItems)//判断是否超过多次警示台数
				{
					//累计次数不大于警示台数
					if (item.CumulativeQty <= custSolveConfig.WarningQty)
					{
						// Example: WarningQty 3 and CumulativeQty 2 marks the matching details,
						// while CumulativeQty 4 leaves them unmarked. HasKeyInspItems is only ever
						// set to true here and never cleared.
						var isKeyInspItems = shipBill.DetailList.Where(p => p.StandardInspectItemId == item.InspectionItemId);
						isKeyInspItems.ForEach(p => p.IsKeyInspItems = true);
						if (isKeyInspItems.Any()) shipBill.HasKeyInspItems = true;
					}
				}
			}
			else if (shipBill.DetailList.DeletedList.Count > 0)
			{
				// 按已删除明细还原关键检验项标记
				shipBill.DetailList.DeletedList.ForEach(entity =>
				{
					// Assumes every entry in DeletedList is an IqcBillDetail, because
					// deletedDetail is dereferenced without a null check.
					var deletedDetail = entity as IqcBillDetail;
					// Only true flags are copied, so current details with the same standard item
					// are switched on and never switched off.
					if (deletedDetail.IsKeyInspItems)
					{
						shipBill.DetailList
							.Where(p => p.StandardInspectItemId == deletedDetail.StandardInspectItemId)
							.ForEach(p => p.IsKeyInspItems = deletedDetail.IsKeyInspItems);
					}
				});
			}
			return shipBill;
		}

		public virtual EntityList<IqcBillKeyInspItem> IsKeyInspItem(IqcBill bill)
		{
			// Matches on both ItemId and InspectionModeId, and an empty list means the bill has no
			// key inspection items.
			return this.Query<IqcBillKeyInspItem>().Where(p => p.ItemId == bill.ItemId && p.InspectionModeId == bill.InspectionModeId).ToList();
		}
		#endregion
		#region [IQC-0062]
		/// <summary>
		/// Acts only on a recurring-inspection bill whose result is NG. Even then it needs the
		/// RecoverNormalInsp setting to be on, and it then clears RecurringInspection on the
		/// supplier/item characteristics.
		/// </summary>
		public virtual void RecoverToNormalInsp(IqcBill bill)
		{
			if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection&&bill.InspectionResult== InspectionResult.NG)
			{
				//取配置
				var custSolveConfig = ConfigService.GetConfig<RecoverToNormalInspConfigValue>(new RecoverToNormalInspConfig(), typeof(IqcBill));
				if (!custSolveConfig.RecoverNormalInsp) return;
				//获取供应商检验特性的数据对象
				var itemCharacteristics = AppRuntime.Service
				  .Resolve<ItemInspCharacteristicsController>()
				  .GetInspCharacteristics(bill.SupplierId, bill.ItemId);
				// GetInspCharacteristics can return null, as SetSkipPeriod checks; then there is
				// nothing to recover.
				if (itemCharacteristics == null) return;
				itemCharacteristics.RecurringInspection = false;
				RepositoryFactory.Save(itemCharacteristics);
			}
		}
		#endregion

		#region [IQC-0106][IQC-0107]
		/// <summary>
		/// 当前检验单是合单检验单时，更新检验单的合并关系子单的检验信息
		/// </summary>
		/// <param name="iqcBill">检验单</param>
		public virtual void SubmitChildrenValue(IqcBill iqcBill)
		{
			// 判断合单检验单的合并关系子单的集合是否大于 0
			if (iqcBill.IqcChildBillList.Count > 0)
			{
				// Each child is saved on its own. The inspector is the current identity, not the
				// parent's InspectorId.
				iqcBill.IqcChildBillList.ForEach(a =>
				{
					a.InspectionResult = iqcBill.InspectionResult;
					a.InspectionStatus = InspectionStatus.Inspected;
					a.InspectorId = AppRuntime.IdentityId;
					a.InspectDateEnd = iqcBill.InspectDateEnd;
					a.FailedListAuditId = iqcBill.FailedListAuditId;
					RepositoryFactory.Save(a);
				});
			}
		}
		#endregion

		#region [IQC-0151]
		/// <summary>
		/// 获取来料检验单号
		/// </summary>
		/// <returns></returns>
		public virtual string GetIqcBillNo()
		{
			// 取配置
			var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(IqcBill));

			// A missing config or a missing rule stops bill-number generation with a localized
			// validation error.
			if (config == null || config.BacodeRule == null)
				throw new ValidationException("未找到来料检验单号生成规则,请检查规则配置".L10N());

			// Asks the number-rule service for a single segment and takes the first, which is null
			// if the sequence comes back empty.
			var iqcBillNo = AppRuntime.Service
			   .Resolve<CYVIVO.Common.NumberRules.NumberRuleController>()
			   .GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();

			return iqcBillNo;
		}

		/// <summary>
		/// 获取系统自动合格默认检验员
		/// </summary>
		/// <returns></returns>
		public virtual Employee GetAutomaticPassInspector()
		{
			// 根据ID查询员工信息
			var config = ConfigService.GetConfig<AutomaticPassInspectorConfigValue>(new AutomaticPassInspectorConfig(), typeof(IqcBill));
			// The presence check is on Inspector, while the lookup below uses InspectorId.
			if (config == null || config.Inspector == null)
				throw new ValidationException("未找到系统自动合格默认检验员，请检查规则配置".L10N());

			return GetById<Employee>(config.InspectorId);
		}

		/// <summary>
		/// Same config check as GetAutomaticPassInspector, but it returns the id without loading
		/// the employee.
		/// </summary>
		public virtual double GetAutomaticPassInspectorId()
		{
			var config = ConfigService.GetConfig<AutomaticPassInspectorConfigValue>(new AutomaticPassInspectorConfig(), typeof(IqcBill));
			if (config == null || config.Inspector == null)
				throw new ValidationException("未找到系统自动合格默认检验员，请检查规则配置".L10N());
			return config.InspectorId;
		}
		#endregion

		#region [IQC-0144]
		/// <summary>
		/// The bill is loaded and its standard version set before the transaction opens. All status
		/// changes, event publishing and the detail save happen inside it, so a throw leaves
		/// nothing committed.
		/// </summary>
		public virtual IqcBill ConfirmPass(double billId)
		{
			IqcBill bill = GetById<IqcBill>(billId);
			EntityRepository repository = bill.GetRepository() as EntityRepository;
			SetInitStandardVer(bill, null, false);
			BillBase detail;
			ValueConfigValue config;
			IqcBill nbill;
			using (var operation = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				try
				{
					bill.InspectDateBegin = repository.GetDbTime();
					bill.IsConfirmPass = true;
					bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;//检验结果  合格
					// Confirm inspection finishes the bill at once, with status Inspected and
					// start and end times taken from the database clock. Other characteristics
					// only mark the bill as started with an additional report.
					if (bill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection)
					{
						bill.InspectionStatus = InspectionStatus.Inspected;//检验状态 已检验
						bill.InspectorId = AppRuntime.IdentityId;
						bill.InspectDateEnd = repository.GetDbTime();
						bill.PassQty = bill.Qty;
						// Children are flagged Modified so the repository treats them as changed
						// even though only in-memory properties were set.
						if (bill.IqcChildBillList.Count > 0)
						{
							bill.IqcChildBillList.ForEach(a =>
							{
								a.InspectDateBegin = repository.GetDbTime();
								a.IsConfirmPass = true;
								a.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
								a.InspectionStatus = InspectionStatus.Inspected;
								a.InspectorId = AppRuntime.IdentityId;
								a.InspectDateEnd = repository.GetDbTime();
								(a as Entity).PersistenceStatus = PersistenceStatus.Modified;
							});
						}
						PrepareDataForReport(bill);
					}
					else
					{
						bill.InspectionStatus = InspectionStatus.Alreadystarted;//检验状态  已开始
						bill.IsAdditionalReport = true;
						bill.InspectorId = AppRuntime.IdentityId;
						// 确认合格时更新合格数量                    
						bill.PassQty = bill.Qty;
						// In this branch the children get no InspectorId or end time, matching the
						// parent's unfinished state.
						if (bill.IqcChildBillList.Count > 0)
						{
							bill.IqcChildBillList.ForEach(a =>
							{
								a.InspectDateBegin = repository.GetDbTime();
								a.IsConfirmPass = true;
								a.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
								a.InspectionStatus = InspectionStatus.Alreadystarted;
								a.IsAdditionalReport = true;
								(a as Entity).PersistenceStatus = PersistenceStatus.Modified;
							});
						}

					}
					// Publishes before the details are built, and only when the bill or a child
					// has a receive record.
					ConfirmPublishIqcEvent(bill);
					detail = GetBillDetail(bill);
					// 取配置
					config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
					DealDtlsAndBuildValList(detail, config);
					RepositoryFactory.Save(detail);
					// The rebuilt bill from GetBillDetail is what gets returned, not the
					// originally loaded instance.
					nbill = detail as IqcBill;
					// 检验特性等于确认检验时，不记录，其他的都记录一下
					if (bill.InspectionCharacteristics != InspectionCharacteristics.ConfirmInspection) UpdateRecurInsp(nbill);

					operation.Complete();
					return nbill;
				}
				catch (Exception ex) // 捕获检验验证出错的异常，回滚
				{
					// GetBaseException looks through wrapped exceptions. Only a validation failure
					// resets the in-memory status to Alreadystarted, and every exception is
					// rethrown without Complete, so the transaction rolls back.
					if (ex.GetBaseException() is ValidationException)
					{
						bill.InspectionStatus = InspectionStatus.Alreadystarted;
					}
					throw;
				}
			}
		}


		/// <summary>
		/// 确认合格时发布事件
		/// </summary>
		/// <param name="bill"></param>
		protected virtual void ConfirmPublishIqcEvent(IqcBill bill)
		{
			if (bill.ReceiveRecordId.HasValue || (bill.IqcChildBillList.Count > 0 && bill.IqcChildBillList.Any(p => p.ReceiveRecordId.HasValue)))
			{
				AppRuntime.Service.Resolve<IqcBillEventsController>().SubmitMethod(bill);
			}
		}
		#endregion

		#region [IQC-0084]
		//检验单
		public virtual IqcBill WritingReport(double billId)
		{
			// Possible outcomes are early return, auto-pass, skip-period pass or a full detail
			// write, all decided under one transaction.
			using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				// Set once the bill has been auto-passed, so later failures are swallowed and the
				// passed header is still saved.
				bool passStatus = false;

				var bill = GetById<IqcBill>(billId);
				EntityRepository repository = bill.GetRepository() as EntityRepository;
				// 已有产品标准且检验单状态不为【已发布】时，不处理
				if ((bill.ItemStandardId != null || bill.CategoryStandardId != null) && bill.InspectionStatus != InspectionStatus.Release)
				{
					return bill;
				}
				try
				{
					// Inspection-free and factory-inspection bills pass without inspection. They
					// then continue to the detail write below.
					if (bill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree || bill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection)
					{
						bill.InspectDateBegin = repository.GetDbTime();
						bill.InspectionStatus = InspectionStatus.Inspected;
						bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
						bill.InspectDateEnd = repository.GetDbTime();

						passStatus = true;

						if (bill.ReceiveRecordId.HasValue || (bill.IqcChildBillList.Count > 0 && bill.IqcChildBillList.Any(p => p.ReceiveRecordId.HasValue)))
						{
							AppRuntime.Service.Resolve<IqcBillEventsController>().SubmitMethod(bill);
						}

						PrepareDataForReport(bill);
					}
					else if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection && bill.BillDetails.Count == 0 && bill.PoNo.IsNullOrEmpty())
					{
						SetSkipPeriod(bill);
						// A skipped batch was auto-passed, so it commits and returns without
						// building details. A released bill falls through to a normal detail
						// write.
						if (bill.InspectionStatus == InspectionStatus.Inspected)
						{
							tran.Complete();
							return bill;
						}
					}
					// Counted before the save below, so it reflects whether details existed before
					// this call.
					var isDtls = this.Query<IqcBillDetail>().Where(p => p.IqcBillId == bill.Id).Count() == 0;//明细为空为首次写入明细.
					SetInitStandardVer(bill, null, false);
					IqcBill nbill = GetBillDetail(bill) as IqcBill;
					ValueConfigValue config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
					// Adds empty value rows before the key-item marking and before the save.
					DealDtlsAndBuildValList(nbill, config);
					if (nbill.HasKeyInspItems)//@[IQC-0097]
					{
						nbill = UpdateDetailsIsKeyInspItems(nbill);
					}
					RepositoryFactory.Save(nbill);
					// Key-item info is updated only on the first write of details and only for
					// bills tied to a receive record.
					if (nbill.ReceiveRecordId != null && isDtls)
						UpdateKeyInspItemInfo(nbill);
					tran.Complete();
					return nbill;
				}
				catch
				{
					// Failures in a bill that was not auto-passed propagate and the transaction
					// rolls back. An auto-passed bill is saved as it stands and committed.
					if (!passStatus) throw;
					RepositoryFactory.Save(bill);
					tran.Complete();
					return bill;
				}
			}
		}

		/// <summary>
		/// 【IQC-0097】
		/// 当前检验单状态变更为[已检验]或更新检验结果时，调用此方法
		/// </summary>
		/// <param name="billId">待检检验单/待点检来料检验单</param>
		public virtual IqcBill WritingReportWithUpdateKeyInspItem(double billId)
		{
			// HasKeyInspItems is overwritten with the result of UpdateKeyInspItemInfo. That call
			// can run a second time when WritingReport already made it on a first detail write.
			IqcBill nbill = WritingReport(billId);
			nbill.HasKeyInspItems = UpdateKeyInspItemInfo(nbill);
			return nbill;
		}

		#region private methods
		/// <summary>
		/// IsEnable mirrors IsSuitable for every detail. Details tagged NotInspect get no value
		/// rows.
		/// </summary>
		private void DealDtlsAndBuildValList(BillBase qmsBill, ValueConfigValue config)
		{
			foreach (IqcBillDetail dtl in qmsBill.BillDetails)
			{
				//合格项需要重新计算检验结果
				if (dtl.IsSuitable) dtl.IsEnable = true;
				if (!dtl.IsSuitable) dtl.IsEnable = false;
				// Example: SamplingQty 5.7 truncates to 5, and with config.Qty 3 three blank
				// IqcValue rows are appended. Existing values are kept, and a null config.Qty
				// throws.
				if (dtl.CheckTag == CheckTag.NotInspect) continue;
				//确定检验值个数大小                
				dtl.ValueList.AddRange(BuildIqcValues(Math.Min((int)dtl.SamplingQty, config.Qty.Value)));
			}
		}

		private void ClearValue(IqcBill bill)
		{
			foreach (IqcBillDetail dtl in bill.DetailList)
			{
				// An empty ValueList also satisfies All, so such CheckSchedule details are cleared
				// too.
				if (dtl.ValueList.All(p => !p.CheckValue.HasValue) && dtl.CheckTag == CheckTag.CheckSchedule)
				{
					dtl.DefectQty = null;
					dtl.InspectionResult = null;
				}
			}
		}

		public virtual void SetSkipPeriod(IqcBill bill)
		{
			var result = AppRuntime.Service
				.Resolve<ItemInspCharacteristicsController>()
				.GetInspCharacteristics(bill.SupplierId, bill.ItemId);
			// Without inspection characteristics the bill is neither changed nor saved.
			if (result == null) return;

            // 检验员取配置
            var inspector = GetAutomaticPassInspector();

            // The inspector is fetched before branching, so a missing inspector setting throws
            // even when the bill would only be released.
            if (result.PeriodType == PeriodType.Day)
				SkipDays(bill, result, inspector);
			else
				SkipBatches(bill, result, inspector);
			RepositoryFactory.Save(bill);
		}

		//按天
		private void SkipDays(IqcBill bill, ItemInspCharacteristics result, Employee inspector)
		{
			// Starts a new period when none has begun or today is past begin plus IntervalPeriod
			// days. Example: begin on the 1st with interval 7 keeps skipping through the 8th and
			// releases on the 9th. With a begin date but no interval, every bill is skipped.
			if (result.InspectDateBegin == null || (result.IntervalPeriod != null && DateTime.Today > result.InspectDateBegin.Value.Date.AddDays((int)result.IntervalPeriod)))
			{
				// Restarting the period releases this bill for real inspection.
				result.InspectDateBegin = DateTime.Now;
				RepositoryFactory.Save(result);
				bill.InspectionStatus = InspectionStatus.Release;
			}
			else
			{
				UpdateIqcBillInspInfo(bill, inspector);
			}
		}

		//按批
		private void SkipBatches(IqcBill bill, ItemInspCharacteristics result, Employee inspector)
		{
			// Example with IntervalPeriod 3: batch 1 is released and the counter becomes 1.
			// Batches 2, 3 and 4 are auto-passed with counters 2, 3 and then reset to null. Batch
			// 5 is released again.
			if (result.SkipBatches == null)
			{
				result.SkipBatches = 1;
				RepositoryFactory.Save(result);
				bill.InspectionStatus = InspectionStatus.Release;
			}
			else
			{
				if (result.IntervalPeriod != null && result.SkipBatches < result.IntervalPeriod)
				{
					result.SkipBatches = result.SkipBatches + 1;
					RepositoryFactory.Save(result);
					UpdateIqcBillInspInfo(bill, inspector);
				}
				else
				{
					// Reaching the interval, or having no interval, still auto-passes this batch,
					// and the null counter makes the next batch a released one.
					result.SkipBatches = null;
					RepositoryFactory.Save(result);
					UpdateIqcBillInspInfo(bill, inspector);
				}
			}
		}

		/// <summary>
		/// Fills the bill as a full pass with PassQty equal to Qty and FailQty 0. Existing begin
		/// and end times are kept and only missing ones come from the database clock.
		/// </summary>
		private void UpdateIqcBillInspInfo(IqcBill bill, Employee inspector)
		{
			EntityRepository repository = bill.GetRepository() as EntityRepository;
			bill.InspectionStatus = InspectionStatus.Inspected;
			bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
			bill.InspectorId = inspector?.Id;
			bill.InspectDateBegin = bill.InspectDateBegin ?? repository.GetDbTime();
			bill.InspectDateEnd = bill.InspectDateEnd ?? repository.GetDbTime();
            bill.PassQty = bill.Qty;
            bill.FailQty = 0;
            if (bill.ReceiveRecordId != null || (bill.IqcChildBillList.Count > 0 && bill.IqcChildBillList.Any(p => p.ReceiveRecordId.HasValue)))
			{
				AppRuntime.Service.Resolve<IqcBillEventsController>().SubmitMethod(bill);
			}
            // Report data is prepared after the event, as in the other pass paths.
            PrepareDataForReport(bill);
		}

		#endregion

		/// <summary>
		/// A count of zero or less yields an empty list.
		/// </summary>
		private EntityList<IqcValue> BuildIqcValues(int num)
		{
			EntityList<IqcValue> list = new EntityList<IqcValue>();
			for (int i = 0; i < num; i++)
			{
				list.Add(new IqcValue());
			}
			return list;
		}
		#endregion

		#region [UI-1021]
		public virtual void MatchBillResult(IqcBill bill)
		{
			if (bill == null)
				throw new ArgumentNullException("bill");
			// Bills with a rejected reason keep their current result.
			if (!bill.RejectedReason.IsNullOrEmpty())
				return;

			//合并状态值为【已合并】的合并检验单不计算检验结果
			if (bill.MergeState == MergeState.Merged)
				return;
			//@[IQC-0032]根据来料检验项的检验结果计算来料检验单的检验结果
			#region @[IQC-0032]
			//获取配置服务
			var config = AppRuntime.Service
				.Resolve<ItemInspCharacteristicsController>()
				.GetInspCharacteristics(bill.SupplierId, bill.ItemId);

			// @[IQC-0062]跳检期内不计算检验结果
			if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection && config != null
				&& ((config.SkipBatches != null && config.SkipBatches <= config.IntervalPeriod)
				|| (config.InspectDateBegin != null && config.IntervalPeriod != null && DateTime.Now <= config.InspectDateBegin.Value.AddDays(config.IntervalPeriod.Value))))
			{
				// Within the skip window the header result is left as it is. The window is either
				// a batch counter not above the interval or the current time not past begin plus
				// the interval in days.
				return;
			}
			// With no details the header result is left unchanged.
			if (bill.DetailList.Count > 0)
			{
				// The header result is cleared when no detail has a result yet and at least one
				// detail is enabled. The bill must also be unmerged or not yet inspected. Finally,
				// it must be none of confirm-pass, free, factory or confirm inspection, unless it
				// is a recurring bill still in Release.
				if (bill.DetailList.All(p => p.InspectionResult == null) && bill.DetailList.Any(p => p.IsEnable == true)
					&& ((bill.MergeState == MergeState.NotMerge || (bill.MergeState != MergeState.NotMerge
					&& bill.InspectionStatus != InspectionStatus.Inspected)) &&
					(!(bill.IsConfirmPass || bill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree
					|| bill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection
					|| bill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection)
					|| (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection
					&& bill.InspectionStatus == InspectionStatus.Release))))
				{
					// 所有明细检验结果为空时，清空单头检验结果
					bill.InspectionResult = null;
					return;
				}
				// Disabled details are ignored, so an NG result on a disabled detail still yields
				// Pass.
				if (bill.DetailList.Any(f => f.IsEnable && f.InspectionResult == CYVIVO.Common.InspectionResult.NG))
				{
					bill.InspectionResult = CYVIVO.Common.InspectionResult.NG;
				}
				else
				{
					bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
				}
			}
			#endregion
		}

		#endregion

		#region 合单操作
		/// <summary>
		/// Returns every bill for the item regardless of status, and the list may be empty.
		/// </summary>
		public virtual EntityList<IqcBill> IqcBillHasItem(double itemId)
		{
			return this.Query<IqcBill>().Where(p => p.ItemId == itemId).ToList();
		}
		public virtual EntityList<IqcBill> IqcBillHasSupplier(double supplierId)
		{
			return this.Query<IqcBill>().Where(p => p.SupplierId == supplierId).ToList();
		}
		public virtual bool IqcBillHasInspectionMode(double modeId)
		{
			var bill = this.Query<IqcBill>();
			bill.Where(p => p.InspectionModeId == modeId);
			return bill.Count() > 0;
		}
		#endregion
		
	}
}
