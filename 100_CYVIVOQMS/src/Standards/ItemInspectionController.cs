/*
 * Builds the inspection-item display data for a material inspection from a production note. Each
 * public entry point walks the same chain: production note, its work-order link, the work order,
 * then the product. From these it derives a fineness key, colour list and Mega/Australia flags,
 * then fetches the highest-version product standard and the model standard. The protected detail
 * loaders return standard rows in the "正常" mode that are active today, with product-standard rows
 * first and model-standard rows appended only when no row with the same Name and CheckTag is
 * already present. Weights are multiplied by 1000 and shown as "value±range"; mesh limits are
 * shown as "low-max".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.QMS.ItemInspections;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.QMS.Common;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 物料检验标准

    /// </summary>
    public class ItemInspectionController : BillBaseController, IItemInspection
    {
        /// <summary>
        /// 获取物料检验项
        /// </summary>
        /// <param name="itemInspectionEvent"></param>
        /// <returns></returns>
        public List<InspectionStandardDetailInfo> GetItemInspections(ItemInspectionEvent itemInspectionEvent)
        {
            //专用设置
            int multiple = 1000;//千倍
            // One entry is produced per colour strand, so a multi-strand standard can yield
            // several rows sharing one GrassSilkSeries.
            List<InspectionStandardDetailInfo> infoList = new List<InspectionStandardDetailInfo>();

            #region 获取标准
            // Each link in the chain is required, and a missing one throws a ValidationException
            // naming the record that could not be followed, so nothing partial is returned.
            ProductionNote productionNoteEvent = Resolve<ProductionNoteController>().GetProductionNote(itemInspectionEvent.ProductionNoteId);
            if (productionNoteEvent == null)
                throw new ValidationException("没有找到Id:[{0}]的生产通知单".L10nFormat(itemInspectionEvent.ProductionNoteId));

            if (productionNoteEvent.ProcessId == null)
                throw new ValidationException("生产通知单:[{0}]没有关联工序".L10nFormat(productionNoteEvent.No));

            // The production note reaches its work order only through this link entity. The first
            // matching link is used, and its view properties are loaded eagerly.
            var silkWoProdNote = this.Query<SilkWOProdNote>()
                .Where(p => p.ProductionNoteId == itemInspectionEvent.ProductionNoteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (silkWoProdNote == null)
                throw new ValidationException("没有找到生产通知单[{0}]与工单的关系".L10nFormat(productionNoteEvent.No));

            WorkOrder workOrder = Resolve<WorkOrderController>().GetWorkOrder(silkWoProdNote.WorkOrderId);
            if (workOrder == null)
                throw new ValidationException("没有找到Id:[{0}]的工单".L10nFormat(silkWoProdNote.WorkOrderId));

            Item product = Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (product == null)
                throw new ValidationException("没有找到工单[{0}]的产品".L10nFormat(workOrder.No));

            // These flags pick the customer-specific standard variants both in the standard lookup
            // and in the duplicate pruning inside GetStandardDetails.
            bool isMega = false;//默认非MMF产品
            bool isAustralia = false;//默认非UAC产品
            if (workOrder != null)
            {
                isMega = workOrder.IsMega;
                isAustralia = workOrder.IsAustralia;
            }
            // 生成检验标准需要的带针线细度按&切分后的数组
            string[] fabricSilkFinenessTypes = Regex.Replace(product.SpecificationModel, @"\s+", "").Split('&');
            // 需要获取标准的需要的细度

            var needCheckFinessType = product.ProductType.Replace("&抗静电纤维", "");
            // For "抗静电纤维" products the lookup key is lowered to match the base fibre. For example,
            // with ProductType "1800D/12F&抗静电纤维", GramWeight "1800" and RootQty "12", the key
            // becomes "1800D/12F", then "1700D/12F", then "1700D/11F".
            if (product.ProductType.Contains("抗静电纤维"))
            {
                // A value that fails to parse is left at 0, so the matching replacement below is
                // skipped and the key keeps that part unchanged.
                decimal.TryParse(product.GramWeight, out decimal weight);
                decimal.TryParse(product.RootQty, out decimal qty);
                if (weight > 0)
                {
                    // The replacement is plain text and hits every occurrence of the GramWeight
                    // string in the key, not only the weight field.
                    needCheckFinessType = needCheckFinessType.Replace(product.GramWeight, (weight - 100).ToString());
                }
                if (qty > 0)
                {
                    // The "F" suffix limits this replacement to the filament-count token, so a
                    // root count of 12 turns "12F" into "11F" without touching other "12"s.
                    needCheckFinessType = needCheckFinessType.Replace(product.RootQty + "F", (qty - 1).ToString() + "F");
                }
            }

            // 需要获取标准的需要的色线编号
            string fabricColor = product.Color.Replace("双色", "").Replace("三色", "").Replace("四色", "");//待检验的色线
            // Colour groups split on '&' line up by position with fabricSilkFinenessTypes. Each
            // group may hold several strands separated by '、', for example "红、蓝&绿" gives groups
            // "红、蓝" and "绿".
            string[] checkColors = fabricColor.Split('&');//原料色线
            int colorCount = checkColors.Count();

            // 获取标准
            var standardsController = Resolve<StandardsController>();
            // A null from either lookup becomes a null Id through ?., and GetStandardDetails then
            // skips that source.
            ItemInspectionStandard itemStandard = standardsController.GetHighestVersionDoc(workOrder.ProductId, InspectionType.ItemInspection, null, needCheckFinessType, isMega, isAustralia);
            ModelInspectionStandard modelStandard = standardsController.GetModelVersionDoc(InspectionType.ItemInspection, null, needCheckFinessType, isMega, isAustralia);

            // This is the five-argument overload, which prunes duplicate names by the
            // Mega/Australia flags. The overload used by GetItemInspection does not take those
            // flags.
            List<ItemInspectionStandardDetail> itemInspectionStandardDetails = GetStandardDetails(itemStandard?.Id, modelStandard?.Id, productionNoteEvent?.CustShortName, isAustralia, isMega);
            #endregion
            #region 生成检验项
            // 快速检验项
            if (itemInspectionStandardDetails.Count == 1)
            {
                // When there is exactly one detail row, it is spread over every strand of every
                // colour group, and the per-strand values are derived from the whole-product
                // value.
                foreach (string fabricColorCheck in checkColors)
                {
                    // The whole value is split evenly between the strands of a group. With
                    // InternalControlVal 0.9 and group "红、蓝", each strand gets 0.9 / 2 * 1000 =
                    // 450. A RootQty of 12 becomes 6 per strand.
                    int colorExtendCount = fabricColorCheck.Split('、').Count();
                    foreach (string color in fabricColorCheck.Split('、'))
                    {
                        ItemInspectionStandardDetail itemInspectionStandardDetail = itemInspectionStandardDetails.FirstOrDefault();
                        decimal internalControlVal = 0;
                        if (itemInspectionStandardDetail.InternalControlVal != null)
                            internalControlVal = itemInspectionStandardDetail.InternalControlVal.Value;
                        internalControlVal = (internalControlVal / colorExtendCount) * 1000;
                        decimal iControlRange = 0;
                        if (itemInspectionStandardDetail.InternalControlRange != null)
                            iControlRange = itemInspectionStandardDetail.InternalControlRange.Value;
                        // The range is not divided by the strand count. With InternalControlRange
                        // 0.05 the text is "450±50".
                        iControlRange = iControlRange * 1000;
                        // The "####.#" pattern prints at most one decimal and no digit for zero,
                        // so a missing value shows as an empty side, e.g. "±50".
                        var val = String.Format("{0:####.#}", internalControlVal);
                        var range = String.Format("{0:####.#}", iControlRange);
                        var result = "{0}±{1}".FormatArgs(val, range);
                        infoList.Add(new InspectionStandardDetailInfo()
                        {
                            GrassSilkSeries = itemInspectionStandardDetail.GrassSilkSeries,
                            WeightText = result,
                            RootQty = itemInspectionStandardDetail.RootQty.HasValue ? itemInspectionStandardDetail.RootQty.Value / colorExtendCount : default(decimal?),
                            Color = color
                        });
                    }
                }
            }
            else
            {
                // With several rows, the row having the largest RootQty is set aside and only the
                // others are matched to colours. If the list is empty, the Where lambda never runs
                // and the result stays empty.
                ItemInspectionStandardDetail maxRootQtyDtl = itemInspectionStandardDetails.OrderByDescending(p => p.RootQty).FirstOrDefault();
                itemInspectionStandardDetails = itemInspectionStandardDetails.Where(p => p.Id != maxRootQtyDtl.Id).ToList();
                foreach (ItemInspectionStandardDetail itemInspectionStandardDetail in itemInspectionStandardDetails)
                {
                    string grassSilkSeries = Regex.Replace(itemInspectionStandardDetail.GrassSilkSeries, @"\s+", "");
                    //針线型号不存在
                    int index = fabricSilkFinenessTypes.ToList().IndexOf(grassSilkSeries);
                    // A row whose series, with whitespace removed, is not one of the product's '&'
                    // parts is skipped. For SpecificationModel "A 100D & B 200D", series "B 200D"
                    // matches index 1.
                    if (index == -1)
                        continue;

                    // The colour group at the same index as the matched series supplies the
                    // strands. For colour "双色红&绿" and index 1, that is "绿".
                    string color = checkColors[index];
                    foreach (string colorExtend in color.Split('、'))
                    {
                        // Here the values are not divided per strand, and a null limit stays null
                        // after lifting and formats as an empty string.
                        decimal? internalControlVal = itemInspectionStandardDetail.InternalControlVal * multiple;// 毫米 = 千分之一米
                        decimal? iControlRange = itemInspectionStandardDetail.InternalControlRange * multiple;// 毫米 = 千分之一米
                        var val = String.Format("{0:####.#}", internalControlVal);
                        var range = String.Format("{0:####.#}", iControlRange);
                        var result = "{0}±{1}".FormatArgs(val, range);

                        // Each strand of the matched group gets its own entry with the row's full
                        // RootQty.
                        infoList.Add(new InspectionStandardDetailInfo()
                        {
                            GrassSilkSeries = itemInspectionStandardDetail.GrassSilkSeries,
                            WeightText = result,
                            RootQty = itemInspectionStandardDetail.RootQty,
                            Color = colorExtend
                        });
                    }
                }
            }
            #endregion
            return infoList;
        }
        /// <summary>
        /// 将数值转换为字符串（去除末尾0）
        /// </summary>
        /// <param name="sourceNumber"></param>
        /// <returns></returns>
        public virtual string ConvertDecimalToString(decimal? sourceNumber)
        {
            // The "0.######" pattern rounds to six decimals and drops trailing zeros, so 1.500
            // gives "1.5" and 2.0000001 gives "2". A null input returns null.
            string sourceStr = sourceNumber == null ? null : sourceNumber.Value.ToString("0.######");//移除末尾0,并四舍五入后转化为字符串
            return sourceStr;
        }

        /// <summary>
        /// 获取物料检验单检验项
        /// </summary>
        /// <param name="itemInspectionEvent"></param>
        /// <returns></returns>
        public virtual InspectionStandardDetailInfo GetItemInspection(ItemInspectionEvent itemInspectionEvent)
        {
            //专用设置
            int multiple = 1000;//千倍
            // Unlike GetItemInspections, this method fills one record that carries the weight text
            // plus any mesh ranges.
            InspectionStandardDetailInfo infoList = new InspectionStandardDetailInfo();
            #region 获取标准
            ProductionNote productionNoteEvent = Resolve<ProductionNoteController>().GetProductionNote(itemInspectionEvent.ProductionNoteId);
            if (productionNoteEvent == null)
                throw new ValidationException("没有找到Id:[{0}]的生产通知单".L10nFormat(itemInspectionEvent.ProductionNoteId));

            if (productionNoteEvent.ProcessId == null)
                throw new ValidationException("生产通知单:[{0}]没有关联工序".L10nFormat(productionNoteEvent.No));

            var silkWoProdNote = this.Query<SilkWOProdNote>()
                .Where(p => p.ProductionNoteId == itemInspectionEvent.ProductionNoteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (silkWoProdNote == null)
                throw new ValidationException("没有找到生产通知单[{0}]与工单的关系".L10nFormat(productionNoteEvent.No));


            WorkOrder workOrder = Resolve<WorkOrderController>().GetWorkOrder(silkWoProdNote.WorkOrderId);
            if (workOrder == null)
                throw new ValidationException("没有找到Id:[{0}]的工单".L10nFormat(silkWoProdNote.WorkOrderId));

            Item product = Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (product == null)
                throw new ValidationException("没有找到工单[{0}]的产品".L10nFormat(workOrder.No));

            bool isMega = false;//默认非MMF产品
            bool isAustralia = false;
            if (workOrder != null)
            {
                isMega = workOrder.IsMega;
                isAustralia = workOrder.IsAustralia;
            }
            // 需要获取标准的需要的细度
            var needCheckFinessType = product.ProductType.Replace("&抗静电纤维", "");

            string fabricColor = product.Color.Replace("双色", "").Replace("三色", "").Replace("四色", "");//待检验的色线
            // Here '、' and '&' are both separators, so "红、蓝&绿" yields three entries.
            List<string> checkColors = fabricColor.Split('、', '&').ToList();//原料色线
            int colorCount = checkColors.Count();

            // 获取标准
            var standardsController = Resolve<StandardsController>();
            // Here the key keeps its gram weight and root count, and only "&抗静电纤维" is removed.
            ItemInspectionStandard itemStandard = standardsController.GetHighestVersionDoc(workOrder.ProductId, InspectionType.ItemInspection, null, needCheckFinessType, isMega, isAustralia);
            ModelInspectionStandard modelStandard = standardsController.GetModelVersionDoc(InspectionType.ItemInspection, null, needCheckFinessType, isMega, isAustralia);

            // This overload takes only the "10米克重" rows, with "briteno" customers getting their
            // special row first. No PELSANOR or LORRENIA pruning is applied.
            List<ItemInspectionStandardDetail> itemInspectionStandardDetails = GetStandardDetails(itemStandard?.Id, modelStandard?.Id, productionNoteEvent?.CustShortName);
            #endregion
            #region 生成检验项
            // 快速检验项
            if (itemInspectionStandardDetails != null && itemInspectionStandardDetails.Count > 0)
            {
                // Only the first row is used, and the three-argument loader lists the special
                // 10-metre rows before the ordinary ones. Both limits go through the same ×1000
                // and "####.#" formatting, e.g. 0.9 and 0.05 give "900±50".
                ItemInspectionStandardDetail itemInspectionStandardDetail = itemInspectionStandardDetails.FirstOrDefault();
                decimal? internalControlVal = itemInspectionStandardDetail.InternalControlVal * multiple;// 毫米 = 千分之一米

                decimal? iControlRange = itemInspectionStandardDetail.InternalControlRange * multiple;// 毫米 = 千分之一米

                // StandardRange is stored scaled but unformatted, so a null source stays null on
                // the record.
                decimal? stdRange = itemInspectionStandardDetail.StandardRange * multiple;// 毫米 = 千分之一米

                var val = String.Format("{0:####.#}", internalControlVal);
                var range = String.Format("{0:####.#}", iControlRange);
                var result = "{0}±{1}".FormatArgs(val, range);
                infoList.WeightText = result;
                infoList.StandardRange = stdRange;
            }
            #region 网布检验项

            // Mesh limits are read only for notes flagged IsMesh. Each one looks up rows by exact
            // name ("宽度", "厚度", "开网长度") with no category filter.
            if (productionNoteEvent.IsMesh == YesNo.Yes)
            {
                var MeshWidthInspectionStandardDetails = GetStandardDetailsEx(itemStandard?.Id, modelStandard?.Id, "宽度");
                if (MeshWidthInspectionStandardDetails != null && MeshWidthInspectionStandardDetails.Count > 0)
                {
                    var MeshWidthInspectionStandardDetail = MeshWidthInspectionStandardDetails.FirstOrDefault();

                    if (MeshWidthInspectionStandardDetail != null)
                    {
                        // The limits are not scaled. LimitLow 1.20 and LimitMax 1.50 become
                        // "1.2-1.5", and a null bound leaves its side empty, e.g. "-1.5".
                        var val = ConvertDecimalToString(MeshWidthInspectionStandardDetail.LimitLow);
                        var range = ConvertDecimalToString(MeshWidthInspectionStandardDetail.LimitMax);
                        var result = "{0}-{1}".FormatArgs(val, range);
                        infoList.MeshWidth = result;
                    }
                }

                // The same first-row and "low-max" handling applies to thickness.
                var MeshThicknessInspectionStandardDetails = GetStandardDetailsEx(itemStandard?.Id, modelStandard?.Id, "厚度");
                if (MeshThicknessInspectionStandardDetails != null && MeshThicknessInspectionStandardDetails.Count > 0)
                {
                    var MeshThicknessInspectionStandardDetail = MeshThicknessInspectionStandardDetails.FirstOrDefault();

                    if (MeshThicknessInspectionStandardDetail != null)
                    {
                        var val = ConvertDecimalToString(MeshThicknessInspectionStandardDetail.LimitLow);
                        var range = ConvertDecimalToString(MeshThicknessInspectionStandardDetail.LimitMax);
                        var result = "{0}-{1}".FormatArgs(val, range);
                        infoList.MeshThickness = result;
                    }
                }

                // The same first-row and "low-max" handling applies to the opening length.
                var MeshLengthInspectionStandardDetails = GetStandardDetailsEx(itemStandard?.Id, modelStandard?.Id, "开网长度");
                if (MeshLengthInspectionStandardDetails != null && MeshLengthInspectionStandardDetails.Count > 0)
                {
                    var MeshLengthInspectionStandardDetail = MeshLengthInspectionStandardDetails.FirstOrDefault();

                    if (MeshLengthInspectionStandardDetail != null)
                    {
                        var val = ConvertDecimalToString(MeshLengthInspectionStandardDetail.LimitLow);
                        var range = ConvertDecimalToString(MeshLengthInspectionStandardDetail.LimitMax);
                        var result = "{0}-{1}".FormatArgs(val, range);
                        infoList.MeshLength = result;
                    }
                }
            }
            #endregion
            #endregion
            return infoList;
        }

        /// <summary>
        /// 获取物料检验单检验项
        /// 规则：
        /// 1.1 如果产品存在MMF客户标准且订单为MMF客户订单，则在检验单上只会显示产品道标准和模式道标准，模式道标准为产品道的替换；
        ///     当MMF客户订单：
        ///         如果产品道没有MMF订单标准，则使用模式道标准并赋值到检验单的产品道检验项上；
        ///         如果模式道没有MMF订单标准，则该项检验项数据为空，反之；
        /// 1.2 如果存在澳洲标准且订单UAC使用该标准，则在检验单上只会显示产品道标准和模式道标准，模式道标准为产品道的替换；
        ///     当UAC订单：
        ///         如果产品道没有UAC订单标准，则使用模式道标准并赋值到检验单的产品道检验项上；
        ///         如果模式道没有UAC订单标准，则该项检验项数据为空，反之；
        /// </summary>
        /// <param name="itemStandardId"></param>
        /// <param name="modelStandardId"></param>
        /// <param name="custShortName"></param>
        /// <returns></returns>
        protected virtual List<ItemInspectionStandardDetail> GetStandardDetails(double? itemStandardId, double? modelStandardId, string custShortName, bool isAustralia = false, bool isMega = false)
        {
            // Product-standard rows are collected first, so they take precedence when model rows
            // are merged in at the end.
            List<ItemInspectionStandardDetail> standardDetailList = new List<ItemInspectionStandardDetail>();
            //获取检验方式
            InspectionMode inspectionMode = this.Query<InspectionMode>().Where(p => p.Name == "正常").FirstOrDefault();
            // A null Id compares false here, so a missing standard adds nothing rather than
            // querying with a null key.
            if (itemStandardId > 0)
            {
                // Details must be in the "正常" inspection mode, active today and in the "克重"
                // category. The start bound is the last millisecond of today, and a null end time
                // means open-ended. A customer whose short name contains "briteno", raw or
                // localized, gets only the "10米克重(日本住友订单)" rows; every other customer gets
                // everything except those rows.
                EntityList<ItemInspectionStandardDetail> details = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == itemStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重")
                    .WhereIf(custShortName.Contains("briteno".L10N()) || custShortName.Contains("briteno"), a => a.Name == "10米克重(日本住友订单)")
                    .WhereIf(!custShortName.Contains("briteno".L10N()) && !custShortName.Contains("briteno"), a => a.Name != "10米克重(日本住友订单)")
                    .ToList();
                // 判断是否是重复的标准，兼容UAC 和 PELSANOR  客户的订单
                if (details.GroupBy(p => p.Name).Count() > 1)
                {
                    // The pruning block runs only when at least two distinct names are present. In
                    // every branch below, only rows whose name occurs more than once can be
                    // removed, and rows with unique names always stay.
                    List<ItemInspectionStandardDetail> removeDetails = new List<ItemInspectionStandardDetail>();
                    // When both flags are set, duplicated names keep the Australia-flagged and
                    // customer-flagged variants and lose the plain rows.
                    if (isAustralia && isMega)// 同时为UAC 和 PELSANOR 的订单
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        // For an order that is both LORRENIA and PELSANOR, duplicated names drop
                        // rows that are neither Australia nor Lorrenia, so the flagged variants
                        // stay.
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.LorreniaCustomer == false).ToList();
                    }
                    else if (isMega && !isAustralia) // 只是MMF的订单
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        // The ternary takes in the whole condition, so it reads as
                        // (itemNames.Contains && LorreniaCustomer == false) ? IsAustralia : false.
                        // For an PELSANOR-only order, only duplicated rows that are non-Lorrenia
                        // and flagged Australia are removed.
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && p.LorreniaCustomer == false ? p.IsAustralia : false).ToList();
                    }
                    else if (!isMega && isAustralia) // 只是UAC 的订单
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        // For a LORRENIA-only order, duplicated names drop Lorrenia rows that are
                        // not flagged Australia.
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.LorreniaCustomer == true).ToList();
                    }

                    // If the flag rules matched nothing, each duplicated name keeps only its row
                    // with the largest Id. For example, two rows with the same name and Ids 5 and
                    // 9 keep Id 9.
                    if (removeDetails.Count == 0)
                    {
                        var removeIOrders = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => new { p.Key, Id = p.Max(t => t.Id) }).ToList();
                        List<string> repeatitemNames = removeIOrders.Select(p => p.Key).ToList();
                        List<double> repeatitemItemIds = removeIOrders.Select(p => p.Id).ToList();
                        removeDetails = details.Where(p => repeatitemNames.Contains(p.Name) && !repeatitemItemIds.Contains(p.Id)).ToList();
                    }
                    // The rows are taken out of details before it is merged, so the caller sees at
                    // most the selected variant for each pruned name.
                    removeDetails.ForEach(p => { details.Remove(p); });
                }
                standardDetailList.AddRange(details);
            }
            // The model standard goes through the same filters and the same pruning as the product
            // standard.
            if (modelStandardId > 0)
            {
                EntityList<ItemInspectionStandardDetail> details = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == modelStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重")
                    .WhereIf(custShortName.Contains("briteno".L10N()) || custShortName.Contains("briteno"), a => a.Name == "10米克重(日本住友订单)")
                    .WhereIf(!custShortName.Contains("briteno".L10N()) && !custShortName.Contains("briteno"), a => a.Name != "10米克重(日本住友订单)")
                    .ToList();

                if (details.GroupBy(p => p.Name).Count() > 1)
                {
                    var removeDetails = new List<ItemInspectionStandardDetail>();

                    if (isAustralia && isMega)// 同时为UAC 和 PELSANOR 的订单
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.LorreniaCustomer == false).ToList();
                    }
                    else if (isMega && !isAustralia) // 只是MMF的订单
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && p.LorreniaCustomer == false ? p.IsAustralia : false).ToList();
                    }
                    else if (!isMega && isAustralia)// 只是UAC 的订单，将存在UAC  的标准移除
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        removeDetails = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.LorreniaCustomer == true).ToList();
                    }

                    if (removeDetails.Count == 0)
                    {
                        var removeIOrders = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => new { p.Key, Id = p.Max(t => t.Id) }).ToList();
                        List<string> repeatitemNames = removeIOrders.Select(p => p.Key).ToList();
                        List<double> repeatitemItemIds = removeIOrders.Select(p => p.Id).ToList();
                        removeDetails = details.Where(p => repeatitemNames.Contains(p.Name) && !repeatitemItemIds.Contains(p.Id)).ToList();
                    }
                    removeDetails.ForEach(p => { details.Remove(p); });
                }
                // A model row is dropped when the product rows already hold the same Name and
                // CheckTag, so the model standard only fills gaps left by the product standard.
                standardDetailList.AddRange(details.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }
            return standardDetailList;
        }

        /// <summary>
        /// 获取10米克重检验标准明细
        /// </summary>
        /// <param name="itemStandardId"></param>
        /// <param name="modelStandardId"></param>
        /// <param name="custShortName"></param>
        /// <returns></returns>
        protected virtual List<ItemInspectionStandardDetail> GetStandardDetails(double? itemStandardId, double? modelStandardId, string custShortName)
        {
            // This loader only returns "克重" rows named "10米克重" or the special 10-metre variant. It
            // applies no Mega/Australia pruning.
            List<ItemInspectionStandardDetail> standardDetailList = new List<ItemInspectionStandardDetail>();
            //获取检验方式
            InspectionMode inspectionMode = this.Query<InspectionMode>().Where(p => p.Name == "正常").FirstOrDefault();
            // For "briteno" customers, the special 10-metre rows are added first, and the ordinary
            // "10米克重" rows are still appended afterwards. Callers take FirstOrDefault, so the
            // special row wins whenever one exists.
            if (custShortName.Contains("briteno".L10N()) || custShortName.Contains("briteno"))
            {
                if (itemStandardId > 0)
                {
                    EntityList<ItemInspectionStandardDetail> itemStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == itemStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重" && a.Name == "10米克重(日本住友订单)")
                        .ToList();
                    standardDetailList.AddRange(itemStandardDetails);
                }

                if (modelStandardId > 0)
                {
                    EntityList<ItemInspectionStandardDetail> modelStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == modelStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重" && a.Name == "10米克重(日本住友订单)")
                        .ToList();
                    // The special rows from the model standard are deduplicated by Name and
                    // CheckTag against those already collected.
                    standardDetailList.AddRange(modelStandardDetails.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
                }
            }
            // The ordinary "10米克重" rows are fetched for every customer. Their name differs from
            // the special variant, so the dedup check never removes them because of a special row.
            if (itemStandardId > 0)
            {
                EntityList<ItemInspectionStandardDetail> itemStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == itemStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重" && a.Name == "10米克重")
                    .ToList();
                standardDetailList.AddRange(itemStandardDetails);
            }
            if (modelStandardId > 0)
            {
                EntityList<ItemInspectionStandardDetail> modelStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == modelStandardId && a.InspectionModeId == inspectionMode.Id && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)) && a.Category == "克重" && a.Name == "10米克重")
                    .ToList();
                // Model rows are appended only when no collected row has the same Name and
                // CheckTag, so a product-standard row wins.
                standardDetailList.AddRange(modelStandardDetails.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }
            return standardDetailList;
        }

        /// <summary>
        /// 获取扩展质量标准配置数据
        /// </summary>
        /// <returns></returns>
        public virtual List<ItemInspectionStandardDetail> GetStandardDetailsEx(double? itemStandardId, double? modelStandardId, string inspectionStdDetailName)
        {
            // This loader matches rows by exact detail name in any category, with the same mode
            // and effective-date rules as the weight loaders.
            List<ItemInspectionStandardDetail> standardDetailList = new List<ItemInspectionStandardDetail>();
            //获取检验方式
            InspectionMode inspectionMode = this.Query<InspectionMode>().Where(p => p.Name == "正常").FirstOrDefault();
            // The date window accepts rows starting no later than the last millisecond of today
            // and ending today or later, or with no end time.
            if (itemStandardId > 0)
            {
                EntityList<ItemInspectionStandardDetail> inspectionStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == itemStandardId
                && a.InspectionModeId == inspectionMode.Id
                && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null))
                && a.Name == inspectionStdDetailName)
                    .ToList();

                standardDetailList.AddRange(inspectionStandardDetails);
            }

            if (modelStandardId > 0)
            {
                EntityList<ItemInspectionStandardDetail> inspectionStandardDetails = this.Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == modelStandardId
                && a.InspectionModeId == inspectionMode.Id
                && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null))
                && a.Name == inspectionStdDetailName)
                    .ToList();

                // A model row fills in only when the product standard has no row with the same
                // Name and CheckTag. Callers then read the first row, which is the product one
                // when both exist.
                standardDetailList.AddRange(inspectionStandardDetails.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }
            return standardDetailList;
        }
    }
}
