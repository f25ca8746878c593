/*
 * Serves spare-part stocking from a handheld. Scanning a label checks it against the required item
 * lines and expands it into its lowest-level labels, each with its on-hand location; other
 * endpoints split a label, validate a target location and pass the final move to the
 * inventory-move service. A second flow lists the picked assignment lines of a work-feed order and
 * fills a configured Bluetooth printer template once per line. Private helpers check
 * first-in-first-out by receipt date and decide whether a scanned package may serve a shipping
 * order, collecting replacement on-hand entries through HandlePackOnhandView.
 */
using CYVIVO.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.Services;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Items;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.Interfaces
{
	public partial class ShipmentController: DomainController, IShipmentService
	{
		#region 【WORD】配件备货

		/// <summary> 【WORD】配件备货(新)：扫描标签
		/// </summary>
		/// <param name="requireQtyDtls">发货明细model</param>
		/// <param name="warehouseId">仓库Id</param>
		/// <param name="snNo">扫描标签号</param>
		/// <param name="isAutoUnBind">自动解绑 Y:是，N:否</param>
		/// <returns>标签信息</returns>
		[ApiService(name = "配件备货(新)：扫描标签", opLogType = OperateLogType.Edit)]
        [ApiReturn(name = "标签信息")]
		public virtual List<SparePartLabelModel> GetSparePartLabels([ApiParameter(name = "发货明细model")] List<RequireQtyDtlModel> requireQtyDtls, [ApiParameter(name = "仓库Id")] double warehouseId, [ApiParameter(name = "扫描标签号")] string snNo, [ApiParameter(name = "自动解绑")]bool isAutoUnBind)
		{
			var packingLabelService = AppRuntime.Service.Resolve<PackingLabelSnService>();
			var wareHouseController = AppRuntime.Service.Resolve<WarehouseController>();
			List<SparePartLabelModel> results = new List<SparePartLabelModel>();
			// A null result means the scanned number matched no label, which falls through to the
			// "does not exist" exception at the end.
			var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(snNo, true, new EagerLoadOptions().LoadWithViewProperty());
			// Distinct item ids of the required lines; a label whose item is not among them is
			// rejected before any quantity or on-hand check.
			var rItemList = requireQtyDtls.Select(p => p.ItemId).Distinct().ToList();
			if (label != null)
			{
				// GetValueOrDefault turns a missing item id into 0, so such a label passes only if
				// some required line carries item id 0.
				if (!rItemList.Contains(label.ItemId.GetValueOrDefault()))
				{
					throw new ValidationException("扫描标签相关物料[{0}]并非所需物料".L10nFormat(label.ItemCode));
				}
				// For outer-package labels, any single line of this item whose remaining quantity
				// is below the label quantity rejects the scan. For example, Qty 10 with HadQty 6
				// leaves 4, so an outer label of 5 fails.
				var requireQtyDtlList = requireQtyDtls.Where(p => p.ItemId == label.ItemId).ToList();
				// 外包标签要校验数量必须一致
				if (label.PackageUnitType == PackageUnitType.OutPackage && requireQtyDtlList.Any(w=>w.Qty-w.HadQty < label.Qty))
				{
					throw new ValidationException("扫描标签为外包标签，相关物料[{0}]数量超过所需数量".L10nFormat(label.ItemCode));
				}
				//获取检验是否同实物配置项的值
				var wareHouseExt = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.WareHouseExtController>().GetWareHouseExt(warehouseId);
				// Decides which labels the scan stands for. Without auto-unbind, the scanned label
				// is always expanded to its lowest-level labels. With auto-unbind, an inner label
				// stands alone and an outer label is expanded. Any other unit type leaves the list
				// empty, so no rows are added.
				EntityList<PackingLabelEx> allPLabelExList = new EntityList<PackingLabelEx>();
                if (isAutoUnBind==false)
                {
                    allPLabelExList = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());
				}
				else if (label.PackageUnitType == PackageUnitType.InPackage)
				{
					allPLabelExList.Add(label);
				}
				else if (label.PackageUnitType == PackageUnitType.OutPackage)
				{
					allPLabelExList = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());
				}
				//校验SN是否可用
				ValidateSn(warehouseId, label, allPLabelExList, wareHouseExt.IsSameOnhand, isAutoUnBind);
				// A single on-hand lookup covers all expanded label numbers. Its one OnhandId, LPN
				// and location code are copied into every returned row.
				LabelOnhandData labelOnhandData = GetLabelOnhand(allPLabelExList.Select(p => p.No).ToList());
				allPLabelExList.ForEach(p => 
				{
					SparePartLabelModel model = new SparePartLabelModel();
					model.Id = p.Id;
					model.Sn = p.No;
					model.Qty = p.Qty;
					model.ItemId = p.ItemId.GetValueOrDefault();
					// Value throws when the package rule or packing type is null, whereas a
					// missing ItemId quietly becomes 0.
					model.ItemPackageRuleId = p.ItemPackageRuleId.Value;
					model.PackingTypeId = p.PackingTypeId.Value;
					model.ItemUnitName = p.ItemUnitName;
					model.OnhandId = labelOnhandData.OnhandId;
					model.LPN = labelOnhandData.LPN;
					model.StorageLocCode = labelOnhandData.StorageLocCode;
					results.Add(model);
				});
			}
			else
			{
				// Reached only when no label matched the scanned number.
				throw new ValidationException("扫描标签{0}不存在！".L10nFormat(snNo));
			}
			return results;
		}

		/// <summary> 【WORD】配件备货(新)：标签拆分
		/// </summary>
		/// <param name="model">标签拆分model</param>
		[ApiService(name = "配件备货(新)：标签拆分", opLogType = OperateLogType.Edit)]
		public virtual void LabelSplitData([ApiParameter(name = "标签拆分model")] LabelSplitModel model)
		{
			// The split is sent as a submit request with exactly one entry: the new label number
			// carrying the split-off quantity from the original label.
			SubmitSplitData data = new SubmitSplitData();
			data.LabelNo = model.OriLabelNo;
			data.SplitDataList = new List<SplitData>();
			data.SplitDataList.Add(new WMS.Interfaces.Datas.SplitData() { No = model.NewLabelNo, Qty = model.Qty });
			AppRuntime.Service.Resolve<IFPackingLabelController>().SubmitLabelSplitData(data);
		}

		/// <summary> 【WORD】配件备货(新)：校验目标库位
		/// </summary>
		/// <param name="warehouseId">仓库Id</param>
		/// <param name="locStr">库位编码</param>
		/// <returns>目标库位Id</returns>
		[ApiService(name = "配件备货(新)：校验目标库位", opLogType = OperateLogType.Edit)]
		[ApiReturn(name = "目标库位Id")]
		public virtual double ValidateTargetLoc([ApiParameter(name = "仓库Id")] double warehouseId, [ApiParameter(name = "库位编码")] string locStr)
		{
			// The location must belong to the given warehouse, match the code exactly and be
			// enabled. If several match, the first one's id is returned.
			var loc = this.Query<StorageLocation>().Where(w => w.WarehouseId == warehouseId && w.Code == locStr && w.State == StorageLocationState.Enable).FirstOrDefault();
			if(loc == null)
			{
				throw new ValidationException("目标库位不属于当前仓库或目标库位未启用！".L10N());
			}
			return loc.Id;
		}

		/// <summary> 【WORD】配件备货(新)：提交
		/// </summary>
		/// <param name="models">模型</param>
		/// <param name="isAutoUnBind">是否自动解绑</param>
		[ApiService(name = "配件备货(新)：提交", opLogType = OperateLogType.Edit)]
		public virtual void SubmitSpareParts(List<SparePartRIDMoveModelBase> models, bool isAutoUnBind)
		{
			// Only forwards to the overridable method below, which does the work.
			this.SubmitSparePartsReedIdData(models,isAutoUnBind);
		}
		/// <summary>
		/// 提交
		/// </summary>
		/// <param name="models">模型</param>
		/// <param name="isAutoUnBind">是否自动解绑</param>
		public virtual void SubmitSparePartsReedIdData(List<SparePartRIDMoveModelBase> models, bool isAutoUnBind)
		{
			// The stock move itself, including any unbinding when isAutoUnBind is set, is carried
			// out by the IInvMove implementation.
			AppRuntime.Service.Resolve<IInvMove>().SubmitSparePartsReedIdData(models, isAutoUnBind);
		}
		/// <summary>  领料单标签打印:扫描单号
		/// </summary>
		/// <param name="no">领料单号</param>
		/// <param name="warehouseId">仓库Id</param>
		/// <param name="assignIds">分配明细</param>
		/// <returns>领料单明细model</returns>
		[ApiService(name = "领料单标签打印:扫描单号", opLogType = OperateLogType.Edit)]
        [ApiReturn(name = "领料单明细model")]
		public virtual List<WorkFeedSODtlModel> GetWorkFeedSODtls([ApiParameter(name = "领料单号")] string no, [ApiParameter(name = "仓库Id")] double warehouseId,[ApiParameter(name="分配明细")]List<double> assignIds)
		{
			// Only transfer-out-to-work-feed orders shipped from this warehouse are found. A
			// number from another warehouse or order type is reported as not existing.
			var sO = this.Query<WorkFeedSO>().Where(p => p.No == no && p.OrderType == OrderType.TransferOut2WorkFeed && p.ShippingWareHouseId == warehouseId)
				.EagerLoad(new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
			if (sO == null)
			{
				throw new ValidationException("领料单[{0}]不存在，请扫描正确的领料单号".L10nFormat(no));
			}
			// Only assignments already picked are listed. A null or empty assignIds keeps all of
			// them, while a non-empty one narrows the list to those ids.
			var assignDtls = sO.ShippingOrderAssignList.Where(p => p.IsPicking).ToList();
			if (assignIds!=null&&assignIds.Any())
			{
				assignDtls = assignDtls.Where(t => assignIds.Contains(t.Id)).ToList();
			}
			// This also fires when assignIds names only unpicked or unknown assignments.
			if (!assignDtls.Any())
			{
				throw new ValidationException("该领料单不存在已拣货的分配明细".L10N());
			}
			List<WorkFeedSODtlModel> models = new List<WorkFeedSODtlModel>();
			foreach (var item in assignDtls)
			{
				var model = new WorkFeedSODtlModel();
				model.Id = item.Id;
				model.SONo = sO.No;
				model.WorkOrderNo = sO.WorkOrderNo;
				model.ItemId = item.ItemId;
				model.ItemCode = item.ItemCode;
				model.ItemName = item.ItemName;
				model.ItemSpecificationModel = item.ItemSpecificationModel;
				model.ItemManager = item.ItemManagerName;
				// Lot and ProductBatch are both taken from LotAtt04; the print template fills
				// {Lot} from ProductBatch.
				model.Lot = item.LotAtt04;
				model.ProductBatch = item.LotAtt04;
				// An assignment without a picking quantity is shown with quantity 0.
				model.Qty = item.PickingQty.GetValueOrDefault();
				model.Department = sO.EnterpriseName;
				models.Add(model);
			}
			return models;
		}

		/// <summary>领料单标签打印:打印标签
		/// </summary>
		/// <param name="dtlModels">领料单明细数据</param>
		/// <param name="qty">打印数量</param>
		/// <returns>蓝牙指令</returns>
		[ApiService(name = "领料单标签打印:打印标签", opLogType = OperateLogType.Edit)]
		[ApiReturn(name = "蓝牙指令")]
		public virtual string PrintWorkFeedSODtlDatas([ApiParameter(name = "领料单明细数据")] List<WorkFeedSODtlModel> dtlModels, [ApiParameter(name = "打印数量")]decimal? qty)
		{
			// Null, zero or negative copy counts are rejected. The value is substituted into the
			// template as {PrintQty}.
			if (!qty.HasValue || qty <= 0)
			{
				throw new ValidationException("请填写正确的打印数量".L10N());
			}
			return GetBtCommand(dtlModels, qty.Value);

		}

		/// <summary>
		/// 获取标签蓝牙指令
		/// </summary>
		/// <param name="dtlModels">领料单明细数据</param>
		/// <param name="qty">打印数量</param>
		/// <returns>蓝牙指令</returns>
		public virtual string GetBtCommand(List<WorkFeedSODtlModel> dtlModels, decimal qty)
		{
			var listCmd = new List<string>();
			// The template is read from configuration registered for the WorkFeedSO type. A
			// missing config or an empty template both stop printing.
			var config = ConfigService.GetConfig<WorkFeedSOBtPrintConfigValue>(new WorkFeedSOBtPrintConfig(), typeof(WorkFeedSO));
			string template = config?.BtTemplate;
			if (string.IsNullOrEmpty(template))
			{
				throw new ValidationException("工单发料【蓝牙指令模板配置】配置项未维护【蓝牙指令模板】，请维护！".L10N());
			}
			List<string> soNos=dtlModels.Select(p=>p.SONo).ToList();
			// Each referenced order is loaded once and keyed by number, so customer name and
			// specification lookups need no query per line.
			var soDic=this.Query<WorkFeedSO>().Where(p=>soNos.Contains(p.No)).ToList(new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p=>p.No);
			dtlModels.ForEach(w => {
				string customerName = "";
                string blueToothSpecificationModel1 = "";
                string blueToothSpecificationModel2 = "";
                string blueToothSpecificationModel3 = "";
                // When a line's order is not found, the customer name and all three specification
                // pieces stay empty.
                if (soDic.ContainsKey(w.SONo))
                {
                    customerName = soDic[w.SONo].CustomerName;
                    // The order's specification text is cut into 10-character pieces for three
                    // printer lines. At 25 characters, the pieces are 0–9, 10–19 and 20–24. At 15
                    // characters, they are 10 and 5 with the third empty. At 10 or fewer, the
                    // whole text goes on line one.
                    if (soDic[w.SONo].ItemSpecificationModel.Length > 10)
                    {
                        if (soDic[w.SONo].ItemSpecificationModel.Length <= 20)
                        {
                            blueToothSpecificationModel1 = soDic[w.SONo].ItemSpecificationModel.Substring(0, 10);
                            blueToothSpecificationModel2 = soDic[w.SONo].ItemSpecificationModel.Substring(10);
                            blueToothSpecificationModel3 = string.Empty;
                        }
                        else
                        {
                            blueToothSpecificationModel1 = soDic[w.SONo].ItemSpecificationModel.Substring(0, 10);
                            blueToothSpecificationModel2 = soDic[w.SONo].ItemSpecificationModel.Substring(10, 10);
                            blueToothSpecificationModel3 = soDic[w.SONo].ItemSpecificationModel.Substring(20);
                        }
                    }
                    else
                    {
                        blueToothSpecificationModel1 = soDic[w.SONo].ItemSpecificationModel;
                        blueToothSpecificationModel2 = string.Empty;
                        blueToothSpecificationModel3 = string.Empty;

                    }
                }
				// Each placeholder is replaced literally. {BarCode} is filled with the work order
				// number and {ItemSpecificationModel} with the line's own unsplit text.
				var cmd = template.Replace("{PrintQty}",qty.ToString())
					.Replace("{WorkOrderNo}",w.WorkOrderNo)
					.Replace("{SONo}",w.SONo)
					.Replace("{ItemCode}",w.ItemCode)
					.Replace("{ItemName}",w.ItemName)
					.Replace("{ItemSpecificationModel}",w.ItemSpecificationModel)
					.Replace("{Lot}",w.ProductBatch)
					.Replace("{Qty}",w.Qty.ToString())
					.Replace("{Department}",w.Department)
					.Replace("{CustomerName}", customerName)
					.Replace("{ProductSpecificationModel1}", blueToothSpecificationModel1)
					.Replace("{ProductSpecificationModel2}", blueToothSpecificationModel2)
					.Replace("{ProductSpecificationModel3}", blueToothSpecificationModel3)
					.Replace("{BarCode}",w.WorkOrderNo);
				// Line feeds in the template become CRLF, and each command is terminated with
				// CRLF.
				cmd = cmd.Replace("\n", "\r\n");
				cmd = cmd + "\r\n";
				listCmd.Add(cmd);
			});
			// Commands are joined with another CRLF, so consecutive commands are separated by an
			// empty line.
			return string.Join("\r\n", listCmd);
		}
		/// <summary>
		/// Applies only to batch-managed items in a warehouse with a positive FifoDays. The check
		/// runs only when the scanned stock is recent, meaning its receipt date (LotAtt03) plus
		/// FifoDays is still in the future; older stock passes without further checks.
		/// </summary>
		private void CheckOnhand(LotLpnOnhand onhand, ItemStockData itemStockData, CYVIVO.WMS.Common.WareHouseExt warehouseExt)
		{
			if (itemStockData.IsBatch == true)
			{
				if (warehouseExt != null && warehouseExt.FifoDays > 0)
				{
					// For example, with FifoDays 7 and the scanned stock received 3 days ago, the
					// check runs. If the oldest matching stock was received 10 days ago, its date
					// plus 7 is already past, and the scan is rejected.
					if (onhand.LotAtt03.Value.AddDays((double)warehouseExt.FifoDays) > DateTime.Now)
					{
						var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
                        var allLabOList=invOnhandController.GetLotLpnOnhands(onhand.WarehouseId, e =>
                      {
                          // Comparable stock must match the item, extension property name and
                          // value, project, task and storer. It must be available, have a receipt
                          // date, and sit in an enabled, unfrozen pick location.
                          e.Where(p => p.ItemId == onhand.ItemId && p.ItemExtPropName == onhand.ItemExtPropName && p.ProjectNo == onhand.ProjectNo && p.TaskNo == onhand.TaskNo && p.StorerCode == onhand.StorerCode && p.ItemExtProp == onhand.ItemExtProp && p.Lot.LotAtt03 != null && p.State == OnhandState.Available);
                          e.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.State == StorageLocationState.Enable && b.IsFrozen == false && b.IsPick);
                      }, null);
                        if (allLabOList.Count == 0) { throw new ValidationException("沒找到库存，[物料{0},收货日期有值,库位是拣货]".L10nFormat(onhand.ItemCode)); }
                        // Only the earliest receipt date among comparable stock decides the
                        // outcome.
                        var FirLpo=allLabOList.OrderBy(p => p.LotAtt03).FirstOrDefault();
                        if (FirLpo.LotAtt03.Value.AddDays((double)warehouseExt.FifoDays) < System.DateTime.Now) { throw new ValidationException("最小收货日期<当前日期-FIFO允许差异天数"); }
                    }
                }
			}
		}


        /// <summary>
        /// 校验ONHAND是否先到先出
        /// </summary>
        /// <param name="onhandIds"></param>
        public virtual void CheckOnhandFifo(List<double> onhandIds)
        {
            var itemService = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // The on-hand rows are loaded with view properties, and an empty result stops the
            // check.
            var Olist = onhandController.GetLotLpnOnhand(onhandIds, new EagerLoadOptions().LoadWithViewProperty());
            if (!Olist.Any())
            {
                throw new ValidationException("库存不存在".L10N());
            }
            var itemIds = Olist.Select(p => p.ItemId).Distinct().ToList();

            var ItemStockDataList = itemService.GetItemStockData(itemIds);//查询物料参数

            // The warehouse settings are taken from the first row's warehouse and applied to every
            // row.
            var wareHouseExt = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.WareHouseExtController>().GetWareHouseExt(Olist.FirstOrDefault().WarehouseId);//查询仓库参数

            foreach (var item in Olist)
            {
                // Each row is checked against its own item's stock parameters.
                ItemStockData itemStockData = ItemStockDataList.FirstOrDefault(p => p.ItemId == item.ItemId);//设置物料参数
                // 校验先进先出
                CheckOnhand(item, itemStockData, wareHouseExt);
            }
        }

		/// <summary>
		/// 获取分配明细序列号
		/// </summary>
		/// <param name="soId">单据ID</param>
		/// <param name="assignId">分配ID</param>
		/// <returns>返回分配明细序列号列表：List<ShippingOrderSnData></returns>
		[ApiService(name = "获取分配明细序列号", opLogType = OperateLogType.Edit)]
		[ApiReturn(name = "返回分配明细序列号列表：List<ShippingOrderSnData>")]
		public virtual List<ShippingOrderSnData> ShippingOrderSnData([ApiParameter(name = "单据ID")]double soId, [ApiParameter(name="分配ID")]string assignId)
		{
			EagerLoadOptions options = new EagerLoadOptions();
			//提出关联
			options.LoadWith(ShippingOrderSn.ItemProperty);
			// The SN records for the order and assignment are loaded with Item eagerly, so
			// Item.Code and Item.Name are available when mapping.
			var dtls = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnList(soId, assignId, options);
			// AssignDetailId is taken from the SN record's own Id.
			var dtlList = dtls.Select(p => new ShippingOrderSnData() { AssignDetailId=p.Id, LineNo=p.LineNo,AssignId=p.AssignId, Sn=p.SN, Qty=p.Qty, ItemId=p.ItemId, ItemCode=p.Item.Code, ItemName=p.Item.Name }).ToList();
			return dtlList;
		}

        /// <summary>
        /// Decides whether a scanned package may be used for the shipping order and returns
        /// replacement on-hand entries. When the order picks by package, a package with no
        /// assignment record needs a replacement from HandlePackOnhandView, or the scan fails. An
        /// assigned package must be in Assign state. If it is assigned to another order, a
        /// replacement is sought; if it belongs to this order, an empty list is returned. When the
        /// order does not pick by package, any assignment record rejects the scan.
        /// </summary>
        private List<string> CheckPackOnhandView(string soNo, string packNo)
        {
            bool isPickByPackage = AppRuntime.Service.Resolve<ShippingOrderService>().CheckIsPickByPackage(soNo);
            List<string> onhandList = new List<string>();

            var pkAs = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.PackingLabelAssignController>().GetPackingAssign(packNo);
            if (isPickByPackage)
            {
                if (pkAs == null)
                {
                    // HandlePackOnhandView appends its findings to onhandList; an empty list
                    // afterwards means no replacement package was found.
                    HandlePackOnhandView(soNo, packNo, onhandList);

                    if (onhandList.Count == 0)
                    {
                        throw new ValidationException("包装在包装分配表不存在并且没有找到可替换的包装".L10nFormat(packNo));//出错
                    }
                }
                else
                {
                    if (pkAs.PackageState != CYVIVO.WMS.Common.PackageState.Assign)
                    {
                        throw new ValidationException("包装在包装分配表不能是分配".L10N());//出错
                    }
                    if (pkAs.OrderNo != soNo)
                    {
                        HandlePackOnhandView(soNo, packNo, onhandList);

                        if (onhandList.Count == 0)
                        {
                            throw new ValidationException("包装的发运单不是当前发运单，并且没有找到可替换的包装".L10nFormat(packNo));//出错
                        }
                    }
                }
            }
            else
            {
                if (pkAs != null)
                {
                    throw new ValidationException("发运单不是按包装分配，扫描包装不能在包装分配表中出现".L10N());//出错
                }
                else
                {
                    return onhandList;
                }
            }
            // Replacements are deduplicated before being returned.
            return onhandList.Distinct().ToList();
        }

        /// <summary>
        /// Follows the same rules as CheckPackOnhandView, but the caller supplies the
        /// pick-by-package flag instead of it being looked up from the order.
        /// </summary>
        private List<string> CheckPackOnhandViewOnLiku(string soNo, string packNo, bool IsPickByPackage)
        {
            List<string> onhandList = new List<string>();

            var pkAs = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.PackingLabelAssignController>().GetPackingAssign(packNo);
            if (IsPickByPackage)
            {
                if (pkAs == null)
                {
                    // Here too, HandlePackOnhandView fills onhandList, and an empty list
                    // afterwards stops the scan.
                    HandlePackOnhandView(soNo, packNo, onhandList);

                    if (onhandList.Count == 0)
                    {
                        throw new ValidationException("包装在包装分配表不存在并且没有找到可替换的包装".L10nFormat(packNo));//出错
                    }
                }
                else
                {
                    if (pkAs.PackageState != CYVIVO.WMS.Common.PackageState.Assign)
                    {
                        throw new ValidationException("包装在包装分配表不能是分配".L10N());//出错
                    }
                    if (pkAs.OrderNo != soNo)
                    {
                        HandlePackOnhandView(soNo, packNo, onhandList);

                        if (onhandList.Count == 0)
                        {
                            throw new ValidationException("包装的发运单不是当前发运单，并且没有找到可替换的包装".L10nFormat(packNo));//出错
                        }
                    }
                }
            }
            else
            {
                if (pkAs != null)
                {
                    throw new ValidationException("发运单不是按包装分配，扫描包装不能在包装分配表中出现".L10N());//出错
                }
                else
                {
                    // A package never assigned to an order that does not pick by package is
                    // accepted with no replacements.
                    return onhandList;
                }
            }
            return onhandList.Distinct().ToList();
        }
        #endregion
    }
}
