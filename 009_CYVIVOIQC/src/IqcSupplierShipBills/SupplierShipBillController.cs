/*
 * Manages supplier shipment inspection bills: merging several bills into one master bill and
 * undoing that, preparing, saving and submitting inspection reports, deriving results, and
 * querying bills. A merge copies the first loaded source into a new master with summed quantity
 * and joined batch, PO and ASN numbers, then points each source at it through MasterBillId,
 * IsMerge and MergeState.Merge; the master itself carries MergeState.Add. Cancelling reverses
 * those fields, then deletes the master or shrinks it. Saving and submitting first merge the
 * caller's bill with its stored details and values through GetAllBillInfo, then push status,
 * inspector, dates and result from a master onto its child bills. Most writes run in transaction
 * scopes on the IQC connection, and helper calls open their own scopes inside the caller's.
 */
namespace CYVIVO.IQC.IqcSupplierShipBills
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Linq.Expressions;
	using CYVIVO;
	using CYVIVO.CSM.Suppliers;
	using CYVIVO.Common;
	using CYVIVO.Common.Configs;
	using CYVIVO.Common.Configs.CommonConfigs;
	using CYVIVO.Common.NumberRules;
	using CYVIVO.Core;
	using CYVIVO.Core.Common;
	using CYVIVO.Core.Inspections;
	using CYVIVO.Core.Items;
	using CYVIVO.DataAuth;
	using CYVIVO.Data;
	using CYVIVO.Data.Transaction;
	using CYVIVO.Defects;
	using CYVIVO.Defects.InspectionItems;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;
	using CYVIVO.IQC.Common;
	using CYVIVO.ManagedProperty;
	using CYVIVO.CSM;
	using CYVIVO.QMS;
	using CYVIVO.QMS.Common;
	using CYVIVO.QMS.Configs;
	using CYVIVO.QMS.Standards;
	using CYVIVO.Services;
	using AppRuntime = CYVIVO.AppRuntime;
	using StringExtension = System.StringExtension; //Don't remove (for string extension)
	using CYVIVO.Items;
	using CYVIVO.Items.Items;
	/// <summary>
	/// Keeps no fields of its own; all state lives in the bills passed in or loaded, and every
	/// public member is virtual.
	/// </summary>
	public class SupplierShipBillController : BillController
	{
		/// <summary>
		/// Loads the bills with the given ids, checks them with MergeValidate and builds a master
		/// bill with a fresh id and number from GetSupplierShipBillNo. The master is saved and the
		/// sources are linked to it in one transaction, and the new master is returned.
		/// </summary>
		public virtual SupplierShipBill MergeBill(List<double> ids)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			// Builds an Id-in-list filter from ids; with an empty ids list no filter is added.
			if (ids.Count > 0) queryer.Where(ExpressionEx.CreateContainsExpression<SupplierShipBill>(ids, "x", "Id"));
			EntityList<SupplierShipBill> sourceBills = queryer.ToList();
			// MergeValidate compares the first and last CreateDate, so it needs this ascending
			// order; the joined numbers below follow it too.
			List<SupplierShipBill> orderList = sourceBills.OrderBy(p => p.CreateDate).ToList();
			MergeValidate(orderList);
			SupplierShipBill newBill = new SupplierShipBill();
			// Clone takes the first bill in query order, not the earliest by date; GenerateId then
			// replaces the copied id so saving inserts a new row instead of touching the source.
			newBill.Clone(sourceBills.FirstOrDefault());
			newBill.GenerateId();
			newBill.No = GetSupplierShipBillNo();
			newBill.Qty = orderList.Sum(p => p.Qty);
			// Empty values are dropped and repeats kept once in first-seen order: batches "A", "",
			// "A", "B" in date order give "A,B". The PO and ASN numbers below are joined the same
			// way.
			newBill.BatchNo = string.Join(",", orderList.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
			// The single PO, ASN and ASN line ids are cleared because the master can cover several
			// of them; only the joined numbers stay.
			newBill.PoId = null;
			newBill.PoNo = string.Join(",", orderList.Where(p => p.PoNo.IsNotEmpty()).Select(p => p.PoNo).Distinct());
			newBill.AsnId = null;
			newBill.AsnNo = string.Join(",", orderList.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
			newBill.AsnDtlId = null;

			// The master is not a child itself, so IsMerge stays false, but MergeState.Add is what
			// the list queries match when merged bills are requested.
			newBill.IsMerge = false;
			// With both standard ids cleared, WritingReport skips its early branch for the master
			// and resolves standards again through SetInitStandardVer.
			newBill.ItemStandardId = null;        //物料检验标准
			newBill.CategoryStandardId = null;    //品质分类检验标准
			newBill.ProductStandardVer = null;   //物料检验标准版本
			newBill.CategoryStandardVer = null;  //品质分类检验标准版本
			newBill.InspectionStatus = InspectionStatus.UnChecked;
			newBill.MergeState = MergeState.Add;

			// Marking the bill New makes Save insert it.
			newBill.PersistenceStatus = PersistenceStatus.New;
			// If MergeMethod throws, Complete is never reached and the master insert rolls back
			// with the child updates.
			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				RepositoryFactory.Save(newBill);
				MergeMethod(orderList, newBill);
				tx.Complete();
			}
			return newBill;
		}

		/// <summary>
		/// Links every bill in data to tempEntity, which must already have its id, by setting
		/// MasterBillId, IsMerge and MergeState.Merge, and saves each one. An empty list saves
		/// nothing.
		/// </summary>
		public virtual void MergeMethod(List<SupplierShipBill> data, SupplierShipBill tempEntity)
		{

			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
				IsolationLevel.Unspecified))
			{
				foreach (SupplierShipBill r in data)
				{
					r.MasterBillId = tempEntity.Id;
					r.IsMerge = true;
					r.MergeState = MergeState.Merge;
					RepositoryFactory.Save(r);
				}
				tx.Complete();
			}
		}

		/// <summary>
		/// Undoes whole merges; each bill in data is treated as a master. Every child of each
		/// master is reset to unmerged and UnChecked with no result, and the master is deleted.
		/// </summary>
		public virtual void CancelMergeMethod(List<SupplierShipBill> data)
		{

			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
				IsolationLevel.Unspecified))
			{
				// If any bill in data has a MasterBillId, none are processed, yet the scope still
				// completes with no changes.
				if (data.All(p => !p.MasterBillId.HasValue))
				{
					foreach (SupplierShipBill sib in data)
					{
						EntityList<SupplierShipBill> childBils = GetChildBills(sib.Id);
						childBils.ForEach(p =>
						{
							p.MasterBillId = null;
							p.IsMerge = false;
							p.MergeState = MergeState.None;
							p.InspectionResult = null;
							p.InspectionStatus = InspectionStatus.UnChecked;
						});
						// The master's deletion and its children's updates are saved in the same
						// transaction, so neither is kept without the other.
						sib.PersistenceStatus = PersistenceStatus.Deleted;
						RepositoryFactory.Save(sib);
						RepositoryFactory.Save(childBils);
					}

				}
				tx.Complete();
			}
		}

		/// <summary>
		/// Detaches one child, which must have a MasterBillId, from its master and resets it to
		/// unmerged and UnChecked. The master is then either deleted or recalculated from the
		/// children that are left.
		/// </summary>
		public virtual void CancelMergeMethod(SupplierShipBill bill)
		{

			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
				IsolationLevel.Unspecified))
			{
				double? masterBillId = bill.MasterBillId;
				SupplierShipBill masterBill = RF.GetById<SupplierShipBill>(masterBillId);
				bill.IsMerge = false;
				bill.MasterBillId = null;
				bill.MergeState = MergeState.None;
				bill.InspectionResult = null;
				bill.InspectionStatus = InspectionStatus.UnChecked;
				RepositoryFactory.Save(bill);
				// Read after the detached bill has been saved in this transaction, so the count
				// covers only the children still linked.
				EntityList<SupplierShipBill> childBills = GetChildBills(masterBill.Id);
				// A master with children A and B: detaching A leaves [B], count 1, so B is freed
				// too and the master is deleted. With A, B and C, two remain and the master is
				// updated instead.
				if (childBills.Count <= 1)
				{
					childBills.ForEach(p =>
					{
						p.MasterBillId = null;
						p.IsMerge = false;
						p.MergeState = MergeState.None;
						p.InspectionResult = null;
						p.InspectionStatus = InspectionStatus.UnChecked;
					});
					masterBill.PersistenceStatus = PersistenceStatus.Deleted;
					RepositoryFactory.Save(childBills);
				}
				else
				{
					// Quantity drops by the detached bill's Qty alone, while the joined numbers
					// are rebuilt from the remaining children.
					masterBill.Qty = masterBill.Qty - bill.Qty;
					masterBill.AsnNo = string.Join(",",
						childBills.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
					masterBill.BatchNo = string.Join(",",
						childBills.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
					masterBill.PoNo = string.Join(",",
						childBills.Where(p => p.PoNo.IsNotEmpty()).Select(p => p.PoNo).Distinct());
				}
				// Writes either the deletion or the recalculated master, depending on the branch
				// taken.
				RepositoryFactory.Save(masterBill);
				tx.Complete();
			}
		}

		/// <summary>
		/// Prepares a bill for entering results. A bill that already has a standard and has started
		/// inspection is returned as is. Otherwise standard versions are resolved again, status
		/// goes back to UnChecked, details are rebuilt through GetBillDetail and blank value rows
		/// are added, all saved in one transaction.
		/// </summary>
		public virtual SupplierShipBill WritingReport(double billId)
		{
			SupplierShipBill suppBill;
			SupplierShipBill bill;
			ValueConfigValue config;
			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
				IsolationLevel.Unspecified))
			{
				suppBill = GetById<SupplierShipBill>(billId);
				// Value-checked details with no entered value lose their defect count and result.
				// On the early return the scope ends without Complete, so these changes exist only
				// on the returned object.
				if (suppBill.ItemStandardId != null || suppBill.CategoryStandardId != null)
				{
					foreach (SupplierShipBillDetail detail in suppBill.DetailList)
					{
						if (detail.ValueList.All(p => p.CheckValue == null)
							&& detail.CheckTag == CheckTag.CheckValue)
						{
							detail.DefectQty = null;
							detail.InspectionResult = null;
						}
					}
					// A bill with a standard that is still UnChecked falls through and is rebuilt.
					if (suppBill.InspectionStatus != InspectionStatus.UnChecked)
					{
						return suppBill;
					}
				}

				SetInitStandardVer(suppBill);
				suppBill.InspectionStatus = InspectionStatus.UnChecked;
				bill = GetBillDetail(suppBill) as SupplierShipBill;
				config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(SupplierShipBill));
				foreach (SupplierShipBillDetail detail in bill.DetailList)
				{
					// IsEnable simply mirrors IsSuitable.
					if (detail.IsSuitable) detail.IsEnable = true;
					if (!detail.IsSuitable) detail.IsEnable = false;
					// Details checked by defect get no value rows.
					if (detail.CheckTag == CheckTag.CheckDefect) continue;
					// Row count is the smaller of the truncated SamplingQty and the configured
					// Qty: sampling 50 with config 5 gives 5 rows, sampling 3 gives 3.
					detail.ValueList.AddRange(
						BuildSupplierShipValues(Math.Min((int)detail.SamplingQty, config.Qty.Value)));
				}
				RepositoryFactory.Save(bill);

				tx.Complete();
			}

			return bill;
		}

		/// <summary>
		/// Completes inspection. GetAllBillInfo first merges the bill with stored data, then the
		/// bill is stamped and saved, its result is copied to child bills and defect rows are
		/// written. If a ValidationException is raised anywhere in that chain, the in-memory bill
		/// goes back to Checking and the error is rethrown; the transaction is not completed, so
		/// nothing is written.
		/// </summary>
		public virtual SupplierShipBill Sumbit(SupplierShipBill bill)
		{
			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
				IsolationLevel.Unspecified))
			{
				try
				{
					EntityRepository eps = bill.GetRepository() as EntityRepository;
					bill = GetAllBillInfo(bill);
					// Keeps the start time SaveReport set on the first save; both times come from
					// the database clock, not the local machine.
					if (bill.InspectDateBegin == null) bill.InspectDateBegin = eps.GetDbTime();
					bill.InspectionStatus = InspectionStatus.InspectCompleted;
					bill.InspectDateEnd = eps.GetDbTime();
					bill.InspectorId = AppRuntime.IdentityId;
					RecordRuleStage(bill);
                    

                    foreach (var d in bill.DetailList)
					{
						foreach (SupplierShipValue value in d.ValueList)
						{
							// Existing value rows are forced to Modified so Save writes all of
							// them, including rows GetAllBillInfo brought in from the database
							// unchanged; new rows keep New.
							if (value.PersistenceStatus != PersistenceStatus.New)
								value.PersistenceStatus = PersistenceStatus.Modified;
						}
					}
					RepositoryFactory.Save(bill);
					// Runs after the save so children get the final result and InspectDateEnd.
					SubmitChildrenValue(bill);
					// Needs InspectDateEnd, set above, to date the defect rows.
					RecordDefectsToDetails(bill);
					bill.NotifyAllPropertiesChanged();
					tx.Complete();
				}
				catch (Exception ex)
				{
					// GetBaseException unwraps nested exceptions, so a validation error wrapped by
					// another layer still resets the status.
					if (ex.GetBaseException() is ValidationException)
					{
						bill.InspectionStatus = InspectionStatus.Checking;
					}
					throw;
				}

				return bill;
			}
		}

		/// <summary>
		/// For each detail whose DefectCodes holds comma-separated defect ids, saves one
		/// DefectsInSupShipBillDtls row per id. Each row is stamped with the year, month, day, week
		/// and date of InspectDateEnd and the bill, item, supplier and detail ids. For example,
		/// "12,15" gives two rows with DefectId 12 and 15, and a repeated id gives repeated rows.
		/// </summary>
		private void RecordDefectsToDetails(SupplierShipBill bill)
		{
			foreach (SupplierShipBillDetail detail in bill.DetailList)
			{
				if (!detail.DefectCodes.IsNotEmpty()) continue;
				int billYear = bill.InspectDateEnd.Value.Year;
				int billMonth = bill.InspectDateEnd.Value.Month;
				int billDay = bill.InspectDateEnd.Value.Day;
				int billWeek = GetWeekOfYear(bill.InspectDateEnd.Value);
				DateTime inspectDate = bill.InspectDateEnd.Value.Date;
				foreach (string item in detail.DefectCodes.Split(','))
				{

					double defectId = Convert.ToDouble(item);
					DefectsInSupShipBillDtls defectsInSupShipBill = new DefectsInSupShipBillDtls();
					defectsInSupShipBill.GenerateId();
					defectsInSupShipBill.Year = billYear;
					defectsInSupShipBill.Month = billMonth;
					defectsInSupShipBill.Day = billDay;
					defectsInSupShipBill.Week = billWeek;
					defectsInSupShipBill.InspectionDate = inspectDate;
					defectsInSupShipBill.BillId = bill.Id;
					defectsInSupShipBill.ItemId = bill.ItemId;
					defectsInSupShipBill.SupplierId = bill.SupplierId;
					defectsInSupShipBill.BillDetailId = detail.Id;
					defectsInSupShipBill.DefectId = defectId;
					RepositoryFactory.Save(defectsInSupShipBill);
				}
			}
		}

		/// <summary>
		/// Returns every bill of one supplier, unpaged and unordered; the two queries below do the
		/// same for an item and an inspection mode.
		/// </summary>
		public virtual EntityList<SupplierShipBill> GetSupplierShipBySupId(double supplierId)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			queryer.Where(p => p.SupplierId == supplierId);
			return queryer.ToList();
		}

		public virtual EntityList<SupplierShipBill> SupplierShipBillByItemId(double itemId)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			queryer.Where(p => p.ItemId == itemId);
			return queryer.ToList();
		}

		public virtual EntityList<SupplierShipBill> SupplierShipBillByInspModeId(double inspModeId)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			queryer.Where(p => p.InspectionModeId == inspModeId);
			return queryer.ToList();
		}

		/// <summary>
		/// Lists receiver bills. Every non-empty criterion is ANDed onto the filter. By default
		/// merged children are hidden, so only masters and unmerged bills appear. A null criteria
		/// lists all bills; paging comes from info, and view properties are loaded eagerly.
		/// </summary>
		public virtual EntityList<ReceiverSupShipBill> GetSupplierShipBills(ReceiverSubShipBillCriteria criteria = null, PagingInfo info = null)
		{
			IEntityQueryer<ReceiverSupShipBill> queryer = Query<ReceiverSupShipBill>();
			if (criteria != null)
			{
				bool expandMerged = false;
				Expression<Func<ReceiverSupShipBill, bool>> andExp = null;
				if (criteria.No.IsNotEmpty()) andExp = andExp.And(p => p.No.Contains(criteria.No));
				if (criteria.AsnNo.IsNotEmpty()) andExp = andExp.And(p => p.AsnNo.Contains(criteria.AsnNo));
				if (criteria.PoNo.IsNotEmpty()) andExp = andExp.And(p => p.PoNo.Contains(criteria.PoNo));
				if (criteria.ItemId != null) andExp = andExp.And(p => p.ItemId == criteria.ItemId);
				if (criteria.InspectionStatus != null)
					andExp = andExp.And(p => (int?)p.InspectionStatus == (int?)criteria.InspectionStatus);
				if (criteria.InspectionResult != null)
					andExp = andExp.And(p => (int?)p.InspectionResult == (int?)criteria.InspectionResult);
				if (criteria.CreateDate.BeginValue != null)
					andExp = andExp.And(p => p.CreateDate >= criteria.CreateDate.BeginValue);
				if (criteria.CreateDate.EndValue != null)
					andExp = andExp.And(p => p.CreateDate <= criteria.CreateDate.EndValue);
				// Asking for Merge matches stored MergeState.Add, the value masters carry, and
				// None matches bills never merged.
				if (criteria.MergeState != null)
				{
					if (criteria.MergeState == MergeState.None)
						andExp = andExp.And(p => (int)p.MergeState == (int)MergeState.None);
					if (criteria.MergeState == MergeState.Merge)
						andExp = andExp.And(p => (int)p.MergeState == (int)MergeState.Add);
				}
				// When no number is searched and merged bills are not requested, children are
				// filtered out here; otherwise the expansion below handles them.
				if (criteria.No.IsNullOrEmpty() && criteria.MergeState != MergeState.Merge)
				{
					andExp = andExp.And(p => p.IsMerge == false);
				}
				else expandMerged = true;

				if (criteria.SupplierId != null) andExp = andExp.And(p => p.SupplierId == criteria.SupplierId);
				if (criteria.SupplierCode.IsNotEmpty()) andExp = andExp.And(p => p.Supplier.Code.Contains(criteria.SupplierCode));

				//Merge 
				if (expandMerged)
				{
					IEntityQueryer<ReceiverSupShipBill> q = Query<ReceiverSupShipBill>().Where(andExp);
					IList<double> idList = q.Where(p => p.IsMerge == true).Select(p => p.MasterBillId).Distinct().ToList<double>();
					andExp = andExp.And(p => p.IsMerge == false);
					andExp = andExp.Or(p => idList.Contains(p.Id));
				}
				queryer.Where(andExp);
			}
			// Ordering is applied only when the criteria carries order entries.
			if (criteria != null && criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
			{
				queryer.OrderBy(criteria.OrderInfoList);
			}
			return queryer.ToList(info,
				new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// Same filtering and merge expansion as the receiver overload, but always limited to
		/// suppliers linked to the current user; the masters' OR clause is added only when at least
		/// one master id is found.
		/// </summary>
		public virtual EntityList<SupplierShipBill> GetSupplierShipBills(SupplierShipBillCriteria criteria = null, PagingInfo info = null)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			if (criteria != null)
			{
				bool expandMerged = false;
				Expression<Func<SupplierShipBill, bool>> andExp = null;
				// The supplier limit goes first, so it also restricts the child lookup used in the
				// merge expansion.
				andExp = MakeSupplierShipBillExpression(andExp);
				if (criteria.SupplierCode.IsNotEmpty())
				{
					andExp = andExp.And(p => p.Supplier.Code.Contains(criteria.SupplierCode));
				}

				if (criteria.No.IsNotEmpty()) andExp = andExp.And(p => p.No.Contains(criteria.No));
				if (criteria.AsnNo.IsNotEmpty()) andExp = andExp.And(p => p.AsnNo.Contains(criteria.AsnNo));
				if (criteria.PoNo.IsNotEmpty()) andExp = andExp.And(p => p.PoNo.Contains(criteria.PoNo));
				if (criteria.ItemId != null) andExp = andExp.And(p => p.ItemId == criteria.ItemId);
				if (criteria.InspectionStatus != null)
					andExp = andExp.And(p => (int?)p.InspectionStatus == (int?)criteria.InspectionStatus);
				if (criteria.InspectionResult != null)
					andExp = andExp.And(p => (int?)p.InspectionResult == (int?)criteria.InspectionResult);
				if (criteria.CreateDate.BeginValue != null)
					andExp = andExp.And(p => p.CreateDate >= criteria.CreateDate.BeginValue);
				if (criteria.CreateDate.EndValue != null)
					andExp = andExp.And(p => p.CreateDate <= criteria.CreateDate.EndValue);
				if (criteria.MergeState != null)
				{
					if (criteria.MergeState == MergeState.None)
						andExp = andExp.And(p => (int)p.MergeState == (int)MergeState.None);
					if (criteria.MergeState == MergeState.Merge)
						andExp = andExp.And(p => (int)p.MergeState == (int)MergeState.Add);
				}
				if (criteria.No.IsNullOrEmpty() && criteria.MergeState != MergeState.Merge)
				{
					andExp = andExp.And(p => p.IsMerge == false);
				}
				else expandMerged = true;

				if (criteria.SupplierId != null)andExp = andExp.And(p => p.SupplierId == criteria.SupplierId);
				

				//Merge 
				if (expandMerged)
				{
					IEntityQueryer<SupplierShipBill> q = Query<SupplierShipBill>().Where(andExp);
					IList<double> idList = q.Where(p => p.IsMerge == true).Select(p => p.MasterBillId).Distinct().ToList<double>();
					List<double> sortIdList = new List<double>(idList);
					sortIdList.Sort();
					andExp = andExp.And(p => p.IsMerge == false);
					if (sortIdList.Count > 0)
						andExp = andExp.Or(ExpressionEx.CreateContainsExpression<SupplierShipBill>(sortIdList, "x", "Id"));
				}
				queryer.Where(andExp);
			}
			if (criteria != null && criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
			{
				queryer.OrderBy(criteria.OrderInfoList);
			}
			EntityList<SupplierShipBill> result = queryer.ToList(info,new EagerLoadOptions().LoadWithViewProperty());
			return result;
		}

		//该方法只用来查询当前用户关联供应商的来料检验单
		private Expression<Func<SupplierShipBill, bool>> MakeSupplierShipBillExpression(Expression<Func<SupplierShipBill, bool>> exp)
		{
			//用户关联的供应商
			SupplierController supplierController = AppRuntime.Service.Resolve<SupplierController>();
			// A user linked to no supplier gets a validation error rather than an empty list.
			EntityList<Supplier> suppliers = supplierController.GetSuppliers(AppRuntime.IdentityId, null);
			if (suppliers.Count < 1) throw new Domain.Validation.ValidationException("当前用户未与任何供应商关联，请联系管理员。");
			// Their ids become an ANDed SupplierId-in-list clause, so only bills of these
			// suppliers pass.
			List<double> listIds = suppliers.Select(p => p.Id).ToList();
			//仅仅只能查看本身供应商的
			if (listIds.Count > 0) exp = exp.And(ExpressionEx.CreateContainsExpression<SupplierShipBill>(listIds, "x", "SupplierId"));
			return exp;
		}

		/// <summary>
		/// Reads the numbering config for SupplierShipBill and throws a validation error when it or
		/// its rule is missing. Otherwise it generates one segment from the rule and returns the
		/// first, or null if none comes back.
		/// </summary>
		public virtual string GetSupplierShipBillNo()
		{
			NoConfigValue config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(),
				typeof(SupplierShipBill));
			if (config == null || config.BacodeRule == null)
				throw new ValidationException("未找到供应商出货检验单生成规则,请检查规则配置".L10N());
			return AppRuntime.Service.Resolve<NumberRuleController>()
				.GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
		}

		/// <summary>
		/// Children are the bills whose MasterBillId equals id; pageInfo is optional.
		/// </summary>
		public virtual EntityList<SupplierShipBill> GetChildBills(double id, PagingInfo pageInfo = null)
		{
			IEntityQueryer<SupplierShipBill> queryer = Query<SupplierShipBill>();
			queryer.Where(p => p.MasterBillId == id);
			return queryer.ToList(pageInfo);
		}

		/// <summary>
		/// Expects dataList sorted by CreateDate ascending. Only calendar dates count: with
		/// mergeDays 3, a first bill on day 1 at 23:00 and a last on day 4 at 01:00 are 3 days
		/// apart and pass, while day 5 fails. Then every bill must share batch, item, supplier and
		/// inspection mode.
		/// </summary>
		public virtual void MergeValidate(List<SupplierShipBill> dataList)
		{
			int mergeDays = AppRuntime.Service.Resolve<BillBaseController>().GetMergeBillsDays(typeof(SupplierShipBill));
			if (dataList.LastOrDefault().CreateDate.Date - dataList.FirstOrDefault().CreateDate.Date > new TimeSpan(mergeDays, 0, 0, 0))
				throw new ValidationException("合并的单据跨越天数不能大于{0}天".L10nFormat(mergeDays));
			// Anonymous types compare by value in Distinct, so more than one entry means at least
			// two bills differ in one of these fields.
			var checkMergeList =
				dataList.Select(
					p =>
						new { p.BatchNo, p.ItemId, p.SupplierId,
							p.InspectionModeId }).Distinct().ToList();
			if (checkMergeList.Count > 1)
				throw new ValidationException("同供应商同物料的在不同检验方式或者不同批次时，不可合并检验单进行检验".L10N());
		}

		/// <summary>
		/// Copies the master's result and end date to every child, marks it completed with the
		/// current user as inspector and saves each child separately.
		/// </summary>
		public virtual void SubmitChildrenValue(SupplierShipBill supShipBill)
		{
			EntityList<SupplierShipBill> childBills = GetChildBills(supShipBill.Id);
			foreach (SupplierShipBill subShipBill in childBills)
			{
				subShipBill.InspectionResult = supShipBill.InspectionResult;
				subShipBill.InspectionStatus = InspectionStatus.InspectCompleted;
				subShipBill.InspectDateEnd = supShipBill.InspectDateEnd;
				subShipBill.InspectorId = AppRuntime.IdentityId;
				RepositoryFactory.Save(subShipBill);
			}
		}

		/// <summary>
		/// Copies status, inspector and start date only to children still UnChecked, so children
		/// already started keep their values; all children are saved as one list.
		/// </summary>
		public virtual void SaveChildrenValue(SupplierShipBill bill)
		{
			EntityList<SupplierShipBill> childBills = GetChildBills(bill.Id);
			if (childBills.Count <= 0) return;
			foreach (SupplierShipBill subShipBill in childBills)
			{
				if (subShipBill.InspectionStatus != InspectionStatus.UnChecked) continue;
				subShipBill.InspectionStatus = bill.InspectionStatus;
				subShipBill.InspectorId = bill.InspectorId;
				subShipBill.InspectDateBegin = bill.InspectDateBegin;
			}
			RepositoryFactory.Save(childBills);
		}

		/// <summary>
		/// Returns num empty value rows; zero or a negative num gives an empty list.
		/// </summary>
		private EntityList<SupplierShipValue> BuildSupplierShipValues(int num)
		{
			EntityList<SupplierShipValue> values = new EntityList<SupplierShipValue>();
			for (int i = 0; i < num; i++)
			{
				SupplierShipValue value = new SupplierShipValue();
				values.Add(value);
			}
			return values;
		}

		/// <summary>
		/// Derives a bill's result from its details and leaves child bills untouched. With detail
		/// rows: the result is null when every detail result is null and at least one detail is
		/// enabled. Otherwise it is NG if any enabled detail is NG, else OK. Details [enabled OK,
		/// disabled NG] give OK, and a bill with no details keeps its result.
		/// </summary>
		[IgnoreProxy]
		public virtual void MatchBillResult(SupplierShipBill bill)
		{
			if (bill == null) throw new ArgumentNullException("bill");
			if (bill.MergeState == MergeState.Merge) return;
			if (bill.DetailList.Count > 0)
			{
				if (bill.MasterBillId != null && bill.IsMerge) return;
				//如果所有的明细投入结果为空则单据检验结果为空
				bool isAllNull = bill.DetailList.All(p => p.InspectionResult == null);
				bool isAllEnable = bill.DetailList.Any(p => p.IsEnable == true);
				if (isAllNull && isAllEnable) bill.InspectionResult = null;
				//否则只要不合格，则单据不合格，不是不合格就是合格
				else if (bill.DetailList.Any(f => f.IsEnable && f.InspectionResult == InspectionResult.NG))
					bill.InspectionResult = InspectionResult.NG;
				else
					bill.InspectionResult = InspectionResult.OK;
			}
		}

		/// <summary>
		/// Sets a detail's result from its defect count. Value-checked details first recount
		/// DefectQty from their value rows, through the helper chosen by which limits are set. With
		/// Ac 1 and Re 2, a count of 0 or 1 is OK and 2 or more is NG. With Ac 1 and Re 3, a count
		/// of 2 leaves the result null.
		/// </summary>
		[IgnoreProxy]
		public virtual void MatchInspectionResult(SupplierShipBillDetail detail)
		{
			if (detail == null) throw new ArgumentNullException("detail");

			// Runs before the recount, against the stored DefectQty; disabled details stop after
			// this step.
			if (detail.DefectQty == null) detail.InspectionResult = null;
			if (!detail.IsEnable) return;
			if (detail.CheckTag == CheckTag.CheckValue)
			{
				bool hasLowLimit = detail.LimitLow != null;
				CompareType? limitLowCompareValue = detail.LimitLowCompare;
				bool hasMaxLimit = detail.LimitMax != null;
				CompareType? limitMaxCompareValue = detail.LimitMaxCompare;
				if (hasLowLimit && hasMaxLimit) CalDefectQty(detail, limitLowCompareValue, limitMaxCompareValue);
				else if (hasLowLimit && !hasMaxLimit) CalDefectQty(detail, limitLowCompareValue);
				else if (!hasLowLimit && hasMaxLimit) CalculateDefectQty(detail, limitMaxCompareValue);
			}

			// A null DefectQty makes every lifted comparison false, so the result stays null.
			if (detail.DefectQty >= detail.Re)
				detail.InspectionResult = InspectionResult.NG;
			else if (detail.DefectQty <= detail.Ac)
				detail.InspectionResult = InspectionResult.OK;
			else if (detail.DefectQty > detail.Ac && detail.DefectQty < detail.Re)
				detail.InspectionResult = null;
		}

		/// <summary>
		/// Upper limit only. If all values are empty, DefectQty becomes null; otherwise it counts
		/// values above the limit, and empty values never count. With LimitMax 10 and values 9, 10,
		/// 11, empty: GreaterThan gives 1, GreaterThanOrEqual gives 2. Any other compare type
		/// leaves DefectQty as it was.
		/// </summary>
		private void CalculateDefectQty(SupplierShipBillDetail detail, CompareType? limitMaxCompareValue)
		{
			if (detail.ValueList.All(p => p.CheckValue == null))
				detail.DefectQty = null;
			else if (limitMaxCompareValue == CompareType.GreaterThanOrEqual)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue >= f.SupplierShipBillDetail.LimitMax);
			else if (limitMaxCompareValue == CompareType.GreaterThan)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue > f.SupplierShipBillDetail.LimitMax);
		}

		/// <summary>
		/// Lower limit only, mirroring the upper case: with LimitLow 5 and values 4, 5, 6, LessThan
		/// gives 1 and LessThanOrEqual gives 2. Other compare types leave DefectQty unchanged.
		/// </summary>
		private void CalDefectQty(SupplierShipBillDetail detail, CompareType? limitLowCompareValue)
		{
			if (detail.ValueList.All(p => p.CheckValue == null))
				detail.DefectQty = null;
			else if (limitLowCompareValue == CompareType.LessThanOrEqual)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SupplierShipBillDetail.LimitLow);
			else if (limitLowCompareValue == CompareType.LessThan)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SupplierShipBillDetail.LimitLow);
		}

		/// <summary>
		/// Both limits: a value outside either bound counts once, for each of the four compare
		/// combinations. With LimitLow 5 LessThan, LimitMax 10 GreaterThan and values 4, 7, 11, the
		/// count is 2. Unmatched combinations leave DefectQty unchanged.
		/// </summary>
		private void CalDefectQty(SupplierShipBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
		{
			if (detail.ValueList.All(p => p.CheckValue == null))
				detail.DefectQty = null;
			else if (limitLowCompareValue == CompareType.LessThan && limitMaxCompareValue == CompareType.GreaterThan)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SupplierShipBillDetail.LimitLow || f.CheckValue > f.SupplierShipBillDetail.LimitMax);
			else if (limitLowCompareValue == CompareType.LessThanOrEqual && limitMaxCompareValue == CompareType.GreaterThanOrEqual)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SupplierShipBillDetail.LimitLow || f.CheckValue >= f.SupplierShipBillDetail.LimitMax);
			else if (limitLowCompareValue == CompareType.LessThanOrEqual && limitMaxCompareValue == CompareType.GreaterThan)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SupplierShipBillDetail.LimitLow || f.CheckValue > f.SupplierShipBillDetail.LimitMax);
			else if (limitLowCompareValue == CompareType.LessThan && limitMaxCompareValue == CompareType.GreaterThanOrEqual)
				detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SupplierShipBillDetail.LimitLow || f.CheckValue >= f.SupplierShipBillDetail.LimitMax);
		}

		/// <summary>
		/// Switches a bill to the chosen standard versions and rebuilds its details, with no
		/// transaction scope of its own. A stored bill that is already completed is rejected. The
		/// item and category standard ids are looked up again, becoming null when none is found,
		/// and details are regenerated with numbered blank value rows before saving.
		/// </summary>
		public virtual SupplierShipBill ChangeAllStandardVersion(SupplierShipBill supShipBill)
		{
			SupplierShipBill bill = RF.GetById<SupplierShipBill>(supShipBill.Id) as SupplierShipBill;
			if (bill != null && bill.InspectionStatus == InspectionStatus.InspectCompleted)
			{
				throw new ValidationException("该单据已被提交，请退出");
			}
			StandardsController standardsController = AppRuntime.Service.Resolve<StandardsController>();
			supShipBill.ItemStandardId = standardsController.GetItemInspStandards(InspectionType.IQC, supShipBill.ItemId,
				supShipBill.ProductStandardVer, null).FirstOrDefault()?.Id;

			//下面更换品质检验标准
			ItemCategoryRelation qualityCategory =
				AppRuntime.Service.Resolve<ItemController>()
					.GetQualityCategory(supShipBill.ItemId, CategoryType.QualityCategory);
			// Without a quality category the method returns null when the bill's Item isn't
			// loaded, and otherwise throws naming the item's code and name.
			if (qualityCategory == null || qualityCategory.ItemCategory == null)
			{
				if (supShipBill.Item == null) return null;
				throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(supShipBill.Item.Code, supShipBill.Item.Name));
			}
			supShipBill.CategoryStandardId = standardsController.GetCategoryInspStandards(
				qualityCategory.ItemCategoryId.Value, InspectionType.IQC, supShipBill.CategoryStandardVer, null)
				.FirstOrDefault()
				?.Id;
			supShipBill.DetailList.ForEach(p => p.ValueList.Clear());
			supShipBill.DetailList.Clear();

			IEnumerable<SupplierShipBillDetail> regeneratedDetails =
				GetBillDetail(supShipBill).BillDetails.OfType<SupplierShipBillDetail>();
			// After the Clear above, this adds the regenerated details only if GetBillDetail did
			// not already fill the bill's own list, so none are added twice.
			if (supShipBill.DetailList.Count == 0) supShipBill.DetailList.AddRange(regeneratedDetails);

			ValueConfigValue config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(),
				typeof(SupplierShipBill));
			foreach (SupplierShipBillDetail detail in supShipBill.BillDetails)
			{
				// Numbering restarts for each detail, so three new rows get Index 1, 2, 3.
				int index = 1;
				if (detail.IsSuitable) detail.IsEnable = true;
				if (!detail.IsSuitable) detail.IsEnable = false;
				if (detail.CheckTag == CheckTag.CheckDefect) continue;
				detail.ValueList.AddRange(
					BuildSupplierShipValues(Math.Min((int)detail.SamplingQty, config.Qty.Value)));
				detail.ValueList.ForEach(a => a.Index = index++);
			}
			RepositoryFactory.Save(supShipBill);
			return supShipBill;
		}

		/// <summary>
		/// Merges the caller's bill with its stored copy, whose details and values are eagerly
		/// loaded, and returns the same object; if no stored copy exists, the input is returned
		/// unchanged. Stored value rows of value-checked details, and stored details, are added
		/// when the caller lacks them and has not deleted them. Items found in a DeletedList stay
		/// deleted.
		/// </summary>
		public virtual SupplierShipBill GetAllBillInfo(SupplierShipBill bill)
		{
			SupplierShipBill databaseBill =
				RF.GetById<SupplierShipBill>(bill.Id,
					new EagerLoadOptions()
						.LoadWith(SupplierShipBill.DetailListProperty)
						.LoadWith(SupplierShipBillDetail.ValueListProperty)) as SupplierShipBill;
			if (databaseBill == null) return bill;
			foreach (SupplierShipBillDetail billDetail in bill.DetailList)
			{
				if (billDetail.CheckTag != CheckTag.CheckValue) continue;
				SupplierShipBillDetail tempDetail =
					databaseBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
				if (tempDetail != null)
				{
					foreach (SupplierShipValue srcValue in tempDetail.ValueList)
					{
						// A stored value with Id 0 makes the method throw ArgumentNullException.
						if (srcValue.Id == 0) throw new ArgumentNullException("{0}数据参数不能为空".FormatArgs("Id"));
						if (billDetail.ValueList.All(p => p.Id != srcValue.Id) &&
								billDetail.ValueList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != srcValue.Id))
						{
							billDetail.ValueList.Add(srcValue);
						}
					}
				}
				//重新计算index
				List<SupplierShipValue> sortList = billDetail.ValueList.ToList();
				// Rows are renumbered by their current Index: 2, 5, 9 become 1, 2, 3. Details
				// skipped by the CheckTag test above keep their numbering.
				sortList.Sort((x, y) => x.Index.CompareTo(y.Index));
				for (int i = 0; i < sortList.Count; i++)
				{
					sortList[i].Index = i + 1;
				}
			}
			foreach (SupplierShipBillDetail srcDetail in databaseBill.DetailList)
			{
				if (bill.DetailList.All(p => p.Id != srcDetail.Id) && bill.DetailList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != srcDetail.Id))
				{
					bill.DetailList.Add(srcDetail);
				}
			}
			return bill;
		}

		/// <summary>
		/// Loads every defect referenced by the details in one call. For each detail with
		/// DefectCodes it sets JoinDefectCodes and JoinDefectCodeDescriptions, in list order, from
		/// the defects it finds. For "7,9" where only defect 7 exists, only 7's code and
		/// description appear. The same detail objects are returned in a new list.
		/// </summary>
		private EntityList<SupplierShipBillDetail> GetDetailList(List<SupplierShipBillDetail> list)
		{
			EntityList<SupplierShipBillDetail> newlist = new EntityList<SupplierShipBillDetail>();
			List<double> defectIds = GetDefectIds(list);
			EntityList<Defect> defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
			foreach (var item in list)
			{
				if (!item.DefectCodes.IsNullOrEmpty())
				{
					List<string> codes = new List<string>();
					codes.AddRange(item.DefectCodes.Split(','));
					// Ids match by comparing each defect's Id as text with the code text. The
					// query is deferred and runs once for each Join below.
					var stringList = from p in codes
									 let defect = defects.FirstOrDefault(k => k.Id.ToString() == p)
									 where defect != null
									 select defect;
					item.JoinDefectCodes = string.Join(",", stringList.Select(p => p.Code));
					item.JoinDefectCodeDescriptions = string.Join(",", stringList.Select(p => p.Description));
				}
				newlist.Add(item);
			}
			return newlist;
		}

		/// <summary>
		/// Collects the distinct id texts of all details and parses them: "1,2" and "2,3" give 1,
		/// 2, 3. A null or empty list gives an empty result, and a non-numeric id throws.
		/// </summary>
		private List<double> GetDefectIds(List<SupplierShipBillDetail> details)
		{
			List<string> defectIdTexts = new List<string>();
			if (details?.Count > 0)
			{
				foreach (SupplierShipBillDetail detail in details)
				{
					if (detail == null || detail.DefectCodes.IsNullOrEmpty()) continue;
					string[] detailDefects = detail.DefectCodes.Split(',');
					//concat & union concat会含有重复数据
					defectIdTexts = defectIdTexts.Union(detailDefects).ToList();
				}
			}
			List<double> defectIds = defectIdTexts.ConvertAll(p => Convert.ToDouble(p));
			return defectIds;
		}

		//根据object引用类型不同，创建一个新的sib，解决页面对象引用问题，一样不会影响数据库更新；
		public virtual EntityList<SupplierShipBillDetail> GetViewInspBillDetails(SupplierShipBill bill)
		{
			// Copies the details into a plain list, which GetDetailList wraps with the same detail
			// objects.
			List<SupplierShipBillDetail> details = bill.DetailList.ToList();

			EntityList<SupplierShipBillDetail> srcDetailList =
					GetDetailList(details);
			return srcDetailList;
		}
		/// <summary>
		/// The list is not paged, so its total count is set to its own count.
		/// </summary>
		public virtual EntityList<SupplierShipBillDetail> GetWritingReportDetails(List<SupplierShipBillDetail> list)
		{
			EntityList<SupplierShipBillDetail> srcDetailList =
					GetDetailList(list);
			srcDetailList.SetTotalCount(srcDetailList.Count);
			return srcDetailList;
		}

		/// <summary>
		/// On the first save of an UnChecked bill, the bill moves to Checking with the current user
		/// and the database time as start, and its UnChecked children follow. Then the bill is
		/// merged with stored data and saved, all in one transaction.
		/// </summary>
		public virtual void SaveReport(SupplierShipBill bill)
		{
			using (var tx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				if (bill.InspectionStatus == InspectionStatus.UnChecked)
				{
					bill.InspectionStatus = InspectionStatus.Checking;
					bill.InspectorId = AppRuntime.IdentityId;
					bill.InspectDateBegin = RepositoryFactory.Find(bill.GetType()).GetDbTime();
					SaveChildrenValue(bill);
				}
				bill = GetAllBillInfo(bill);
				RepositoryFactory.Save(bill);
				tx.Complete();
			}
		}
	}
}
