/*
 * Builds delivery detail rows, packing relations and packing labels for an ASN from remote
 * delivery lines. CreateByDelivery groups the lines by item and extension property and adds one
 * AsnDeliveryDetail per group. It then checks the item's package rules, and for groups whose lines
 * all carry an LPN it writes one parent relation per LPN plus one child relation per serial. It
 * calls AddPackingLabelList for LPNs that have no label yet, so new labels collect in the caller's
 * packingLabelList, which is shared across groups. UpdateLabelFromMes separately rewrites one
 * stored label through PackingLabelExService under the MES operate type.
 */
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.Core.Warehouses;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Datas;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM;
using CYVIVO.ShipPlan;
using CYVIVO.PO;
using CYVIVO.WMS;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
		/// <summary>
		/// Creates one unprinted label from an ASN line and its header and appends it to the
		/// caller's list; nothing is saved here.
		/// </summary>
		private void AddPackingLabelList(string no,
										 decimal qty,
										 AsnDetail asnDetail,
									     Asn asn,
										 EntityList<PackingLabelEx> packingLabelList,
										 double packageUnitId,
										 string packageNo,
										 string lotAtt08,
										 string lotAtt09)
		{
			var packingLabel = new PackingLabelEx();
			packingLabel.GenerateId(); 
			// RootId must be set after GenerateId so that the label points to itself as root.
			packingLabel.RootId = packingLabel.Id;
			packingLabel.No = no;
			packingLabel.Qty = qty;
			packingLabel.PackageNo = packageNo;
			packingLabel.Lot = asnDetail.Lot;
			packingLabel.ProductionDate = asnDetail.LotAtt01;
			packingLabel.InvalidDate = asnDetail.LotAtt02; 
			packingLabel.ProductBatch = asnDetail.LotAtt04; 
			packingLabel.LotAtt06 = asnDetail.LotAtt06;
			packingLabel.AsnNo = asn.No; 
			packingLabel.OrderNo = asnDetail.OrderNo;
			packingLabel.GenerateDate = DateTime.Now;
			// New labels start unprinted, with a print count of zero, not scrapped and with no
			// print date.
			packingLabel.IsPrinted = false;
			packingLabel.PrintTimes = 0;
			packingLabel.IsScrapped = false;
			packingLabel.PrintDate = null;
			packingLabel.SourceType = "ASN";
			// These fields link the label back to the ASN line; the synthetic AsnDetail built in
			// CreateByDelivery leaves them at their defaults.
			packingLabel.SourceData = asnDetail.LineNo;
			packingLabel.SourceId = asnDetail.Id;
			packingLabel.CollectTime = asnDetail.CollectDate;
			packingLabel.Remarks = asnDetail.Remark;
			packingLabel.ItemId = asnDetail.ItemId;
			packingLabel.ItemExtProp = asnDetail.ItemExtProp;
			packingLabel.ItemExtPropName = asnDetail.ItemExtPropName;
			packingLabel.SupplierId = asn.SupplierId; 
			packingLabel.CustomerId = asn.CustomerId;
			packingLabel.ItemPackageRuleId = asnDetail.ItemPackageRuleId;
			packingLabel.PackingTypeId = packageUnitId;
			// Lot attributes 08 and 09 come from the arguments, not from asnDetail.
			packingLabel.LotAtt08 = lotAtt08;
			packingLabel.LotAtt09 = lotAtt09;
			packingLabel.FSerialNote = asnDetail.SnRemark;
			packingLabel.IsSequence = true;
			packingLabelList.Add(packingLabel);
		}

		/// <summary>
		/// 通过mes同步，修改标签信息
		/// </summary>
		/// <param name="packingLabel"></param>
		private void UpdateLabelFromMes(PackingLabelEx packingLabel)
		{
			// Writes the listed fields of the in-memory label onto the stored row with the same
			// Id.
			var packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
			packingLabelExService.UpdatePackingLabels(
				  new List<double> { packingLabel.Id }, 
				  e =>
					  {
						  // RootId is reset to the label's own Id, and IsScrapped is forced to
						  // false whatever the in-memory value is.
						  e.Set(p => p.RootId, packingLabel.Id);
						  e.Set(p => p.AsnCreateTime, packingLabel.CreateDate);
						  e.Set(p => p.Remarks, packingLabel.Remarks);
						  e.Set(p => p.CustomerId, packingLabel.CustomerId);
						  e.Set(p => p.SupplierId, packingLabel.SupplierId);
						  e.Set(p => p.GenerateDate, packingLabel.GenerateDate);
						  e.Set(p => p.IsScrapped, false);
						  e.Set(p => p.ItemId, packingLabel.ItemId);
						  e.Set(p => p.ItemExtProp, packingLabel.ItemExtProp);
						  e.Set(p => p.ItemExtPropName, packingLabel.ItemExtPropName);
						  e.Set(p => p.ItemPackageRuleId, packingLabel.ItemPackageRuleId);
						  e.Set(p => p.No, packingLabel.No);
						  e.Set(p => p.PackageNo, packingLabel.PackageNo);
						  e.Set(p => p.PackingTypeId, packingLabel.PackingTypeId);
						  e.Set(p => p.Qty, packingLabel.Qty);
						  e.Set(p => p.SourceType, packingLabel.SourceType);
						  e.Set(p => p.SourceData, packingLabel.SourceData);
						  e.Set(p => p.SourceId, packingLabel.SourceId);
						  e.Set(p => p.AsnNo, packingLabel.AsnNo);
						  e.Set(p => p.Lot, packingLabel.Lot);
					  },
				  OperateType.Mes,
				  null);
		}

		private void CreateByDelivery(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, 
			                          EntityList<Item> itemList, EntityList<ItemPackageRule> itemPackageRules, 
									  EntityList<ItemPackageRuleDetail> itemPackageRuleDetails,
			                          EntityList<PackingLabelEx> packingLabelList)
		{
			// Example: lines (A, ext1, 5), (A, ext1, 3) and (B, ext2, 2) give two groups, with A
			// expecting 8 and B expecting 2.
			var deliveryDtlGroups = remoteAsnDtls.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.ItemExtProp })
												.Select(p => new { p.Key.ItemId, ExpectQty = p.Sum(q => q.ExpectQty), p.Key.ItemExtPropName, p.Key.ItemExtProp, DetailList = p.ToList() })
												.ToList();
            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            // The SNs of all groups are fetched in one call; ToDictionary throws if two returned
            // entries share the same No.
            var itemLabelDataDic = itemLabelController.GetItemLabelBaseDatas(deliveryDtlGroups.SelectMany(p => p.DetailList).Select(p => p.SN).ToList()).ToDictionary(p => p.No);
			for (int i = 0; i < deliveryDtlGroups.Count; i++)
			{
				var deliveryDtl = deliveryDtlGroups[i];
				var deliveryDetail = new AsnDeliveryDetail();
				// The delivery detail is added before the rule and LPN checks, so it stays on the
				// ASN even when the group is skipped at the continue below.
				CreateDeliveryDetail(asn, deliveryDetail, deliveryDtl.ItemId, deliveryDtl.ItemExtPropName, deliveryDtl.ExpectQty);
				asn.AsnDeliveryDetailList.Add(deliveryDetail);
				var item = itemList.FirstOrDefault(p => p.Id == deliveryDtl.ItemId);
				// The first rule found for the item is used; its PackageLevel then selects the
				// detail whose FSEQUENCE matches.
				var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.ItemId == deliveryDtl.ItemId);
				if (itemPackageRule == null)
				{
					throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
				}
				var itemRuleDetail = itemPackageRuleDetails.FirstOrDefault(p => p.FSEQUENCE == itemPackageRule.PackageLevel);
				if (itemRuleDetail == null)
                {
                    throw new ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(item.Code));
				}
				// A group must have an LPN on every line or on none: none skips the group, and a
				// partial set throws.
				var remoteAsnDTLs = deliveryDtl.DetailList.Where(p => !string.IsNullOrEmpty(p.LPN)).ToList();
				if (!remoteAsnDTLs.Any())
				{
					continue;
				}
				if (remoteAsnDTLs.Count != deliveryDtl.DetailList.Count)
				{
					throw new ValidationException("LPN的汇总数量与明细数量不一致！".L10N());
				}
				//更新装箱单
				var packingRelations = new EntityList<PackingRelation>();
                // The unit of the master rule detail becomes the packing type of every label
                // created below.
                var msUnit = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(itemPackageRule.Id).PackageUnitId;
                var barcodes =  AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.Barcodes.IBarcode>().GetBarcodeInfo( remoteAsnDTLs.Select(p => p.SN).ToList());

				var parNos = new List<string>();
                // Lines in a group share one item, so this splits them by LPN, one iteration per
                // distinct LPN.
                remoteAsnDTLs.GroupBy(p => new { p.LPN, p.ItemId}).ForEach(p =>
				{
					var packingLabels = packingLabelList.Where(l => l.PackageNo == p.Key.LPN).ToList();
					if (string.IsNullOrEmpty(p.Key.LPN) || packingLabels.Count <= 0 || !parNos.Contains(p.Key.LPN))
					{
						parNos.Add(p.Key.LPN);
					}
					// The parent relation points at the LPN and takes its source line number from
					// the group's first line.
					var packingRelation = new PackingRelation { Id = Domain.Entity.New<double>(), FParentPacking = p.Key.LPN == null ? "" : p.Key.LPN, ItemId = p.Key.ItemId, AsnId = asn.Id, AsnNo = asn.No, FSourceData = p.FirstOrDefault().LineNo, FSourceType = LabelSouceTypes.ASN, FSourceId = null };
					var subPackingLabels = p.Select(s => s.SN).ToList();

					if (!string.IsNullOrEmpty(p.Key.LPN))
					{
						// Lines without an LPN were filtered out above, so in this method the
						// parent always gets the summed quantity and a packing date.
						packingRelation.FqtyPacking = p.Sum(s => s.ExpectQty);
						packingRelation.FPackingDate = DateTime.Now;
					}

					var subPackingRelations = new EntityList<PackingRelation>();
					// Adds one child relation per line; subPackingLabels was built from the same
					// sequence, so index i pairs each SN with its own ExpectQty.
					for (var detailIndex = 0; detailIndex < p.Count(); detailIndex++)
					{
						subPackingRelations.Add(new PackingRelation
						{
							Id = Domain.Entity.New<double>(),
							FParentPacking = subPackingLabels[detailIndex],
							FqtyPacking = p.ElementAt(detailIndex).ExpectQty,
							FPackingDate = DateTime.Now,
							ItemId = p.Key.ItemId,
							AsnId = asn.Id,
							AsnNo = asn.No,
							FSourceData = p.FirstOrDefault().LineNo,
							FSourceType = LabelSouceTypes.ASN,
							FSourceId = null
						});
					}
					// When barcode info exists for the group's first SN, its
					// LPNPackageRuleDetailId picks the rule detail. Otherwise the first line's
					// LPNPackageRuleId is used, and no detail matches when it is not set.
					var packItemRuleDetails = barcodes.Where(s => s.SN == p.FirstOrDefault().SN).Select(s => new { s.BarcodeNo, s.LPNPackageRuleDetailId }).FirstOrDefault() == null ? 
											  itemPackageRuleDetails.FirstOrDefault(s => s.ItemPackageRuleId == p.FirstOrDefault().LPNPackageRuleId) : 
											  itemPackageRuleDetails.FirstOrDefault(s => s.ItemPackageRuleId == s.ItemPackageRuleId && s.Id == barcodes.Where(q => q.SN == p.FirstOrDefault().SN).FirstOrDefault().LPNPackageRuleDetailId);
					// Example: LPN L1 with lines of 5 and 3 and no existing label numbered L1 gets
					// a new label of qty 8, next to a parent relation of 8 and child relations of
					// 5 and 3.
					if (!string.IsNullOrEmpty(p.Key.LPN) && !packingLabels.Any(q => q.No == p.Key.LPN))
					{
						// The label is built from a temporary AsnDetail carrying only the item and
						// extension fields; packageNo and lotAtt08 are passed as null, and the
						// extension property name becomes lotAtt09.
						AddPackingLabelList(p.Key.LPN, p.Sum(s => s.ExpectQty), new AsnDetail { ItemId = (double)p.Key.ItemId, ItemExtProp = p.FirstOrDefault().ItemExtProp, ItemExtPropName = p.FirstOrDefault().ItemExtPropName, LotAtt10 = p.FirstOrDefault().ItemExtProp,LotAtt09=p.FirstOrDefault().ItemExtPropName }, asn,
											packingLabelList, msUnit, null, null, p.FirstOrDefault().ItemExtPropName);
					}

					// The parent is queued ahead of its children, and the insert below keeps this
					// order.
					packingRelations.Add(packingRelation);
					packingRelations.AddRange(subPackingRelations);
				});
				// Inserts go through the current unit of work's repository, so they are written
				// together with the rest of that unit.
				packingRelations.ForEach(p => CurrentUnitOfWork.GetRepository<PackingRelation>().Insert(p));
				// This runs inside the group loop and walks the whole shared list each time, so
				// labels from earlier groups are passed to AddLabelPdfStringList again.
				packingLabelList.Where(p => p.PackageNo.IsNotEmpty()).ForEach(p => AddLabelPdfStringList(p));
			}
		}
	}
}
