/*
 * Supports inventory on-hand initialization and receiving: it turns submitted initialization data
 * into InventoryInit records with matching printable barcodes, renders stored initialization
 * labels into Bluetooth printer commands, lists ASN delivery lines that still have quantity to
 * receive, and validates a scanned packing label before standard receipt. SetGenerateSnData builds
 * each record through CreateInvOnhandInitData and appends it, with a BarCodeBase, to two lists the
 * caller owns, so both lists grow in step, one entry per generated number.
 * GetOnhandInitLabelBtCommand relies on Split to fit item names onto two template fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Packages;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.NumberRules;
using CYVIVO.PO;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Packages.ItemLabels;
using Newtonsoft.Json;
using CYVIVO.ShipPlan;
using CYVIVO.Core.Items;
using IronPython.Hosting;
using CYVIVO.Services;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Rbac;
using CYVIVO.WMS.Receipt.InvOnhandInit.Configs;
using CYVIVO.WMS.Receipt.InvOnhandInit;
using CYVIVO.CSM;
using System.Net.Http;
using System.Net.Http.Headers;
using CYVIVO.QMS;
using CYVIVO.DataSync;
using Newtonsoft.Json.Serialization;
using CYVIVO.LES;
using Item = CYVIVO.Items.Item;


namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// 创建库存初始化数据
        /// </summary>
        /// <param name="isSerialNumber">物料是否序列号物料</param>
        private InventoryInit CreateInvOnhandInitData(SubmitInvOnhandInitData data, string lotCode, string sn, decimal qty, bool isSerialNumber)
        {
            // The record starts with IsInit false; lot code, serial number and quantity come from
            // the arguments, and everything else is copied from the submitted data.
            InventoryInit invItem = new InventoryInit();
            invItem.ItemId = data.ItemId;
            invItem.IsInit = false;
            invItem.WarehouseId = data.WarehouseId;
            invItem.StorageLocationId = data.LocId;
            invItem.Qty = qty;
            invItem.LotCode = lotCode;
            invItem.Sn = sn;
            invItem.ItemExtPropName = data.ItemExtPropName;
            invItem.ItemExtProp = data.ItemExtProp;
            invItem.Lpn = data.Lpn;
            invItem.StorerCode = data.StoerCode;
            invItem.ProjectNo = data.ProjectNo;
            invItem.TaskNo = data.TaskNo;
            invItem.OnhandState = data.OnhandState;
            invItem.IsSerialNumber = isSerialNumber;
            invItem.ProductBatch = data.ProductBatch;
            return invItem;
        }

        /// <summary>
        /// Generates serial numbers from the number rule of the item's default package rule and,
        /// for each, adds one InventoryInit to onhandInitDatas and one BarCodeBase to results. The
        /// incoming sn and qty arguments are overwritten per label, so only lotCode is used as
        /// passed. Throws ValidationException when the item has no default package rule, or no
        /// suitable rule detail with a number rule.
        /// </summary>
        private void SetGenerateSnData(SubmitInvOnhandInitData data, string lotCode, string sn, decimal qty, bool isSerialNumber, Item item
            , List<BarCodeBase> results, EntityList<InventoryInit> onhandInitDatas)
        {
            var packageController = AppRuntime.Service.Resolve<PackageController>();
            var itemPkgRule = packageController.GetDefaultItemPackageRuleByItemId(data.ItemId);
            if (itemPkgRule == null)
            {
                throw new ValidationException("物料:[{0}]未维护默认包装规则".L10nFormat(item.Code));
            }

            var itemPkgRuleDetail = default(ItemPackageRuleDetail);
            if (isSerialNumber)
            {
                // Serial-number items are labelled at the sequence level of the rule; if no detail
                // is flagged IsSequence, the master unit detail is used instead.
                itemPkgRuleDetail = itemPkgRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.ItemPackageRuleId == itemPkgRule.Id && q.IsSequence == true);
                if (itemPkgRuleDetail == null && itemPkgRule.ItemPackageRuleDetailList.Count > 0)
                {
                    itemPkgRuleDetail = itemPkgRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.IsMasterUnit);
                }
            }
            else
            {
                itemPkgRuleDetail = itemPkgRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.IsMasterUnit);
            }

            // Without a NumberRuleId no serial numbers can be generated, so a missing detail or a
            // detail lacking a rule stops here, before anything is added to the lists.
            if (itemPkgRuleDetail == null || itemPkgRuleDetail.NumberRuleId.HasValue == false)
            {
                throw new ValidationException("物料:[{0}]未维护物料包装规则明细或未维护编码规则".L10nFormat(item.Code));
            }

            int generateQty = 0;
            // A positive MantissaLabelQty makes the first label an odd-quantity remainder label
            // and counts it against GenerateQty. Example: GenerateQty 5, LabelQty 10,
            // MantissaLabelQty 3 gives one label of 3 and four of 10, 43 in total; with
            // MantissaLabelQty 0 it gives five labels of 10.
            if (data.MantissaLabelQty > 0)
            {
                qty = data.MantissaLabelQty;
                // Each call asks the number rule for a segment of one number and takes its first
                // element as the serial number.
                sn = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemPkgRuleDetail.NumberRuleId.Value, 1).FirstOrDefault();
                onhandInitDatas.Add(CreateInvOnhandInitData(data, lotCode, sn, qty, isSerialNumber));

                results.Add(new BarCodeBase
                {
                    No = sn,
                    ItemId = data.ItemId,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemUnitName = item.UnitName,
                    Qty = qty,
                });

                generateQty = data.GenerateQty - 1;
            }
            else
            {
                generateQty = data.GenerateQty;
            }

            // When GenerateQty is 0 or 1 and a remainder label was made, generateQty is zero or
            // negative and no further labels are added.
            if (generateQty > 0)
            {
                for (int i = 0; i < generateQty; i++)
                {
                    qty = data.LabelQty;
                    sn = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemPkgRuleDetail.NumberRuleId.Value, 1).FirstOrDefault();
                    onhandInitDatas.Add(CreateInvOnhandInitData(data, lotCode, sn, qty, isSerialNumber));
                    results.Add(new BarCodeBase
                    {
                        No = sn,
                        ItemId = data.ItemId,
                        ItemCode = item.Code,
                        ItemName = item.Name,
                        ItemUnitName = item.UnitName,
                        Qty = qty,
                    });
                }
            }
        }

        /// <summary>
        /// 获取库存初始化条码转化 蓝牙指令
        /// </summary>
        /// <param name="labelNos">标签集</param>
        [ApiService("蓝牙指令：获取库存初始化条码转化蓝牙指令")]
        [return: ApiReturn("蓝牙指令")]
        public virtual string GetOnhandInitLabelBtCommand([ApiParameter("条码Id")] List<string> labelNos)
        {
            List<string> listCmd = new List<string>();
            string template = string.Empty;
            // The template is read from the on-hand initialization Bluetooth print configuration;
            // a missing config or empty template throws before the label numbers are checked.
            var config = ConfigService.GetConfig<OnhandInitBtPrintConfigValue>(new OnhandInitBtPrintConfig(), typeof(CYVIVO.WMS.Receipt.InvOnhandInit.InventoryInit));
            template = config?.BtTemplate;
            if (template.IsNullOrEmpty())
            {
                throw new ValidationException("未配置标签蓝牙指令模板，请先维护库存初始化中配置项中的【蓝牙打印配置】相关参数".L10N());
            }
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var lblItems = AppRuntime.Service.Resolve<InventoryInitController>().GetInventoryInitLabelList(labelNos, new EagerLoadOptions().LoadWithViewProperty());
            // Only an empty result is rejected; a result with fewer labels than requested is
            // rendered as returned.
            if (lblItems.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }
            lblItems.ForEach(p =>
            {
                // The item name is spread over two ten-character template fields; Split decides
                // how longer names are cut.
                string[] arrItemName = Split(p.ItemName, 10);
                // Product date, inventory date, product batch and supplier name placeholders are
                // always blanked; the quantity is followed directly by the unit name, so 12 and
                // PCS becomes 12PCS; the create date is rendered as yyyy-MM-dd.
                string cmd = template
                    .Replace("{BarCode}", p.Sn)
                    .Replace("{Type}", p.ItemUnitName)
                    .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                    .Replace("{ItemCode}", p.ItemCode)
                    .Replace("{ItemName}", arrItemName[0])
                    .Replace("{ItemName2}", arrItemName[1])
                    .Replace("{ProductDate}", "")
                    .Replace("{InvDate}", "")
                    .Replace("{CreateDate}", p.CreateDate.ToString("yyyy-MM-dd"))
                    .Replace("{ProductBatch}", "")
                    .Replace("{SupplierName}", "")
                    .Replace("{AsnNo}", p.AsnNo)
                    ;
                listCmd.Add(cmd);
            });
            // Commands for all labels are joined with CRLF into one string, in the order the
            // labels were returned.
            return string.Join("\r\n", listCmd);
        }

        /// <summary>
        /// Returns exactly two pieces of at most maxLen characters each; for text no longer than
        /// maxLen the second piece is empty.
        /// </summary>
        private string[] Split(string str, int maxLen)
        {
            string[] arr = new string[2];
            string part1 = str;
            string part2 = string.Empty;
            string end = string.Empty;
            if (str.Length > maxLen)
            {
                part1 = str.Substring(0, maxLen);
                int surplusLen = str.Length - maxLen;
                // When the remainder does not fit in the second piece, it is cut to maxLen - 3
                // characters and ends in an ellipsis so it stays maxLen long. Example with maxLen
                // 10: a 25-character name gives characters 0-9, then characters 10-16 plus "...";
                // a 15-character name gives characters 0-9, then 10-14.
                if (surplusLen > maxLen)
                {
                    surplusLen = maxLen - 3;
                    end = "...";
                }
                part2 = str.Substring(maxLen, surplusLen);
            }
            arr[0] = part1;
            arr[1] = part2 + end;
            return arr;
        }

        /// <summary>
        /// 创建标签数据
        /// </summary>
        private PackingLabelSnData CreatedPackingLabeSnData(string no, string sn, string itemCode, string unitName, string lot, double itemPackageRuleId, double unitId, string packageUnitName, decimal qty, bool isHasLabelFlag, double? locId = null, string locationCode = "")
        {
            // Builds one label data row from the arguments; location id and code are optional and
            // default to null and empty.
            PackingLabelSnData packingLabelSnData = new PackingLabelSnData();
            packingLabelSnData.No = no;
            packingLabelSnData.Sn = sn;
            packingLabelSnData.ItemCode = itemCode;
            packingLabelSnData.Unit = unitName;
            packingLabelSnData.Lot = lot;
            packingLabelSnData.ItemPackageRuleId = itemPackageRuleId;
            packingLabelSnData.PackageUnitId = unitId;
            packingLabelSnData.PackageUnitName = packageUnitName;
            packingLabelSnData.Qty = qty;
            packingLabelSnData.IsLabelFlag = isHasLabelFlag;
            packingLabelSnData.LocId = locId;
            packingLabelSnData.LocationCode = locationCode;
            return packingLabelSnData;
        }

        public static List<T> ToPageData<T>(List<T> data, int pageNumber, int pageSize)

        {

            // pageNumber is 1-based: page 2 with pageSize 20 skips 20 items and takes the next 20;
            // a page past the end yields an empty list.
            return data.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();

        }

        /// <summary>
        /// 获取计划交货单--订单交货
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyword">ASN单号或物料编码或标签或序列号</param>
        /// <param name="deliveryDate">交货日期</param>
        public virtual EntityList<AsnDeliveryDetail> GetReceivingAsnDeliverys(double warehouseId, string keyword, string deliveryDate)
        {
            // Only lines of released ASNs in the given warehouse are joined in.
            var query = this.Query<AsnDeliveryDetail>()
                .Join<Asn>((a, b) => a.AsnId == b.Id && b.WarehouseId == warehouseId && b.IsRelease == true);

            // Keeps lines with quantity still to receive: expected 10, received 6, cancelled 4
            // leaves 0, so that line is excluded.
            query = query.Where(p => p.ExpectQty - p.ReceiveQty - p.CancelQty > 0);

            if (keyword.IsNotEmpty())
            {
                List<double> itemIds = new List<double>();
                // The keyword is also looked up as a label; the item ids of the lowest-level
                // labels it resolves to let a scanned label or serial number match ASN lines of
                // the same item.
                var receiptLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
                var labelList = receiptLabelService.GetLowestLabelBaseDataExts(keyword);
                if (labelList.Count > 0)
                {
                    itemIds = labelList.Select(f => f.ItemId.Value).ToList();
                }
                query.Where(p => p.Asn.No.Contains(keyword) || p.Item.Code == keyword || itemIds.Contains(p.ItemId));
            }

            if (!string.IsNullOrEmpty(deliveryDate))
            {
                DateTime temp;
                // A non-empty date that cannot be parsed throws ValidationException before the
                // query runs.
                if (!DateTime.TryParse(deliveryDate, out temp))
                    throw new ValidationException("日期格式不正确!".L10N());

                query.Where<Asn>((a, b) => b.DeliveryDate >= temp.Date && b.DeliveryDate < (temp.Date.AddDays(1)));
            }


            // Newest delivery date first, with view properties eagerly loaded.
            var result = query.OrderByDescending(p => p.DeliveryDate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 标准收货条码验证
        /// </summary>
        private EntityList<PackingLabelEx> StandardCollectScanOffCheckLabel(PackingLabelEx label)
        {
            // Checks run from the scanned label down to its lowest-level labels and stop at the
            // first failure with a ValidationException; the item binding is confirmed before
            // ItemId.Value is read further down.
            var isSerialNbservice = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();

            // 检查条码是否有效
            if (label == null || label.IsScrapped)
            {
                throw new ValidationException("条码不存在或已作废".L10N());
            }
            // 检查条码是否混包
            if (label.IsMixPacking) 
            {
                throw new ValidationException("发现混包标签，标准收货不支持混包标签".L10N());
            }

            // 检查条码是否绑定物料
            if (!label.ItemId.HasValue)
            {
                throw new ValidationException("条码没有绑定物料".L10N());
            }
            // 检查条码是否存在上级条码
            if (label.PackageNo.IsNotEmpty())
            {
                // Only a top-level label, one with no parent package number, can be received.
                throw new ValidationException("条码存在上级条码".L10N());
            }

            // These are the lowest-level labels under the scanned one; a missing ItemPackageRuleId
            // on any of them is treated as mixed packing.
            var labelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());
            //存在空的包装单位ID值
            if (labelList.Any(f => !f.ItemPackageRuleId.HasValue))
            {
                throw new ValidationException("发现混包标签，标准收货不支持混包标签".L10N());
            }
            // Scrapped child labels are left out of the serial-number state check; every remaining
            // serial number must be in Shipping state, and labels without serial-number data pass.
            List<string> Nos = labelList.Where(p => !p.IsScrapped).Select(p => p.No).ToList();
            List<LabelSnBaseData> listLabelSnData = isSerialNbservice.GetLabelSnBaseDatas(Nos);
            if (listLabelSnData.Count > 0)
            {
                if (listLabelSnData.Any(p => p.SNState != SNState.Shipping))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是“出库”".L10nFormat(label.No));
                }
            }

            var stockDatas = itemExtController.GetItemStockData(label.ItemId.Value);
            // For serial-number items, the package level of the first lowest-level label must be
            // the sequence level of its package rule.
            if (itemExtController.CheckIsSerialNumber(stockDatas))
            {
                var labelMode = labelList.FirstOrDefault();
                var rule = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetail(labelMode.ItemPackageRuleId.Value, labelMode.PackingTypeId.Value);
                if (rule== null || rule.IsSequence == false)
                {
                    throw new ValidationException("标签[{0}]最下级标签的包装层级不是序列号层级".L10nFormat(label.No));
                }
            }

            // The full lowest-level list is returned, scrapped labels included.
            return labelList;
        }
    }
}
