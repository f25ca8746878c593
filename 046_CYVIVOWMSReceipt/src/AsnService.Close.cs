/*
 * Closes, splits and finishes putaway on ASN receipt documents and their lines, and runs a
 * one-step return for outsourced-return ASNs. Each operation loads its entities, checks their
 * state, changes them in memory, then saves inside a "WMS" transaction scope so the writes commit
 * together. Closing a delivery-enabled ASN also rolls back delivered quantities on the linked
 * purchase order lines and updates those orders' state. Closing putaway moves quantities onto
 * delivery lines and disk records and closes the related tasks. After line changes, UpdateAsnState
 * recomputes the header, and that header state is what callers get back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Inventory.Task;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Interfaces;

namespace CYVIVO.WMS.Receipt
{
	public partial class AsnService : DomainService
    {
		///<summary>
		///关闭ASN
		///</summary>
		///<param name="asnIdList"></param>
		public virtual void CloseAsn(System.Collections.Generic.List<double> asnIdList)
		{
			var asnList = Service.Resolve<AsnService>().GetAsnList(asnIdList);
			// Checked before the transaction opens: a single ASN that is not in Audit state
			// rejects the whole batch.
			if (asnList.Any(f => f.AsnState != AsnState.Audit))
			{
				throw new ValidationException("单据状态已不是审核，不能关闭".L10N());
			}
			// Serial records are fetched once for all requested ASNs and used only for ASNs
			// without delivery details.
			var asnsns = GetAsnSn(asnIdList);
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				asnList.ForEach(p =>
				{
					if (p.IsEnableDelivery)
					{
						if (p.AsnDetailList.Count > 0)
						{
							throw new ValidationException("启用送货明细的单据，收货明细不能有数据[单号{0}]".L10nFormat(p.No));
						}
						// Null or non-positive purchase order detail ids are dropped, so delivery
						// lines not tied to a purchase order never touch purchase order
						// quantities.
						var poDtlIds = p.AsnDeliveryDetailList.Where(a => a.PurchaseOrderDetailId > 0).Select(a => a.PurchaseOrderDetailId.Value).Distinct().ToList();
						var poDtls = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIds);
						p.AsnDeliveryDetailList.GroupBy(f => f.PurchaseOrderDetailId).ForEach(a =>
						{
							// Sums the quantity still open in the group. A line with a cancel
							// count adds ExpectQty minus CancelQty, and other lines add their full
							// ExpectQty. For example, lines of 10 (3 cancelled) and 5 give 12.
							var deliveryNum = a.Where(b => b.CancelQty != 0).Sum(b => b.ExpectQty - b.CancelQty) + a.Where(b => b.CancelQty == 0).Sum(b => b.ExpectQty);
							// This runs only after the open quantity has been summed. If it ran
							// first, every CancelQty would equal ExpectQty and deliveryNum would
							// be zero.
							a.ForEach(b => b.CancelQty = b.ExpectQty);
							// A group keyed by a null or zero id still gets cancelled, but it has
							// no purchase order line to adjust.
							if (a.Key > 0)
							{
								var poDtl = poDtls.FirstOrDefault(b => b.Id == a.Key);
								poDtl.DeliveredQty -= deliveryNum;
								// With NotReceiveQty 20 and DeliveredQty 15, closing 12 leaves
								// DeliveredQty 3 and sets UnDeliveredQty to 17.
								poDtl.UnDeliveredQty = poDtl.NotReceiveQty - poDtl.DeliveredQty;
							}
						});
						RepositoryFactory.Save(poDtls);

						var eager = new EagerLoadOptions();
						// Each order is loaded with its detail list so that UpdatePoState can work
						// on the lines.
						eager.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
						var pos = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(poDtlIds, eager);
						foreach (var item in pos)
						{
							UpdatePoState(item);
						}
						RepositoryFactory.Save(pos);
					}
					if (p.IsEnableDelivery == false)
					{
						// Inside the scope, this exception stops Complete from being called, so no
						// ASN in the batch is saved.
						if (asnsns.FirstOrDefault(a => a.AsnId == p.Id) != null)
						{
							throw new ValidationException("序列号页签不能有数据[单号{0}]".L10nFormat(p.No));
						}
						p.AsnDetailList.ForEach(f =>
						{
							f.CloseById = AppRuntime.IdentityId;
							f.CloseTime = DateTime.Now;
							f.AsnState = AsnState.Cancel;
						});
					}
					// The header is cancelled in both branches, whether or not delivery details
					// are enabled.
					p.AsnState = AsnState.Cancel;
					p.CloseById = AppRuntime.IdentityId;
					p.CloseTime = DateTime.Now;
				});
				// A single save covers every ASN in the batch; the scope commits only if every ASN
				// passed its checks.
				RepositoryFactory.Save(asnList);
				scope.Complete();
			}
		}

		///<summary>
		///关闭ASN明细
		///</summary>
		///<param name="asnDtlIdList"></param>
		///<returns></returns>
		public virtual AsnState CloseAsnDetail(System.Collections.Generic.List<double> asnDtlIdList)
		{
			var asnDetailList = Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIdList);
			if (asnDetailList.Any(f => f.AsnState != AsnState.Audit))
			{
				throw new ValidationException("明细状态已不是审核，不能关闭".L10N());
			}
			// Any serial record tied to the given ids blocks the close before anything changes.
			var asnsns = GetAsnSn(asnDtlIdList);
			if (asnsns.Any())
			{
				throw new ValidationException("序列号页签不能有数据".L10N());
			}
			// The header comes from the first detail, and only that ASN's lines are updated. Ids
			// that belong to another ASN pass the state check but are left unchanged.
			var asn = asnDetailList.First().Asn;
			asn.AsnDetailList.Where(a => asnDtlIdList.Contains(a.Id)).ForEach(p =>
		   {
			   p.AsnState = AsnState.Cancel;
			   p.CloseById = AppRuntime.IdentityId;
			   p.CloseTime = System.DateTime.Now;
		   });
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				// Recomputes the header state from all its lines after the selected lines are
				// cancelled; that recomputed state is returned.
				UpdateAsnState(asn);
				RepositoryFactory.Save(asn);
				scope.Complete();
				return asn.AsnState;
			}
		}

		///<summary>
		///拆分ASN明细
		///</summary>
		///<param name="asnDtlId"></param>
		///<param name="qty"></param>
		public virtual void SplitAsnDetail(double asnDtlId, decimal qty)
		{
			var asnDtl = RF.GetById<AsnDetail>(asnDtlId);
			if (asnDtl?.AsnState != AsnState.Audit)
			{
				throw new ValidationException("收货明细状态不是审核".L10N());
			}
            // The split amount must stay below the expected quantity so the original line keeps a
            // positive remainder, and above zero so the new line expects a positive quantity.
            if (qty <= 0 || asnDtl.ExpectQty <= qty)
            {
                throw new ValidationException("拆分数量必须大于0小于预期数{0}".L10nFormat(asnDtl.ExpectQty));
            }
            // A line that has serial numbers cannot be split, because the serials could not be
            // shared between the two lines.
            var ifExistsSN = CheckIsExistsSn(asnDtlId);
			if (ifExistsSN)
			{
				throw new ValidationException("拆分的收货明细不能关联序列号".L10N());
			}
			var splitAsnDtl = new AsnDetail();
			splitAsnDtl.Clone(asnDtl);
			// Clone copies the source line's values, and GenerateId gives the copy its own
			// identity. Together with PersistenceStatus.New, this makes Save insert the copy as a
			// new row.
			splitAsnDtl.GenerateId();
			var lineNos = _asnDetailDao.GetLineNoByAsnId(asnDtl.AsnId);
			// The new line number is the highest numeric existing number plus one: "1", "2", "10"
			// gives "11". Any non-numeric line number makes int.Parse throw.
			var max = lineNos.Max(f => int.Parse(f));
			splitAsnDtl.LineNo = (max + 1).ToString();
			splitAsnDtl.ExpectQty = qty;
			splitAsnDtl.PersistenceStatus = PersistenceStatus.New;
			// Splitting 4 from an expected 10 leaves 6 on the original line. If the original had
			// already received 8, its actual quantity is capped to 6, and the new line starts at
			// zero received.
			asnDtl.ExpectQty = asnDtl.ExpectQty - qty;
			if (asnDtl.ActualQty > asnDtl.ExpectQty)
			{
				asnDtl.ActualQty = asnDtl.ExpectQty;
			}
			splitAsnDtl.ActualQty = decimal.Zero;
			splitAsnDtl.PurchaseActualQty = decimal.Zero;
			// Purchase-unit quantities are recalculated only when the conversion factor is
			// positive, which avoids dividing by zero. With qty 4 and factor 2, the new line
			// expects 2.
			if (splitAsnDtl.ConvertFigre > 0)
			{
				splitAsnDtl.PurchaseExpectQty = qty / splitAsnDtl.ConvertFigre;
				asnDtl.PurchaseExpectQty = asnDtl.ExpectQty / asnDtl.ConvertFigre;
			}
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				RepositoryFactory.Save(asnDtl);
				RepositoryFactory.Save(splitAsnDtl);
				scope.Complete();
			}
		}

		///<summary>
		///关闭上架
		///</summary>
		///<param name="asnDtlIdList"></param>
		///<returns></returns>
		public virtual AsnState CloseGrounding(System.Collections.Generic.List<double> asnDtlIdList)
		{
			var asnDtlList = Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIdList);
			// Accepts only lines that are fully inspected or partly put away.
			if (asnDtlList.Any(f => f.AsnState != AsnState.PartGrounding && f.AsnState != AsnState.QuaInspection))
			{
				throw new ValidationException("明细状态已不是已质检或部分上架，不能关闭上架".L10N());
			}
			var asn = asnDtlList.First().Asn;
			var asnDeliverys = asn.AsnDeliveryDetailList;
			var asnDisks = asn.AsnDiskList;
			asn.AsnDetailList.Where(f => asnDtlIdList.Contains(f.Id)).ForEach(p =>
			{
				// Whatever is still awaiting putaway is counted as put away, so UnGroundingQty
				// ends at zero.
				p.GroundingQty += p.UnGroundingQty;
				p.UnGroundingQty = 0M;
				var allGQty = p.GroundingQty;
				// Delivery lines are updated only when every qualified unit is now put away and
				// inspection covers the full received quantity.
				if (asn.IsEnableDelivery && p.GroundingQty == p.QualifiedQty
					&& p.QualifiedQty + p.UnQualifiedQty == p.ActualQty)
				{
					// Spreads the line's putaway total across matching delivery lines in order,
					// each taking up to PassQty minus GroupQty. With a total of 10 and remaining
					// room of 6 and 8, the first takes 6 and the second takes 4.
					asnDeliverys.Where(f => f.ItemExtPropName == p.ItemExtPropName && f.ItemId == p.ItemId).ForEach(f =>
					{
						if (allGQty > 0)
						{
							var deliveryQty = (f.PassQty ?? 0) - (f.GroupQty ?? 0);
							if (allGQty >= deliveryQty)
							{
								f.GroupQty = f.GroupQty + deliveryQty;
							}
							else
							{
								f.GroupQty = f.GroupQty + allGQty;
							}
							allGQty -= deliveryQty;
						}
					});
				}
				if (p.AsnState == AsnState.PartQuaInspection && p.GroundingQty > 0)
				{
					p.AsnState = AsnState.PartGrounding;
				}
				// A line moves to Grounding once its putaway quantity equals its qualified
				// quantity.
				if (p.AsnState == AsnState.QuaInspection && p.GroundingQty == p.QualifiedQty)
				{
					p.AsnState = AsnState.Grounding;
				}
				if (p.AsnState == AsnState.PartGrounding && p.GroundingQty == p.QualifiedQty)
				{
					p.AsnState = AsnState.Grounding;
				}
				if (p.IsEncodingDisk)
				{
					// The line's disk records that are not yet put away are marked as put away at
					// the line's receiving location, each under its own LPN.
					asnDisks.Where(a => a.AsnDetailId == p.Id && !a.IsGrounding).ForEach(f =>
					{
						f.IsGrounding = true;
						f.GroundingStorageLocationId = p.ReceiveStorageLocationId;
						f.GroudingLpn = f.Lpn;
					});
				}
			});
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				// Tasks are closed inside the same transaction, so they commit or roll back
				// together with the ASN changes.
				Service.Resolve<TaskController>().CloseTask(asn.OrderType, asnDtlIdList);
				UpdateAsnState(asn);
				RepositoryFactory.Save(asn);
				scope.Complete();
				return asn.AsnState;
			}
		}

		///<summary>
		///强制关闭上架
		///</summary>
		///<param name="asnDtlIdList"></param>
		///<returns></returns>
		public virtual AsnState ForceCloseGrounding(List<double> asnDtlIdList)
		{
			var asnDtlList = Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIdList);
			if (asnDtlList.Any(f => f.AsnState != AsnState.PartGrounding && f.AsnState != AsnState.QuaInspection))
			{
				throw new ValidationException("明细状态已不是已质检或部分上架，不能关闭上架".L10N());
			}
			var asn = asnDtlList.First().Asn;
			var asnDisks = asn.AsnDiskList;

			asn.AsnDetailList.Where(f => asnDtlIdList.Contains(f.Id)).ForEach(p =>
			{
				// Sets Grounding regardless of quantities and leaves delivery lines untouched,
				// unlike CloseGrounding.
				p.AsnState = AsnState.Grounding;
				if (p.IsEncodingDisk)
				{
					asnDisks.Where(a => a.AsnDetailId == p.Id && !a.IsGrounding).ForEach(f =>
					{
						f.IsGrounding = true;
						f.GroundingStorageLocationId = p.ReceiveStorageLocationId;
						f.GroudingLpn = f.Lpn;
					});
				}
			});
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				Service.Resolve<TaskController>().CloseTask(asn.OrderType, asnDtlIdList);
				UpdateAsnState(asn);
				RepositoryFactory.Save(asn);
				scope.Complete();
			}
			// The ERP upload runs after the transaction has committed and is outside its scope.
			Service.Resolve<ReceiptController>().ScanUploadErpTask(new ScanSubmitTaskData { BillId = asn.Id });
			return asn.AsnState;
		}

		public virtual void AutoReturnAsn(double asnId)
		{
			var asn = Service.Resolve<AsnService>().GetAsn(asnId);
			if (asn == null)
			{
				throw new ValidationException("您想退料的ASN单不存在于系统！".L10N());
			}
			if (asn.AsnState != AsnState.Audit)
			{
				throw new ValidationException("ASN单状态不为【审核】，不允许一键退料！".L10N());
			}
			if (asn.OutBusinessType != OutBusinessType.Return)
			{
				throw new ValidationException("ASN单业务类型不为【委外退料】，不允许一键退料！".L10N());
			}
			using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				// Writes UpdateDate back to its own value, so the ASN row is written inside the
				// transaction without changing its data.
				DB.Update<Asn>()
					.Set(p => p.UpdateDate, s => s.UpdateDate)
					.Where(p => p.Id == asnId)
					.Execute();

				var asnDtls = GetAsnDeliveryDetailByAsnIds(new List<double>() { asnId }, new EagerLoadOptions().LoadWith(BaseAsnDeliveryDetail.ItemPackageRuleDetailProperty).LoadWithViewProperty());
				var osDtlIds = asnDtls.Select(p => p.OutSourceItemBillDtlId).Distinct().ToList();
				var osRetBills = Service.Resolve<OutSourceReturnBillController>().GetOutSourceReturnBillByOSIDtlIds(osDtlIds, new EagerLoadOptions().LoadWithViewProperty());
				// Return bills for the outsourcing item lines behind the delivery details are
				// checked before any labels are built.
				ValidateOutSourceReturn(asnDtls, osRetBills);

				//子容器信息
				var subPackLines = new EntityList<PackingLabelEx>();

				var itemIds = asnDtls.Select(p => p.ItemId).Distinct().ToList();
				//工厂料号包装规则
				var itemPackageRuleDic = Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds);//默认包装规则
				//获取工厂料号库存类型
				var itemStockData = Service.Resolve<ItemExtController>().GetItemStockData(itemIds);//工厂料号扩展得到库存类型

				//子容器（循环明细）
				foreach (var asnDtl in asnDtls)
				{
					// Labels are built for each delivery line, using package rules and stock types
					// fetched once for all items.
					subPackLines.AddRange(OutSourceDeliveryCreateLabel(asn, asnDtl, itemPackageRuleDic, itemStockData));
				}

				//执行子容器回写逻辑
				OutSourceSubCollectAsn(asn, subPackLines);

				//委外回冲
				var osDtls = Service.Resolve<OutSourceItemBillController>().GetOSItemBillDtlsByIdList(osDtlIds);
				var osBill = asn.SourceOSItemBill;
				// The outsourcing item lines are reversed only after the labels have been written
				// back to the ASN, all within the same scope.
				Service.Resolve<AsnController>().ReverseOutSourceItemBillDtls(osBill, osDtls);
				scope.Complete();
			}
			// Logging and the ERP upload happen only after the return has committed.
			Logging.LogManager.Logger.Info("委外退料一键退料上传ERP:ASN{0}".L10nFormat(asn.No));
			Service.Resolve<AsnController>().UploadAsnToErp(new List<double> { asn.Id });
		}
    }
}
