/*
 * Validates and saves repacking lists built from scanned SN rows, checks that suite parts in
 * delivery repacking items are packed completely and in the expected ratio, and loads delivery
 * repacking lists and their print template. SubmitRePacking runs ValidationData first, then loads
 * the shipping order and may generate a box number from configuration. It then copies the header
 * fields, adds one detail per scanned row while summing net weight, and saves. CompletedValidation
 * compares the quantities packed per suite part with the ExpectQty of the shipping order details.
 * The lookup methods filter DeliveryRePackingList by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using CYVIVO.WMS.Shipment.Packings.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Packages;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Common.Prints;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController, IRePackingListService
    {
        /// <summary>
        /// Rejects the submission before anything is built: a shipping order number and at least
        /// one scanned row are required, and the optional item, lot and category limits of the new
        /// package must hold.
        /// </summary>
        private void ValidationData(RePackingViewModel model, List<RePackingSnViewModel> snDetails)
        {
            #region 数据验证

            if (model.ShippingOrderNo.IsNullOrEmpty()) { throw new ValidationException("发运单号不能为空".L10N()); }

            if (!snDetails.Any()) { throw new ValidationException("已扫清单不能为空".L10N()); }

            #region 新包装 验证数量

            if (model.ItemQty > 0)
            {
                // Counts distinct ItemId values, so rows for items A, A, B give 2; with ItemQty 1
                // this throws, and an ItemQty of zero or less skips the check.
                var itemQty = snDetails.GroupBy(p => p.ItemId).Count();
                if (itemQty > model.ItemQty)
                {
                    throw new ValidationException("品种数[{0}]超出限制".L10nFormat(itemQty));
                }
            }

            if (model.LotQty > 0)
            {
                // Counts distinct LotCode values the same way; a LotQty of zero or less skips the
                // check.
                var lotQty = snDetails.GroupBy(p => p.LotCode).Count();
                if (lotQty > model.LotQty)
                {
                    throw new ValidationException("批次数[{0}]超出限制".L10nFormat(lotQty));
                }
            }

            // When mixing is forbidden, every scanned row's category must lie under the model's
            // ItemCategoryLevelId.
            if (model.MixedType == MixedType.Forbid)
            {
                var itemController = Service.Resolve<ItemController>();
                List<double> levels = itemController.GetCateLevelNodesByPtreeId(model.ItemCategoryLevelId.Value); //先获取该级类别目录下的所有子节点
                List<double?> itemCateLevelIds = snDetails.Select(p => p.ItemCategoryLevelId).Distinct().ToList();
                // A single row whose category is outside the returned node list is enough to
                // reject the whole package.
                if (itemCateLevelIds.Any(p => !levels.Contains(p.Value)))
                {
                    throw new ValidationException("品类混放超出限制".L10N());
                }
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Public entry point; nothing is loaded or saved until ValidationData has passed.
        /// </summary>
        public virtual void SubmitRePacking(RePackingViewModel model, List<RePackingSnViewModel> snDetails)
        {
            ValidationData(model, snDetails);

            var package = new RePackingList();

            var shippingOrderSrv = Service.Resolve<ShippingOrderService>();
            // The customer, contacts, address and transport company of the package are all copied
            // from this shipping order, so it must exist.
            var shippingOrder = shippingOrderSrv.GetShippingOrder(model.ShippingOrderNo);
            if (shippingOrder == null)
            {
                throw new ValidationException("发运单号[{0}]不存在".L10nFormat(model.ShippingOrderNo));
            }
            package.BoxNo = model.BoxNo;

            // The box number configuration is read for the RePackingList type; when auto creation
            // is on, the generated number replaces the BoxNo typed in the model.
            var boxNoConfig = ConfigService.GetConfig(new BoxNoConfig(), typeof(RePackingList));
            if (boxNoConfig != null && boxNoConfig.IsAutoCreateBoxNo)
            {
                // Auto creation needs a number rule; GenerateSegment is then asked for exactly one
                // number, and its first value becomes the box number.
                if (boxNoConfig.NumberRule == null)
                {
                    throw new ValidationException($"请配置箱号编码规则".L10N());
                }
                package.BoxNo = Service.Resolve<NumberRuleController>().GenerateSegment(boxNoConfig.NumberRule.Id, 1).FirstOrDefault();
            }

            package.Customer = shippingOrder.Customer;
            package.GrossWeight = model.Weigh;
            package.Volume = model.Volume;
            package.Contacts = shippingOrder.Contacts;
            package.Address = shippingOrder.Address;
            package.TransportCompany = shippingOrder.TransportCompany;
            package.BoxType = model.BoxType;


            // Each scanned row becomes one detail, and NetWeight grows by item weight times row
            // quantity, e.g. weight 0.5 and Qty 4 add 2.
            snDetails.ForEach(sn =>
           {
               var detail = new RePackingListDetail();

               detail.Barcode = sn.Barcode;
               detail.ShippingOrderNo = sn.ShippingOrderNo;
               detail.ItemId = sn.ItemId;
               detail.ItemExtProp = sn.ItemExtProp;
               detail.ItemExtPropName = sn.ItemExtPropName;
               detail.LotCode = sn.LotCode;
               detail.Qty = sn.Qty;
               detail.ScanDate = sn.ScanDate;

               package.NetWeight = package.NetWeight + detail.Item.Weight * detail.Qty;

               package.DetailList.Add(detail);
           });

            // Saves the header together with the details added to DetailList above.
            Save(package);
        }

        #region 完成装箱单生成出库单

        /// <summary>
        /// Checked separately for each DeliveryRePackingDetailId group; groups with no Suite-type
        /// item are skipped.
        /// </summary>
        private void CompletedValidation(EntityList<DeliveryReItemList> items, EntityList<ShippingOrderDetail> soDetails)
        {
            //齐套码验证
            foreach (var deliveryDtlItems in items.GroupBy(t => new { t.DeliveryRePackingDetailId }))
            {
                var listDtl = deliveryDtlItems.ToList();

                #region 验证齐套码

                if (listDtl.Any(t => t.ProductType.GetValueOrDefault() == ProductType.Suite))
                {
                    //获取套件齐套码对应的SN
                    var suiteSnIds = listDtl.Where(t => t.ProductType.GetValueOrDefault() == ProductType.Suite).Select(t => t.ShippingOrderSnId).Distinct();

                    // Maps the suite SN ids of the group to their shipping order detail ids.
                    var soSns = Query<ShippingOrderSn>().Where(t => suiteSnIds.Contains(t.Id))
                        .Select(t => new { t.Id, Shipping_Order_Detail_Id = t.ShippingOrderDetailId }).ToList();

                    //获取套件整件对应的SNDetail
                    var suiteDtlIds = soSns.Select(t => t.ShippingOrderDetailId).Distinct();

                    // The shipping order detail rows actually reached by the packed suite SNs.
                    var suiteDtls = soDetails.Where(t => suiteDtlIds.Contains(t.Id));

                    // Their FParentRowId values identify the suite parents whose parts must be
                    // checked.
                    var suitePartRowIds = suiteDtls.Select(t => t.FParentRowId).Distinct();
                    foreach (var parent in soDetails.Where(t => suitePartRowIds.Contains(t.FRowId)))
                    {
                        var part = suiteDtls.Where(t => t.FParentRowId == parent.FRowId);
                        // part holds the children of this parent that were packed; partIds holds
                        // all children. Any child missing from part means the suite is incomplete
                        // and throws.
                        var partIds = soDetails.Where(t => t.FParentRowId == parent.FRowId);
                        
                        //验证是否齐套
                        if (partIds.Select(t => t.Id).Except(part.Select(t => t.Id)).Count() > 0)
                            throw new ValidationException("套件物料必须齐套装箱");
                        
                        // Builds the expected ratio from ExpectQty in Id order: first value, then
                        // divided by each next one, e.g. 2 and 4 give 2 / 4 = 0.5.
                        decimal partRate = 0;
                        foreach (var p in partIds.OrderBy(t=>t.Id)) {
                            if(partRate == 0)
                                partRate = p.ExpectQty;
                            else
                                partRate = partRate / p.ExpectQty;
                        }
                        
                        // Builds the packed ratio the same way from summed packed quantities, e.g.
                        // 1 and 2 give 0.5, which matches 0.5 above and passes; any difference
                        // throws.
                        decimal rate = 0;
                        //验证配比
                        foreach (var item in part.OrderBy(t => t.Id))
                        {
                            var snIdList = soSns.Where(t => t.ShippingOrderDetailId == item.Id).Select(t => t.Id);
                            // Sums the Qty of the group's items whose SN belongs to this detail
                            // row.
                            var qty = listDtl.Where(t => snIdList.Contains(t.ShippingOrderSnId)).Sum(t => t.Qty);
                            if (rate == 0)
                                rate = qty;
                            else
                                rate = rate / qty;
                        }

                        //验证配比
                        if (partRate != rate)
                            throw new ValidationException("套件物料必须齐套装箱");
                    }
                }

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Loads the lists with the given ids, with Customer and DetailList eager-loaded.
        /// </summary>
        private EntityList<DeliveryRePackingList> GetEntities(List<double> idList)
        {
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(DeliveryRePackingList.CustomerProperty);
            eagerLoadOptions.LoadWith(DeliveryRePackingList.DetailListProperty);
            var entities = Query<DeliveryRePackingList>().Where(t => idList.Contains(t.Id)).ToList(null, eagerLoadOptions);
            return entities;
        }

        /// <summary>
        ///  根据Id集合,获取装箱单集合,
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual List<RePackingListData> GetPackingListById(double[] ids, bool includesubmit = true, EagerLoadOptions eagerLoadOptions = null)
        {
            // With includesubmit false, lists in the Submit state are excluded; only Id and
            // RequireDate are copied into the result.
            var els = Query<DeliveryRePackingList>().WhereIf(!includesubmit, t => t.State != DeliveryRePackingState.Submit).Where(t => ids.Contains(t.Id)).ToList(null, eagerLoadOptions);
            return els.Select(t => new RePackingListData()
            {
                Id = t.Id,
                RequireDate = t.RequireDate,
            }).ToList();
        }

        /// <summary>
        ///  根据Id集合,获取装箱单集合,
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryRePackingList> GetDeliveryRePackingListByIds(List<double> idList)
        {
            // Same query and eager loading as GetEntities, exposed publicly.
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(DeliveryRePackingList.CustomerProperty);
            eagerLoadOptions.LoadWith(DeliveryRePackingList.DetailListProperty);
            var entities = Query<DeliveryRePackingList>().Where(t => idList.Contains(t.Id)).ToList(null, eagerLoadOptions);
            return entities;
        }

        public virtual PrintTemplate GetDeliveryListPrintTemplate()
        {
            // The template comes from the DeliveryPrintTemplateConfig registered for
            // DeliveryRePackingList; a missing configuration throws instead of returning null.
            var config = ConfigService.GetConfig(new DeliveryPrintTemplateConfig(), typeof(DeliveryRePackingList));
            if (config == null)
                throw new ValidationException("未找到相关配置项,请检查规则配置".L10N());
            return config.PrintTemplate;
        }
    }
}
