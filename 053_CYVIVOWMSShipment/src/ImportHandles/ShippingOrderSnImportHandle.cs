/*
 * Imports serial numbers against shipping order allocations: each row pairs a serial number with
 * an allocation ID and is checked before anything is written. The import framework calls
 * CreaetColumnValid and then the per-column validators for each row. Those validators load and
 * cache shipping order details, packing labels, serial state, item stock settings and allocations
 * in the dictionaries on this instance. ProcessBusinessDataHandle then runs CheckPackage over the
 * same caches and, if no row carries an error message, saves the serial numbers, marks them as
 * sent and updates package allocations in one transaction. Validators report problems only by
 * appending text to a row's message column; their return value is always true.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.WMS.Common;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.Labels;
using CYVIVO.PO;
using CYVIVO.Services;
using SNState = CYVIVO.WMS.Common.SNState;
namespace CYVIVO.WMS.Shipment.ImportHandles
{
    /// <summary>
    /// Registered with a transient lifestyle, so the caches below belong to this instance and are
    /// not shared with other resolutions of the service.
    /// </summary>
    [Service(FallbackType = typeof(ShippingOrderSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ShippingOrderSnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Order matters: ColIndex turns these names into column positions, so the serial number is
        /// expected in column 0 and the allocation ID in column 1, and several lookups read column
        /// 0 directly as the serial number.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "序列号", "分配ID" };
        /// <summary>
        /// 内存数据：发运单明细 分配ID=>ShippingOrderDetail,校验通过的数据添加
        /// </summary>
        public Dictionary<string, ShippingOrderDetail> dicShippingOrderDetail { get; set; }
        /// <summary>
        /// 内存数据：发运单分配 分配ID=>ShippingOrderAssign,校验通过的数据添加
        /// </summary>
        public Dictionary<string, ShippingOrderAssign> dicShippingOrderAssign { get; set; }
        /// <summary>
        /// 内存数据：PackingLabelEx 包装标签数据：序列号=>PackingLabelEx,校验通过的数据添加
        /// </summary>
        public Dictionary<string, PackingLabelEx> dicPackingLabel { get; set; }
        /// <summary>
        /// 内存数据：LabelSnBaseData 标签sn数据：序列号=>LabelSnBaseData,校验通过的数据添加
        /// </summary>
        public Dictionary<string, LabelSnBaseData> dicPackingLabelSn { get; set; }
        /// <summary>
        /// 内存数据：PackingLabelAssign 包装分配数据：标签号=>PackingLabelAssign,通过qs添加
        /// </summary>
        public Dictionary<string, PackingLabelAssign> dicAssignLabel { get; set; }
        /// <summary>
        /// 内存数据:物料库存数据
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }
        /// <summary>
        /// 内存数据:包装标签根数据
        /// </summary>
        public List<PackingLabelRoot> labelRoots { get; set; }

        /// <summary>
        /// Maps an import column name to its validator; filled by CreaetColumnValid.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        #region IBusinessImport 接口实现
        /// <summary>
        /// 创建 ColumnValidList
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // The allocation ID validator is added before the serial number validator. VaildSn
            // only checks rows whose allocation ID is already cached in dicShippingOrderDetail,
            // which only VaildAssignId fills.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Char, true, VaildAssignId));
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Char, true, VaildSn));
            return this;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clearing and nulling each cache means any later validation call would find null and
            // reload from the services.
            if (dicShippingOrderDetail != null) { dicShippingOrderDetail.Clear(); dicShippingOrderDetail = null; }
            if (dicShippingOrderAssign != null) { dicShippingOrderAssign.Clear(); dicShippingOrderAssign = null; }
            if (dicPackingLabel != null) { dicPackingLabel.Clear(); dicPackingLabel = null; }
            if (dicPackingLabelSn != null) { dicPackingLabelSn.Clear(); dicPackingLabelSn = null; }
            if (dicAssignLabel != null) { dicAssignLabel.Clear(); dicAssignLabel = null; }
            if (dicItemStock != null) { dicItemStock.Clear(); dicItemStock = null; }
            if (labelRoots != null) { labelRoots.Clear(); labelRoots = null; }
        }

        #region 数据验证
        /// <summary>
        /// 分配ID的数据验证：1、明细行是否存在；2、明细行状态必须满足已分配-已拣货
        /// </summary>
        /// <param name="obj">分配ID</param>
        /// <param name="messageTip">错误提示</param>
        /// <param name="dr">错误行</param>
        /// <returns></returns>
        private bool VaildAssignId(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Lazily created on the first row, so every row after that shares the same detail
            // cache.
            if (dicShippingOrderDetail == null)
            {
                dicShippingOrderDetail = new Dictionary<string, ShippingOrderDetail>();
            }
            string assignId = obj.ToString();
            // A cache hit skips the service call, so each allocation ID that passes is loaded once
            // per import. IDs that fail are never cached and are queried again on every row that
            // repeats them.
            if (!dicShippingOrderDetail.ContainsKey(assignId))
            {
                // The parent order ID comes from the framework's parent column. If it does not
                // parse, TryParse leaves smaParentId at 0, and that value is still passed to the
                // lookup.
                var parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                double smaParentId = 0;
                double.TryParse(parentId, out smaParentId);
                var detailData = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailByAssignId(smaParentId, assignId, new EagerLoadOptions().LoadWithViewProperty());
                if (detailData != null)
                {
                    // Orders allocated by package cannot take serial numbers row by row, so the
                    // row is rejected whatever its state.
                    if (detailData.IsPickByPackage)
                    {
                        messageTip = "发运单按包装分配,禁止导入序列号;".L10nFormat(detailData.OrderState.ToLabel());
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else
                    {
                        // Only Assign, PartAssign, PartPicking and PartDelivery are accepted. For
                        // example, a fully delivered or unallocated detail ends up here with an
                        // error.
                        if (detailData.OrderState != ShippingOrderState.Assign && detailData.OrderState != ShippingOrderState.PartAssign && detailData.OrderState != ShippingOrderState.PartPicking && detailData.OrderState != ShippingOrderState.PartDelivery)
                        {
                            messageTip = "发运单明细行状态:[{0}]不是[部分分配、分配、部分拣货、部分发货]状态;".L10nFormat(detailData.OrderState.ToLabel());
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        else
                        {
                            // Only details that pass both checks are cached, and that cache is
                            // what VaildSn and ProcessBusinessDataHandle rely on.
                            dicShippingOrderDetail.Add(assignId, detailData);
                        }
                    }
                }
                else
                {
                    messageTip = "分配明细[{0}]不满足已确认分配，并且未拣货;".L10nFormat(assignId);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            //已经发货的分配明细，不能再导入发运序列号
            if (dicShippingOrderDetail.ContainsKey(assignId) && dicShippingOrderDetail[assignId].OrderState == ShippingOrderState.Delivery)
            {
                messageTip = $"分配明细对应的发运单明细已经发货，不能再导入序列数据;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Always true, even after an error. The import decides pass or fail by whether the
            // message column is non-empty.
            return true;
        }

        /// <summary>
        /// 验证标签号（非包装的容器号）
        /// </summary>
        /// <param name="highestLabels">需要检验的标签ID</param>
        /// <param name="drs">与标签对应的行（用于标记错误，可根据业务自行传入与标签不一致的行DataRow[]）</param>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, DataRow[] drs)
        {
            // Override point called by CheckPackage with the package roots of location-tracked
            // serials. The base version accepts everything.
            return true;
        }

        /// <summary>
        /// 验证标签号（非包装的容器号）
        /// </summary>
        /// <param name="labelNos">需要检验的标签ID</param>
        /// <param name="drs">与标签对应的行（用于标记错误，可根据业务自行传入与标签不一致的行DataRow[]）</param>
        public virtual bool VaildLabel(List<String> labelNos, DataRow[] drs)
        {

            // Override point called by CheckPackage on the loose-serial path with location-tracked
            // serial numbers. The base version accepts everything.
            return true;
        }

        /// <summary>
        /// 获取序列号的其他数据
        /// </summary>
        /// <param name="assignId">分配ID</param>
        /// <param name="label">序列号标签数据</param>
        /// <param name="dr">DataRow</param>
        /// <param name="messageTip">错误消息</param>
        /// <returns>ture通过校验，false为不通过</returns>
        public virtual bool VaildSn(string assignId, PackingLabelEx label, DataRow dr, string messageTip)
        {
            // Override point called at the end of each row's VaildSn after the built-in checks.
            // messageTip is passed by value, so an override reports errors through the row, not
            // through this parameter.
            return true;
        }

        /// <summary>
        /// 获取序列号的数据
        /// </summary>
        /// <param name="obj">序列号</param>
        /// <param name="messageTip">错误消息</param>
        /// <param name="dr">DataRow</param>
        /// <returns></returns>
        public virtual bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var lbls = new List<string>();
            // On the first call, the whole table is scanned, not just this row. Repeated serial
            // numbers in column 0 are flagged on their second and later occurrences. For rows A,
            // B, A, the third row gets the duplicate message and lbls becomes [A, B], which are
            // then loaded in a single query.
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
                for (int j = 0; j < dr.Table.Rows.Count; j++)
                {
                    var currR = dr.Table.Rows[j];
                    var rowSn = currR[0].ToString();
                    if (lbls.Contains(rowSn))
                    {
                        messageTip = $"序列号已经存在，不能再导入;".L10N();
                        AppendErrorMsg(currR, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else
                    {
                        lbls.Add(rowSn);
                    }
                }
                var data = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(lbls);//序列号数据
                // Keyed by label number. Serial numbers the service does not return are simply
                // absent and fail the lookup below.
                dicPackingLabel = data.ToDictionary(p => p.No, p => p);
            }
            // Built from the same lbls list, which is only filled in the block above, so both
            // caches are meant to be created on the same first call.
            if (dicPackingLabelSn == null)
            {
                dicPackingLabelSn = new Dictionary<string, LabelSnBaseData>();
                var sns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(lbls);
                dicPackingLabelSn = sns.ToDictionary(p => p.Sn, p => p);
            }
            if (dicShippingOrderAssign == null)
            {
                dicShippingOrderAssign = new Dictionary<string, ShippingOrderAssign>();
            }
            if (dicItemStock == null)
            {
                dicItemStock = new Dictionary<double, ItemStockData>();
            }
            var sn = obj.ToString();
            // Allocation ID read by position, taken from ColumnNameList.
            var assignId = dr[ColIndex(ColumnNameList[1])].ToString();
            // Rows whose allocation ID failed or was not validated skip every serial check here.
            // Their allocation error is already on the row.
            if (dicShippingOrderDetail != null && dicShippingOrderDetail.Count > 0 && dicShippingOrderDetail.ContainsKey(assignId))
            {
                //验证序列号标签
                var labelData = dicPackingLabel.GetValue<PackingLabelEx>(sn, null);//序列号数据
                // The label must exist and be flagged as a serial label. Otherwise the rest of the
                // checks are skipped for this row.
                if (labelData == null || labelData.IsSequence == false)
                {
                    messageTip = $"序列号不存在或已作废或非序列号标签;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    // Item stock settings are fetched once per item ID and reused for every serial
                    // of that item. CheckPackage and ProcessBusinessDataHandle later read this
                    // cache for the serial model.
                    ItemStockData itemStockData = dicItemStock.ContainsKey(labelData.ItemId.Value) ? dicItemStock[labelData.ItemId.Value] : AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(labelData.ItemId.Value);//物料库存数据
                    //资源id不存在，则添加物料数据
                    if (!dicItemStock.ContainsKey(labelData.ItemId.Value))
                    {
                        dicItemStock.Add(labelData.ItemId.Value, itemStockData);
                    }
                    // May be null when the serial has no base-data record. ValidateSnData reports
                    // that case.
                    var snLabel = dicPackingLabelSn.GetValue<LabelSnBaseData>(sn, null);
                    //验证序列号基本信息
                    ValidateSnData(labelData, itemStockData, snLabel, assignId, dicShippingOrderDetail[assignId], dr);
                    //不存在内存数据,添加序列号物料状态信息
                    if (!dicPackingLabel.ContainsKey(sn))
                    {
                        dicPackingLabel.Add(sn, labelData);
                    }
                    if (snLabel != null && !dicPackingLabelSn.ContainsKey(sn))
                    {
                        dicPackingLabelSn.Add(sn, snLabel);
                    }
                    // Same parent order parsing as in VaildAssignId. A value that does not parse
                    // becomes 0.
                    var parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                    double smaParentId = 0;
                    double.TryParse(parentId, out smaParentId);
                    // The allocation is looked up by order ID, detail ID and allocation ID.
                    // ValidateSoAssign caches it only if it is found, so a missing allocation is
                    // queried again on the next row.
                    if (!dicShippingOrderAssign.TryGetValue(assignId, out ShippingOrderAssign shippingOrderAssign))
                        shippingOrderAssign = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignByAssignId(smaParentId, dicShippingOrderDetail[assignId].Id, assignId, new EagerLoadOptions().LoadWithViewProperty());//序列号对应的分配数据
                    //验证序列号对应的分配数据
                    ValidateSoAssign(shippingOrderAssign, labelData, assignId, dicShippingOrderAssign, dr);
                    //除第三方批次物料的验证
                    VaildSn(assignId, labelData, dr, messageTip);
                }
                // Both branches return true. Errors live only in the message column.
                return true;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// 验证序列号对应的分配数据
        /// </summary>
        /// <param name="shippingOrderAssign">发运分配明细</param>
        /// <param name="labelData">序列号标签数据</param>
        /// <param name="assignId">分配ID</param>
        /// <param name="dicShippingOrderAssign">分配信息</param>
        /// <param name="dr">错误行</param>
        private void ValidateSoAssign(ShippingOrderAssign shippingOrderAssign, PackingLabelEx labelData, string assignId, Dictionary<string, ShippingOrderAssign> dicShippingOrderAssign, DataRow dr)
        {
            var messageTip = string.Empty;
            // Caches the allocation for later rows with the same allocation ID.
            if (shippingOrderAssign != null && !dicShippingOrderAssign.ContainsKey(assignId))
            {
                dicShippingOrderAssign.Add(assignId, shippingOrderAssign);
            }
            // The allocation must be confirmed and not yet picked. Either condition alone triggers
            // the message.
            if (shippingOrderAssign != null && (shippingOrderAssign.IsConfirm == false || shippingOrderAssign.IsPicking == true))
            {
                messageTip = "分配ID:{0}未确认分配或已拣货;".L10nFormat(assignId);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // The picking lot is compared only when the allocation has a picking lot.
            if (shippingOrderAssign != null && shippingOrderAssign.PickingLotId.HasValue && labelData.Lot != shippingOrderAssign.PickingLot.Code)
            {
                messageTip = "分配ID:{0}的拣货批次号:{1}与序列号标签表批次号:{2}不一致;".L10nFormat(assignId, shippingOrderAssign.PickingLot.Code, labelData?.Lot);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // The label's lot must also match the allocation's own lot. A row can therefore
            // collect both lot messages.
            if (shippingOrderAssign != null && labelData.Lot != shippingOrderAssign.Lot.Code)
            {
                messageTip = "分配ID:{0}的分配批次号:{1}与序列号标签表批次号:{2}不一致;".L10nFormat(assignId, shippingOrderAssign.Lot.Code, labelData?.Lot);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
        }

        /// <summary>
        /// Each check below appends its own message independently, so one row can carry several
        /// errors: item mismatch, item not serial-managed, serial not in receipt state, and missing
        /// allocation ID under location tracking.
        /// </summary>
        private void ValidateSnData(PackingLabelEx labelData, ItemStockData itemStockData, LabelSnBaseData snLabel, string assignId, ShippingOrderDetail shippingOrderDetail, DataRow dr)
        {
            var messageTip = string.Empty;
            //校验序列号对应的物料是否：1、对应的物料和分配ID对应的物料是否一致
            if (shippingOrderDetail != null && shippingOrderDetail.ItemId != labelData.ItemId)
            {
                messageTip = $"物料与发运明细的物料不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            if (itemStockData == null || itemStockData.IsSerialNumber == false)
            {
                messageTip = $"物料必须是序列号管理;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Only serials whose state record says Receipt may be shipped. A missing record fails
            // the same way.
            if (snLabel == null || snLabel.SNState != SNState.Receipt)
            {
                messageTip = $"序列号不存在序列号状态表中或序列状态不是入库;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //检查序列号管理物料的分配ID不能为空
            if (itemStockData != null && itemStockData.SerialModel == SerialModel.LocationModel && string.IsNullOrEmpty(assignId))
            {
                messageTip = $"序列号管理模式是位置跟踪模式时,分配ID列不能为空;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
        }

        /// <summary>
        /// 包装类型验证
        /// </summary>
        /// <param name="drs"></param>
        public virtual void CheckPackage(DataRow[] drs)
        {
            // Runs once over the whole batch after the per-row validators, using their caches.
            // Errors are attached to rows whose column 0 matches a flagged serial number.
            List<string> errors = new List<string>();
            var packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            //创建根容器
            var packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Only serial numbers that the label service found are included, because
            // dicPackingLabel holds nothing else.
            var labelNos = dicPackingLabel.Select(p => p.Key).ToList();
            if (labelRoots == null) labelRoots = new List<PackingLabelRoot>();

            // labelRoots is kept for ProcessBusinessDataHandle, which uses it to find top-level
            // packages to update.
            labelRoots = packingLabelExService.GetPackingLabelRoots(labelNos);
            // If any serial sits inside a package, the packaged path below is used. Otherwise the
            // serials are treated as loose.
            var labelNosSn = dicPackingLabel.Where(p => p.Value.PackageNo.IsNotEmpty()).Select(p => p.Value.PackageNo).Distinct().ToList();
            //验证是否包装类型数据
            if (labelNosSn.Any())
            {
                //位置模式的物料编码ID
                var serialItems = dicItemStock.Where(p => p.Value.SerialModel == SerialModel.LocationModel).Select(p => p.Key).Distinct().ToList();
                if (serialItems.Any())
                {
                    var locationLabels = dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    // Selects the root records whose lowest label is one of those serials. Their
                    // No values are the top-level packages that get checked for existing
                    // allocations.
                    var tempLabelsAll = labelRoots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();
                    var tempHighestNos = tempLabelsAll.Select(p => p.No).Distinct().ToList();
                    var tempAssignLabels = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(tempHighestNos);//包装分配数据
                    //获取编码散串件物料的序列号列表
                    var billNos = dicShippingOrderDetail.Select(p => p.Value.ShippingOrderNo).Distinct().ToList();

                    // A top-level package allocated to an order outside this batch blocks the rows
                    // matched by column 0.
                    if (tempAssignLabels.Any(p => !billNos.Contains(p.OrderNo)))
                    {
                        // For example, if serial S sits in top package P and P is allocated to an
                        // order not in billNos, P's roots give LowestNo S, and the row whose
                        // column 0 is S is flagged.
                        var assignedHighestNos = tempAssignLabels.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                        var tempNos = tempLabelsAll.Where(p => assignedHighestNos.Contains(p.No)).Select(p => p.LowestNo).Distinct().ToList();
                        drs.Where(q => tempNos.Contains(q[0].ToString()))
                            .ForEach(d =>
                            {
                                AppendErrorMsg(d, ImportDataHandle.MessageColumnName, $"最上级包装已经分配;".L10N());
                            });
                    }
                    //验证包装类型是否已经配置
                    if (tempLabelsAll.Any())
                    {
                        // Hands the matched roots to the overridable label check.
                        VaildLabel(tempLabelsAll, drs);
                    }
                }
                //检查序列号是否整包装
                errors = packingLabelExController.CheckWholePackage(labelNos);
                if (errors.Any())
                {
                    drs.Where(q => errors.Contains(q[0].ToString()))
                                .ForEach(d =>
                                {
                                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, $"序列号必须整包装导入;".L10N());
                                });
                }
            }
            else
            {
                //获取编码散串件物料的序列号列表
                var tempAssignLabels = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(labelNos);//包装分配数据
                var billNos = dicShippingOrderDetail.Select(p => p.Value.ShippingOrderNo).Distinct().ToList();
                // Loose serials already allocated to another order are flagged on the rows matched
                // by column 0.
                if (tempAssignLabels.Any(p => !billNos.Contains(p.OrderNo)))
                {
                    // On this path, an allocation's PackageNo is compared directly with the serial
                    // number in column 0.
                    var tempHighestNos = tempAssignLabels.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                    drs.Where(q => tempHighestNos.Contains(q[0].ToString()))
                        .ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, $"序列号已经分配;".L10N());
                        });
                }
                //位置模式的物料编码ID
                var serialItems = dicItemStock.Where(p => p.Value.SerialModel == SerialModel.LocationModel).Select(p => p.Key).Distinct().ToList();
                //资源物料，检查序列号对应的包装是否配置，已经分配
                if (serialItems.Any())
                {
                    // Location-tracked loose serials are passed to the string-based label hook.
                    var locationLabels = dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    if (locationLabels.Any())
                    {
                        VaildLabel(locationLabels, drs);
                    }
                }
            }
        }


        /// <summary>
        /// 保存发运单序列号并更新序列号状态
        /// </summary>
        /// <param name="drs">数据行 DataRow</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            var packingLabelSNService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            // An empty batch returns before any check or database work.
            if (drs.Length == 0) return;
            // CheckPackage must run before the error scan so that its package errors also block
            // saving.
            CheckPackage(drs);
            //校验抬头字段允许出现错误
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;
            // DataTable 转 EntityList
            var tool = drs.Select(g => new
            {
                SN = g.Field<string>(ColIndex("序列号")),
                AssignId = g.Field<string>(ColIndex("分配ID")),
                dr = g
            });
            var erpBillSns = new EntityList<ShippingOrderSn>();
            //内存中拣货成功的序列号，用于更改序列号状态
            var sns = new List<string>();
            // The whole batch is saved against the order ID read from the first row. A value that
            // does not parse becomes 0.
            var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double smaParentId = 0;
            double.TryParse(parentId, out smaParentId);
            // Serial numbers already recorded on this order, keyed by themselves for fast lookup.
            var exSns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnNos(smaParentId).ToDictionary(p => p, p => p);

            foreach (var info in tool)
            {
                // A serial already recorded on the order is not inserted again. It is still added
                // to sns, so its state is set to sent as well.
                if (!exSns.ContainsKey(info.SN))
                {
                    //添加发运单序列号
                    var erpSn = new ShippingOrderSn();
                    // These lookups expect the validators to have cached every row's allocation ID
                    // and serial number. Rows reaching here carried no error.
                    erpSn.LineNo = dicShippingOrderDetail[info.AssignId].LineNo;
                    erpSn.AssignId = info.AssignId;
                    erpSn.SN = info.SN;
                    erpSn.Qty = dicPackingLabel[info.SN].Qty;
                    erpSn.ItemId = dicPackingLabel[info.SN].ItemId.Value;
                    erpSn.ShippingOrderId = smaParentId;
                    erpSn.ShippingOrderDetailId = dicShippingOrderDetail[info.AssignId].Id;
                    erpBillSns.Add(erpSn);
                }
                sns.Add(info.SN);
            }
            // The insert, the state change and the package allocation update commit together.
            // Without scope.Complete, the scope rolls back all three.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave<ShippingOrderSn>(erpBillSns);//批量保存
                //关联到标签及分配
                packingLabelSNService.UpdatePackingLabelSnState(sns, (SNState?)SNState.Send);//更改序列号状态
                // Item IDs of location-tracked items, used to pick out which loaded labels need
                // their top-level package allocation updated.
                var serialItems = dicItemStock.Where(p => p.Value.SerialModel == SerialModel.LocationModel).Select(p => p.Value.ItemId).ToList();
                var locationLabels = dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p => p.Value).ToList();
                if (locationLabels.Any())
                {
                    //更改同一个发运订单的拣货状态
                    var tempAssignId = dicShippingOrderDetail.FirstOrDefault().Value.ShippingOrderNo;
                    var tempNosAll = locationLabels.Select(p => p.No).Distinct().ToList();
                    var tempLabelsAll = labelRoots.Where(p => tempNosAll.Contains(p.LowestNo)).Distinct().ToList();
                    // Updates allocations for the top-level packages above the location-tracked
                    // serials, tagged with the ShippingOrder type name.
                    AppRuntime.Service.Resolve<PackingLabelAssignController>().UpdateHigestLabelAssignsByRoots(tempLabelsAll.Select(f => f.No).Distinct().ToList(), tempAssignId, typeof(ShippingOrder).FullName);
                }
                scope.Complete();
            }
        }

        #endregion

        #endregion
        /// <summary>
        /// Position of the name in ColumnNameList, used as a DataRow column index. Returns -1 if
        /// the name is not in the list.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// 给字段增加错误数据.
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <param name="columnName">reuslt列</param>
        /// <param name="errorMsg">错误消息</param>
        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends rather than overwrites, so each failed check adds its message after any
            // earlier ones on the same row.
            row[columnName] += errorMsg;
        }

    }
}
