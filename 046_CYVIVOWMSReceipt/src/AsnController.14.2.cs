using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using Item = CYVIVO.Items.Item;
using PurchaseOrder = CYVIVO.PO.PurchaseOrders.PurchaseOrder;
using PurchaseOrderDetail = CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail;


namespace CYVIVO.WMS.Receipt
{
	public partial class AsnController : DomainController
	{
		/// <summary>
		/// 按明细库存数量上架
		/// </summary>
		public virtual void GroundingAsnDetail(List<double> asnDetailIdList)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var receiptTransactionController = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();

            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).Execute();
                var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDetailIdList);
                var asnDelDtlList = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailList(asnDetailIdList);
                var asn = asnDetailList.FirstOrDefault().Asn;
                // Only lines whose receiving location is automated storage are checked for
                // instructions. A null location counts as not automated.
                var dyfrIds = asnDetailList.Where(p => p.ReceiveStorageLocation?.IsAutomatedStorage ?? false)
                    .Select(a => a.Id).ToList();
                if (dyfrIds.Count > 0)
                {
                    var asnDiskDatas = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(dyfrIds, null);
                    var instructIdsNum = AppRuntime.Service
                        .Resolve<IInstruct>().GetInstructTaskIds(asn.OrderType, asnDetailList.FirstOrDefault().AsnId
                            , asnDiskDatas.Select(a => a.Id).ToList(), new List<WMSStatus> {WMSStatus.Distributed});
                    // If any instruction tied to these lines' pallet records is still in
                    // Distributed state, the whole putaway is rejected before anything is posted.
                    if (instructIdsNum.Count > 0)
                    {
                        throw new ValidationException("明细关联的任务下不能有WMS指令状态为“下发”的指令".L10N());
                    }
                }

                //校验
                GroudingCheck(asnDetailList, asnDetailIdList);
                var stageId = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);
                #region 上架申请

                //条码标签ID列表
                var asnDiskIdList = asnDetailList.Where(p => p.IsEncodingDisk).Select(p => p.Id).ToList();
                //条码标签信息
                var asnDiskList = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDiskIdList, null);
                var iseids = new List<double>();
                var empIdList = new List<double>() { AppRuntime.IdentityId };
                //库存事务明度集合
                var collectDatas = new List<InvCollectData>();
                //任务完成数据集
                List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();
                var itemIdList = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
                var itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>()
                    .GetItemStockData(itemIdList)
                    .ToDictionary(p => p.ItemId);

                foreach (var asnDetail in asnDetailList)
                {
                    var asnDetailSnList = asnService.GetAsnSn(asnDetail.Id);
                    var asnDelDtl = asnDelDtlList.Where(TempN =>
                            TempN.AsnId == asnDetail.AsnId && TempN.LineNo == asnDetail.DeliveryLineNo)
                        .FirstOrDefault();

                    itemStockDataDic.TryGetValue(asnDetail.ItemId, out var itemStockData);
                    ItemStockCheck(itemStockData, asnDetail);
                    //创建库存事务明度类 InvTransactionData
                    InvTransactionData transDatas =
                        receiptTransactionController.CreateTransactionData(asn, asnDetail, asnDelDtl,
                            asnDetailSnList);
                    transDatas.TransactionType = TransactionType.Grounding; 
                    Lot lot = AppRuntime.Service.Resolve<LotController>().GetLot(asnDetail.Lot);

                    //获取上架库位
                    asnDetail.GroudingStorageLocationId = GetGroudingStorageLocation(asnDetail,stageId?.Id);
                    asnDetail.ToErpWarehouseId = GetErpGroudingStorageLocation(asnDetail, stageId?.Id);
                    asnDetail.AsnState = AsnState.Grounding;

                    // iseids collects each purchase order line only once, so its state is
                    // recalculated once even when several lines share it.
                    if (asnDetail.PurchaseOrderDetailId.HasValue && !iseids.Contains(asnDetail.PurchaseOrderDetailId.Value))
                    {
                        iseids.Add(asnDetail.PurchaseOrderDetailId.Value);
                    }

                    // InspectionResult is read with .Value, so every line being put away must
                    // already have an inspection result.
                    var state = AppRuntime.Service.Resolve<AsnService>().GetOnhandState(asnDetail.InspectionResult.Value, asnDetail.QuaInspectionProcess);

                    if (asnDetail.IsEncodingDisk)
                    {
                        var asnDiskList1 =
                            asnDiskList.Where(a => a.AsnDetailId == asnDetail.Id&&a.IsGrounding==false).ToList();
                        asnDiskList1.ForEach(b =>
                        {
                            asnDetail.GroundingQty += b.Qty;
                            // UnGroundingQty is recomputed after each pallet. For example, with
                            // QualifiedQty 10 and pallets of 4 and 3, it goes 6 and then 3.
                            asnDetail.UnGroundingQty = asnDetail.QualifiedQty.GetValueOrDefault() - asnDetail.GroundingQty;

                            b.IsGrounding = true;
                            b.GroundingStorageLocationId = asnDetail.GroudingStorageLocationId.Value;
                            b.GroudingLpn = b.Lpn;
                            SetTranDataByAsnDisk(b, asnDetail, collectDatas, taskFinishDataList, lot, state,
                                empIdList,
                                transDatas);
                            // Serial labels are updated per pallet (mode 2) only for items
                            // serialised at pallet level.
                            if (itemStockData?.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Pallet)
                            {
                                UpdatePackingLabels(null, asnDetail, b, false, 2);
                            }
                        });
                    }
                    else
                    {
                        asnDetail.GroundingQty = asnDetail.QualifiedQty??0;
                        asnDetail.UnGroundingQty = 0;
                        SetTranDataByAsnDetail(asnDetail, collectDatas, taskFinishDataList, lot, state, empIdList,
                            transDatas);
                        // A line without pallet coding updates labels by the line's own serials
                        // (mode 3).
                        if (itemStockData?.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Pallet)
                        {
                            UpdatePackingLabels(null, asnDetail, null, false, 3);
                        }
                    }

                    // Delivery lines are updated only when the whole qualified quantity is put
                    // away. A partly put-away coded line leaves them unchanged.
                    if (asnDetail.QualifiedQty == asnDetail.GroundingQty)
                    {
                        if (asn.IsEnableDelivery)
                        {
                            AppRuntime.Service.Resolve<AsnService>().GroupUpdateAsnDeliveryDetailData(
                                asnDetail,
                                asnDetail.GroundingQty);
                        }
                    }
                }

                // FinishTask is called only when at least one task was collected, so an empty list
                // never reaches it.
                if (taskFinishDataList.Count() > 0)
                {
                    //完成任务
                    taskController.FinishTask(taskFinishDataList);
                }

                //生成Transaction
                List<InvTransaction> InvTransactions = receiptTransactionController.InvTransaction(collectDatas);
                //更新Diskid到卡板任务
                RepositoryFactory.Save(asnDiskList);
                //更新箱单表
                RepositoryFactory.Save(asnDetailList);
                #endregion

                var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList, null);
                //更新Asn单状态
                asnService.UpdateAsnState(asnList.ToList());

                //更新采购订单状态
                RepositoryFactory.Save(asnList);
                // Purchase order states are updated only after the notices are saved, and only for
                // the purchase order lines gathered in iseids.
                asnService.UpdatePurchaseOrderState(iseids);
                var lpnlist = asnDetailList.Select(p => p.Lpn).ToList();
                AppRuntime.Service.Resolve<PileController>()
                    .UpdatePiles(lpnlist, asnList.FirstOrDefault().No, BusinessType.ASN);
                scope.Complete();
                // The external upload runs only after scope.Complete(), on a separate path, so a
                // failure there cannot roll back the putaway that has already been committed.
                AsyncHelper.InvokeSafe(() =>
                {

                    AppRuntime.Service.Resolve<ReceiptTransactionController>()
                            .UploadExternalSystem(InvTransactions);

                });
            }
        }

        /// <summary>
        /// 更新WMS收到标签中的对应的信息
        /// </summary>
        public virtual void UpdatePackingLabels(Asn asn, AsnDetail asnDetail, AsnDisk asnDisk, bool isQc,int type)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            double? adviseStorageLocationId = null;
            // type selects the label source. 0 uses serials on one pallet of the line and its
            // advised location. 1 uses all serials of the line and its receiving location. 2 uses
            // serials found on the pallet in Receive or Qualified state and its putaway location.
            // 3 uses the line's serials and its putaway location. Any other value does nothing.
            if (type == 0)
            {
                adviseStorageLocationId = asnDisk.AdviseStorageLocationId;
                var sn = asnService.GetAsnSnByLpn(asnDetail.Id, asnDisk.Lpn).Select(p => p.SN).Distinct().ToList();
                packingLabelSnService.UpdatePackingLabelSns(sn, asn.WarehouseId, adviseStorageLocationId, asnDisk.Lpn,
                    true);
            }
            else if (type == 1)
            {
                var snList = asnService.GetAsnSn(asnDetail.Id);
                var sn = snList.Select(s => s.SN).ToList();
                adviseStorageLocationId = asnDetail.ReceiveStorageLocationId;
                packingLabelSnService.UpdatePackingLabelSns(sn, asn.WarehouseId, adviseStorageLocationId,
                    asnDetail.Lpn, true);
            }
            else if (type == 2)
            {
                adviseStorageLocationId = asnDisk.GroundingStorageLocationId;
                // Only serials still in Receive or Qualified state are moved to the putaway
                // location.
                List<SNState> snStates = new List<SNState>() { SNState.Receive, SNState.Qualified };
                var snLocations =
                    AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLpn(asnDisk.Lpn, snStates);
                var sn = snLocations.Select(p => p.Sn).Distinct().ToList();
                // For putaway the warehouse is passed as null and the pallet code as empty.
                packingLabelSnService.UpdatePackingLabelSns(sn, null, adviseStorageLocationId,
                    string.Empty, false, null, true);
                asnService.GroudingUpdateAsnSn(sn,asnDetail,null);
            }
            else if (type == 3)
            {
                var snList = asnService.GetAsnSn(asnDetail.Id);
                var sn = snList.Select(s => s.SN).ToList();
                adviseStorageLocationId = asnDetail.GroudingStorageLocationId;
                packingLabelSnService.UpdatePackingLabelSns(sn, null, adviseStorageLocationId,
                    string.Empty, false, null, true);
                asnService.GroudingUpdateAsnSn(sn, asnDetail,null);
            }
        }
		#region 上架申请的相关数据填充
		/// <summary>
		/// 获取上架库位
		/// </summary>
		/// <param name="stageId">暂存区</param>
		public virtual double GetGroudingStorageLocation(AsnDetail asnDetail,double? stageId, bool isThrowErr = true)
		{
			double grounding = 0;
			// When a stage location exists and the receiving location is not temporary, goods stay
			// where they were received. Otherwise a preset putaway location above zero is used.
			if (stageId!=null && !asnDetail.ReceiveStorageLocation.IsTemporary)
			{
				grounding = asnDetail.ReceiveStorageLocationId;
			}
			else
			{
				if (asnDetail.GroudingStorageLocationId != null && asnDetail.GroudingStorageLocationId.Value > 0)
				{
					grounding = (double)asnDetail.GroudingStorageLocationId;
				}
			}

			// grounding stays 0 when nothing qualifies. With isThrowErr false the caller gets 0
			// instead of an exception.
			if (grounding == 0 && isThrowErr)
				throw new ValidationException("ASN单行[{0}]上架库位不能为空".L10nFormat(asnDetail.LineNo));
			return grounding;
		}

		/// <summary>
		/// 获取erp库位
		/// </summary>
		public virtual double? GetErpGroudingStorageLocation(AsnDetail asnDetail, double? stageId, bool isThrowErr = true)
		{
			// This starts at 0 rather than null, so a line matching neither branch returns 0.
			double? erpGrounding = 0;
			if (stageId != null && !asnDetail.ReceiveStorageLocation.IsTemporary)
			{
				// This mirrors the branch rules of GetGroudingStorageLocation, so the ERP
				// warehouse matches the chosen location.
				erpGrounding = asnDetail?.ReceiveStorageLocation.ErpWarehouseId;
			}
			else
			{
				if (asnDetail.GroudingStorageLocationId != null && asnDetail.GroudingStorageLocationId.Value > 0)
				{
					erpGrounding = asnDetail?.GroudingStorageLocation.ErpWarehouseId;
				}
			}
			return erpGrounding;
		}
		#endregion
		/// <summary>
		/// 根据采购订单明细生成ASN单
		/// </summary>
		public virtual void POCreateASN(List<double> poDtlIdlist, double? warehouseId = null, bool? isCreateAsnConfig = null)
		{
			EagerLoadOptions eagerOption = new EagerLoadOptions();
			eagerOption.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);

			EntityList<PurchaseOrder> purchaseOrderList =
				AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(poDtlIdlist, eagerOption);
			EntityList<PurchaseOrderDetail> purchaseOrderDetailList =
				AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIdlist);

			// Only the first purchase order's header is used for the new notice, so every detail
			// id passed is expected to belong to one order.
			PurchaseOrder purchaseOrder = purchaseOrderList.FirstOrDefault();


            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The notice is built, the purchase order state is updated and the notice is saved
                // inside one transaction. A validation failure leaves nothing written.
                Asn asns = ValidatePoData(purchaseOrder, purchaseOrderDetailList, warehouseId, isCreateAsnConfig);
                UpdatePoState(purchaseOrderDetailList);
                RepositoryFactory.Save(asns);
                scope.Complete();
            }
        }

		/// <summary>
		/// 新增asn数据
		/// </summary>
		private Asn ValidatePoData(PurchaseOrder purchaseOrder, EntityList<PurchaseOrderDetail> purchaseOrderDetailList, double? warehouseId = null, bool? isCreateAsnConfig = null)
		{
			var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
			var packageController = AppRuntime.Service.Resolve<PackageController>();

			List<double> itemIds = purchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();

			var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);

			// Any item id on the order lines that is not found makes the whole creation fail.
			if (itemIds.Any(p => !itemList.Any(q => q.Id == p)))
			{
				throw new ValidationException("请传入正确的物料信息".L10N());
			}

			Asn asn = new Asn();
			SetAsnData(asn, purchaseOrder);

			var stagestorageLocation = warehouseController.GetStageStorageLocation(asn.WarehouseId);

			var itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>()
				.GetItemStockData(purchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList())
				.ToDictionary(p => p.ItemId);

			for (int i = 0; i < purchaseOrderDetailList.Count; i++)
			{
				var poDtl = purchaseOrderDetailList[i];
				Item item = itemList.FirstOrDefault(p => p.Id == poDtl.ItemId);

                var packageRule = packageController.GetDefaultItemPackageRuleByItemId(item.Id);
				// The default packaging rule is preferred. Otherwise the first rule of the item is
				// used. An item with no rule is rejected.
				if (packageRule == null)
				{
					var packageRules = packageController.GetItemPackageRuleByItemId(item.Id);
					if (packageRules.Count == 0)
						throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
					packageRule = packageRules.FirstOrDefault();
				}

				// The master rule detail provides the pack quantity stored on the new line.
				var masterPackageRuleDtl = packageController.GetMasterItemPackageRuleDetail(packageRule.Id);
				if (masterPackageRuleDtl == null)
					throw new ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(item.Code));

				// With the config flag set, only delivery lines are created and the notice is
				// marked delivery-enabled. Otherwise detail lines are created and the flag is
				// cleared.
				if (isCreateAsnConfig != null && isCreateAsnConfig.Value)
				{

					AsnDeliveryDetail asnDelDtl = new AsnDeliveryDetail();
					// AsnId is read from the new notice before this line's own id is generated.
					asnDelDtl.AsnId = asn.Id;
					asnDelDtl.GenerateId();
					asnDelDtl.ItemId = poDtl.ItemId;
					asnDelDtl.ItemExtPropName = poDtl.ItemExtPropName;
					asnDelDtl.ItemExtProp = poDtl.ItemExtProp;
					asnDelDtl.Denominator = poDtl.Denominator;
					asnDelDtl.Numerator = poDtl.Numerator;
					asnDelDtl.ConvertFigre = poDtl.ConvertFigre;
					asnDelDtl.PurchaseOrderDetailId = poDtl.Id;
					asnDelDtl.ExpectQty = poDtl.UnDeliveredQty;
					asnDelDtl.ReceiveQty = 0;
					asnDelDtl.CancelQty = 0;
					asnDelDtl.ItemPackageRuleId = masterPackageRuleDtl.ItemPackageRuleId;
					asnDelDtl.ItemPackageRuleDetailId = masterPackageRuleDtl.Id;
					asnDelDtl.ItemPackQty = masterPackageRuleDtl.Qty;
					asn.IsEnableDelivery = true;
					asn.AsnDeliveryDetailList.Add(asnDelDtl);
				}
				else
				{
					AsnDetail asnDetail = new AsnDetail();
					asnDetail.GenerateId();
					// Line numbers follow the order of the purchase order lines and start at 1.
					asnDetail.LineNo = (i + 1).ToString();
					asnDetail.ExpectQty = poDtl.UnDeliveredQty;
					// Volume and weight scale with the expected quantity. A missing item value
					// counts as 0.
					asnDetail.Volume = asnDetail.ExpectQty * item.Volume.GetValueOrDefault();
					asnDetail.Weight = asnDetail.ExpectQty * item.Weight.GetValueOrDefault();
					asnDetail.PurchaseOrderId = purchaseOrder.Id;
					asnDetail.PurchaseOrderDetailId = poDtl.Id;
					asnDetail.ConvertFigre = poDtl.ConvertFigre;
					asnDetail.Numerator = poDtl.Numerator;
					asnDetail.Denominator = poDtl.Denominator;
					// The expected quantity is converted back to the purchase unit and rounded to
					// 5 decimals. For example, 12 with ConvertFigre 4 gives 3.
					asnDetail.PurchaseExpectQty = Math.Round(asnDetail.ExpectQty / asnDetail.ConvertFigre, 5);
					asnDetail.OrderNo = purchaseOrder.No;
					asnDetail.AsnState = AsnState.Save;
					asnDetail.ReceiveStorageLocationId = stagestorageLocation.Id;
					asnDetail.ReceiveStorageLocation = stagestorageLocation;
					asnDetail.ItemPackageRule = packageRule;
					asnDetail.ItemId = item.Id;
					asnDetail.Item = item;
					asnDetail.ItemPackQty = masterPackageRuleDtl.Qty;
					asnDetail.ItemPackageRuleDetailId = masterPackageRuleDtl.Id;
					asnDetail.ItemPackageRuleId = packageRule.Id;
					asnDetail.AsnId = asn.Id;
					asnDetail.Asn = asn;
					asnDetail.ItemExtProp = poDtl.ItemExtProp;
					asnDetail.ItemExtPropName = poDtl.ItemExtPropName;
					itemStockDataDic.TryGetValue(item.Id, out var itemStockData);
					// An item with no stock data, or one that is not batch-managed, receives the
					// fixed default lot.
					if (itemStockData == null)
					{
						asnDetail.Lot = "LotDefault";
					}
					else
					{
						if (itemStockData.IsBatch.HasValue && itemStockData.IsBatch.Value)
							asnDetail.Lot = BaseAsnDetail.LotProperty.Name;
						else
							asnDetail.Lot = "LotDefault";
					}

					asnDetail.IsEncodingDisk = false;
					asnDetail.QuaInspectionState = QuaInspectionState.None;

					asn.IsEnableDelivery = false;
					asn.AsnDetailList.Add(asnDetail);
				}
			}

			return asn;
		}
	}
}
