/*
 * Turns packing labels into text commands for Bluetooth label printers, and also serves packing
 * screens with label data, new label numbers and the mixed-packing setting. GetLabelBtCommand and
 * GetOutLabelBtCommand load labels by number and pick a template: from a configuration value, from
 * the BtCmdPrint linked to an ERP warehouse through GetErpWhsByNos, or from GetDefaultTemplate.
 * They then replace every {Placeholder} token with label or ASN values. Each command ends in
 * "\r\n", and the commands are joined with "\r\n". The two private helpers copy PackingLabelEx
 * values into the data objects they are given and return those same objects.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using System.Collections.Generic;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.WMS.Interfaces.Datas;
using System;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.BtCmdPrints;
using CYVIVO.Common.Sort;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using Newtonsoft.Json;
using CYVIVO.Packages;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common.Configs;

namespace CYVIVO.WMS.Interfaces
{
    public partial class IFPackingLabelController : DomainController
    {










        /// <summary>
        /// Fills and returns the caller's PackageNoData rather than a new one. PackingTypeId and
        /// PackingTypeName are written only when the label has a packing type, so otherwise they
        /// keep whatever the caller put there. PackageQty comes from CheckHasSonCount on the label
        /// number, not from the label's own fields.
        /// </summary>
        private PackageNoData GetPackageNoLabelData(PackageNoData packageNoData, PackingLabelEx packingLabel)
        {
            packageNoData.PackageNo = packingLabel.No;
            packageNoData.ItemId = packingLabel.ItemId;
            packageNoData.ItemCode = packingLabel.ItemCode;
            packageNoData.ItemName = packingLabel.ItemName;
            packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId;
            packageNoData.ItemUnitName = packingLabel.ItemUnitName;
            if (packingLabel.PackingTypeId.HasValue)
            {
                packageNoData.PackingTypeId = packingLabel.PackingTypeId.Value;
                packageNoData.PackingTypeName = packingLabel.PackingTypeName;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.Qty = packingLabel.Qty;
            int count = Service.Resolve<PackingLabelExService>().CheckHasSonCount(packingLabel.No);
            packageNoData.PackageQty = count;
            return packageNoData;
        }






        /// <summary>
        /// Fills the caller's PackageLevelData from the label, its Item and its ItemPackageRule
        /// detail. ItemId, ItemPackageRuleId and PackingTypeId are read with .Value, so a label
        /// without them throws InvalidOperationException.
        /// </summary>
        private PackageLevelData GetPackageLevelData(PackageLevelData packageLevelData, PackingLabelEx packingLabel)
        {
            packageLevelData.ItemId = packingLabel.ItemId.Value;
            var item = RF.GetById<Item>(packingLabel.ItemId);
            packageLevelData.ItemCode = item.Code;
            packageLevelData.ItemName = item.Name;
            packageLevelData.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId);
            // The default instance stays in use when the rule is missing or has no details, so no
            // error is raised then and CanQty and PackQty take that instance's values.
            ItemPackageRuleDetail itemPackageRuleDetail = new ItemPackageRuleDetail();
            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingLabel.PackingTypeId.Value);
            // Null only when details exist but none has a PackageUnitId equal to the label's
            // packing type.
            if (itemPackageRuleDetail == null)
                throw new ValidationException("物料{0}包装层级不正确!".L10nFormat(item.Code));
            packageLevelData.PackingTypeId = packingLabel.PackingTypeId.Value;
            packageLevelData.PackingTypeName = packingLabel.PackingType.Name;
            packageLevelData.Lot = packingLabel.Lot;
            // CanQty and PackQty come from the matched rule detail's Qty and LevelQty, not from
            // the label's own quantity.
            packageLevelData.CanQty = itemPackageRuleDetail.Qty;
            packageLevelData.PackQty = itemPackageRuleDetail.LevelQty;
            packageLevelData.ItemUnitName = item.Unit.Name;
            packageLevelData.PackageNo = packingLabel.PackageNo;
            packageLevelData.IsSequence = packingLabel.IsSequence;
            // Called last, after all other fields are set, with the same data object and label.
            SetSnOnhandData(packageLevelData.SnOnhandData, packingLabel);
            return packageLevelData;
        }



        [ApiService("扫描包装：标签拆分数据")]
        [return: ApiReturn("返回标签拆分数据:LabelSplitData")]
        public virtual LabelSplitData GetLabelSplitData([ApiParameter("包装条码")]string no, [ApiParameter("找拆分记录")]bool findRecord)
        {
            // findRecord picks the lookup: true reads an existing split record for the barcode,
            // false builds split data from the barcode.
            if (findRecord)
            {
                return GetSplitRecord(no);
            }
            else
            {
                return GetSplitData(no);
            }
        }



        [ApiService("获取新条码")]
        [return: ApiReturn("获取新条码:newNo")]
        public virtual string GetLabelNo([ApiParameter("物料包装规则Id")]double itemPackageRuleId, [ApiParameter("包装类型Id")]double packingTypeId)
        {
            string result = string.Empty;

            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(itemPackageRuleId);

            // Uses the same matching rule as GetPackageLevelData: a missing rule or an empty
            // detail list passes the blank default detail on to the number generator, and only a
            // non-empty list with no matching PackageUnitId throws.
            ItemPackageRuleDetail itemPackageRuleDetail = new ItemPackageRuleDetail();
            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingTypeId);

            if (itemPackageRuleDetail == null)
                throw new ValidationException("物料包装规则明细层级不存在");

            result = exServ.GetLabelNo(itemPackageRuleDetail);

            return result;
        }

        [ApiService("获取新条码")]
        [return: ApiReturn("获取新条码:newNo")]
        public virtual string GetLabelNewNo([ApiParameter("物料包装规则Id")]double itemPackageRuleId, [ApiParameter("包装类型Id")]double packingTypeId, [ApiParameter("条码号")]string No)
        {
            // The result depends only on No, for example "A100" gives "A100-1".
            string result = No;

            return result + "-1";
        }












        [ApiService("包装混包：获取是否混物料配置")]
        [return: ApiReturn("返回内包装数据:True 混物料，False 不混物料")]
        public virtual bool GetMixConfig()
        {
            // Falls back to false, no mixing, when no configuration value is stored.
            bool result = false;

            PackingLabelExIsMixConfigValue packingLabelExIsMixConfigValue = ConfigService.GetConfig<PackingLabelExIsMixConfigValue>(new PackingLabelExIsMixConfig(), typeof(PackingLabelEx));

            if (packingLabelExIsMixConfigValue != null)
                result = packingLabelExIsMixConfigValue.IsMixItemPacking;

            return result;
        }






        [ApiService("蓝牙指令：根据标签数据转换成蓝牙指令")]
        [return: ApiReturn("蓝牙指令")]
        public virtual string GetLabelBtCommand([ApiParameter("条码Id")] List<string> labelNos)
        {
            #region

            List<string> listCmd = new List<string>();
            string template = string.Empty;
            // A null or empty list is rejected before any query is run.
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var labels = Service.Resolve<PackingLabelExService>().GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());

            if (labels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }

            // The distinct ASN numbers drive a single GetAsnDatas call for all labels.
            var asnNos = labels.Select(p => p.AsnNo).Distinct().ToList();

            var ctls = Service.Resolve<IReceipt>().GetAsnDatas(asnNos);

            // ToDictionary throws if two ASN records share an AsnNo. A label with no AsnNo keeps
            // its order type.
            var AsnDic = ctls.ToDictionary(p => p.AsnNo);

            foreach (var item in labels)
            {
                RetAsnData rad;
                // Overwrites each label's OrderType with the type of its ASN. Labels whose AsnNo
                // is null or not found keep their loaded value.
                if (item.AsnNo != null && AsnDic.TryGetValue(item.AsnNo, out rad))
                    item.OrderType = rad.OrderType;
            }

            // Labels with no OrderType land in this list through the HasValue test, whatever the
            // default enum value is.
            var listReturnLabel = labels.Where(t => t.OrderType.GetValueOrDefault() != OrderType.委外退料 || !t.OrderType.HasValue).OrderByDescending(t => t.No);
            var listRprack = labels.Where(t => t.OrderType.GetValueOrDefault() == OrderType.委外退料).OrderByDescending(t => t.No).ToList();

            //指定是WO退料打印的时候
            if (listRprack.Count > 0)
            {
                var config = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Common.Configs.ReturnLabelExBtPrintValue>
                    (new CYVIVO.WMS.Common.Configs.ReturnLabelExBtPrintConfig(), typeof(CYVIVO.WMS.Common.PackingLabelEx));

                // The null-conditional covers a missing configuration value, which then hits the
                // empty-template error below.
                template = config?.BtTemplate;

                if (string.IsNullOrEmpty(template))
                {
                    throw new ValidationException("未配置退料标签蓝牙指令模板，请先维护标签查询中配置项中的【退料标签蓝牙打印配置】相关参数".L10N());
                }
                listRprack.ForEach(p =>
                {
                    RetAsnData tad;
                    // When no ASN is found, tad stays null and every tad?. placeholder is replaced
                    // with null, which string.Replace treats as empty, so the token disappears
                    // from the output.
                    AsnDic.TryGetValue(p.AsnNo, out tad);
                    // Replacements run in the order written, so a substituted value that itself
                    // contains a later token such as "{No}" would be replaced again. {Qty} joins
                    // quantity and unit with no space, for example 12 and "PCS" give "12PCS".
                    string cmd = template
                        .Replace("{BarCode}", p.No)
                        .Replace("{WorkOrderNo}", tad?.WorkOrderNo)
                        .Replace("{EnterpriseName}", tad?.EnterpriseName)
                        .Replace("{TransactionCode}", tad?.TransactionCode)
                        .Replace("{ItemCode}", p.ItemCode)
                        .Replace("{ItemName}", p.ItemName)
                        .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                        .Replace("{ProductBatch}", p.ProductBatch)
                        .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                        .Replace("{CreateDate}", tad?.CreateDate.ToString("yyyy-MM-dd"))
                        .Replace("{LotAtt07}", tad?.LotAtt7)
                        .Replace("{Remark}", tad?.Remark)
                        .Replace("{No}", p.No)
                        .Replace("{FKH}", p.FKH).Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
                        .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value != DateTime.MaxValue ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
                        .Replace("{ItemUnitName}", p.ItemUnitName);
                    // Bare "\n" line breaks in the template become "\r\n". The command then gets a
                    // trailing "\r\n", so after the final Join two commands read "A\r\n\r\nB\r\n".
                    cmd = cmd.Replace("\n", "\r\n");
                    cmd = cmd + "\r\n";
                    listCmd.Add(cmd);
                });
            }
            else
            {
                //不指定WO退料打印 
                Dictionary<string, ErpWarehouse> labelErpWhDic = GetErpWhsByNos(labelNos);

                #region 生成默认

                //查询默认配置的蓝牙指令模板
                var defaultTemplate = GetDefaultTemplate();

                #endregion

                // The distinct BtCmdPrint objects of the found warehouses. Null entries are
                // skipped later by the w != null test.
                List<BtCmdPrint> prints = labelErpWhDic.Where(p => p.Value != null).Select(p => p.Value).Select(p => p.BtCmdPrint).Distinct().ToList();

                // template is the outer variable and is reassigned for every label, so each
                // command uses the template chosen in its own pass. Labels are handled in
                // descending No order.
                listReturnLabel.ForEach(p =>
                {
                    if (!labelErpWhDic.ContainsKey(p.No))
                    {
                        template = defaultTemplate;
                    }
                    else
                    {
                        //查询ERP子库对应的蓝牙指令模板
                        var erpWh = labelErpWhDic[p.No];
                        if (erpWh.BtCmdPrint == null)
                        {
                            template = defaultTemplate;
                        }
                        else
                        {
                            // Matched by the warehouse's BtCmdPrintId, not by reference to
                            // erpWh.BtCmdPrint.
                            var btCmdPrint = prints.Where(w => w != null && w.Id == erpWh.BtCmdPrintId).FirstOrDefault();

                            if (btCmdPrint == null)
                            {
                                // A warehouse template that fails any of these checks stops the
                                // whole call with an exception rather than falling back to the
                                // default.
                                throw new ValidationException("ERP子库【{0}】维护的蓝牙模板配置不存在！".L10nFormat(erpWh.Code));
                            }

                            if (btCmdPrint.State != State.Enabled)
                            {
                                throw new ValidationException("模板配置【{0}】未启用，请先启用！".L10nFormat(btCmdPrint.Code));
                            }

                            if (String.IsNullOrEmpty(btCmdPrint.BtCmdModel))
                            {
                                throw new ValidationException("模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(btCmdPrint.Code));
                            }

                            template = btCmdPrint.BtCmdModel;
                        }
                    }

                    var itemNameSplit = Split(p.ItemName, 10);

                    // This branch has more tokens than the 委外退料 branch and takes {Remark} from the
                    // label's LotAtt07 rather than from the ASN.
                    string cmd = template
                    .Replace("{BarCode}", p.No)
                    .Replace("{ErpWarehouse}", p.ErpWarehouse)
                    .Replace("{ProductBatch}", p.ProductBatch)
                    .Replace("{LOT}", p.Lot)
                    .Replace("{PrintTimes}", p.PrintTimes.ToString())
                    .Replace("{BatchQty}", p.BatchQty.ToString())
                    .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
                    .Replace("{BoxQty}", p.Qty.ToString())
                    .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                    .Replace("{InBoxNo}", p.InBoxNo)
                    .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                    .Replace("{ItemCode}", p.ItemCode)
                    .Replace("{ItemName}", p.ItemName)
                    .Replace("{Remark}", p.LotAtt07)
                    .Replace("{EnName}", p.ItemEnName)
                    .Replace("{EnSpecification}", p.ItemEnSpecification)
                    .Replace("{EnglishDescription}", p.EnglishDescription)
                    .Replace("{SuitModel}", p.ItemSuitModel)
                    .Replace("{AsnNo}", p.AsnNo)
                    .Replace("{No}", p.No)
                    .Replace("{FKH}", p.FKH).Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
                    .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value.Year < DateTime.MaxValue.Year ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
                    .Replace("{ItemUnitName}", p.ItemUnitName);
                    cmd = cmd.Replace("\n", "\r\n");
                    cmd = cmd + "\r\n";
                    listCmd.Add(cmd);
                });
            }
            string result = string.Join("\r\n", listCmd);

            return result;
            #endregion
        }

        [ApiService("箱标签-蓝牙指令：根据标签数据转换成蓝牙指令")]
        [return: ApiReturn("箱标签-蓝牙指令")]
        public virtual string GetOutLabelBtCommand([ApiParameter("条码Id")] List<string> labelNos)
        {
            #region

            List<string> listCmd = new List<string>();
            string template = string.Empty;
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var labels = Service.Resolve<PackingLabelExService>().GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());

            if (labels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }

            // Child labels of all the requested labels are loaded in one query with their
            // Customer, and are used below to list customers for each box.
            var children = Service.Resolve<PackingLabelExService>().GetPackingLabelsByParentNos(labelNos, new EagerLoadOptions().LoadWith(PackingLabel.CustomerProperty));

            var config = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Common.Configs.FinProductLabelBtPrintConfigValue>
                    (new CYVIVO.WMS.Common.Configs.FinProductLabelBtPrintConfig(), typeof(CYVIVO.WMS.Common.PackingLabelEx));

            // Every box label uses this one configured template. No warehouse or default template
            // is consulted here.
            template = config?.BtTemplate;

            if (string.IsNullOrEmpty(template))
            {
                throw new ValidationException("未配置标签蓝牙指令模板，请先维护标签查询中配置项中的【箱标签-蓝牙指令模板配置】相关参数".L10N());
            }
            // Labels are handled in the order the service returns them, with no sorting.
            labels.ForEach(p =>
            {
                var itemNameSplit = Split(p.ItemName, 10);

                // Distinct, non-blank customer names of the children whose PackageNo is this
                // label's number. For example, children for customers A, A and B give "A,B".
                var customer = children.Where(t => t.PackageNo == p.No && !string.IsNullOrWhiteSpace(t.Customer?.Name)).Select(t => t.Customer?.Name).Distinct();

                string customerNames = string.Empty;

                if (customer != null && customer.Any())
                    customerNames = string.Join(",", customer);

                // Same substitution as the general branch of GetLabelBtCommand, plus
                // {ProductDepartment} and {CustomerNames}, and without the English, item-source
                // and expiry tokens.
                string cmd = template
                .Replace("{BarCode}", p.No)
                .Replace("{ErpWarehouse}", p.ErpWarehouse)
                .Replace("{ProductBatch}", p.ProductBatch)
                .Replace("{LOT}", p.Lot)
                .Replace("{PrintTimes}", p.PrintTimes.ToString())
                .Replace("{BatchQty}", p.BatchQty.ToString())
                .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
                .Replace("{BoxQty}", p.Qty.ToString())
                .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                .Replace("{InBoxNo}", p.InBoxNo)
                .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                .Replace("{ItemCode}", p.ItemCode)
                .Replace("{ItemName}", p.ItemName)
                .Replace("{Remark}", p.LotAtt07)
                .Replace("{ProductDepartment}", p.ProductDepartment?.Name)
                .Replace("{AsnNo}", p.AsnNo)
                .Replace("{CustomerNames}", customerNames)
                .Replace("{No}", p.No);
                cmd = cmd.Replace("\n", "\r\n");
                cmd = cmd + "\r\n";
                listCmd.Add(cmd);

            });

            return string.Join("\r\n", listCmd);

            #endregion
        }

        public virtual Dictionary<string, ErpWarehouse> GetErpWhsByNos(List<string> nos)
        {
            // Serial rows of the given labels that are not scrapped, kept only when their storage
            // location has a positive ErpWarehouseId. The rows are loaded with view properties so
            // StorageLocation.ErpWarehouse can be read below.
            var snList = this.Query<PackingLabelSn>()
                          .Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && nos.Contains(y.No) && !y.IsScrapped)
                          .Join<StorageLocation>((x, z) => x.StorageLocationId == z.Id && z.ErpWarehouseId > 0)
                          .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // Grouping by Sn keeps one entry per serial number. If a serial appears in several
            // rows, the warehouse of the first row returned is used.
            var locDtos = snList.GroupBy(p => p.Sn)
                .ToDictionary(p => p.Key, s => s.FirstOrDefault().StorageLocation.ErpWarehouse);
            return locDtos;
        }
        public virtual string GetDefaultTemplate()
        {
            // Takes the first BtCmdPrint flagged IsDefault. With several defaults, the query order
            // decides which one wins.
            var configs = this.Query<CYVIVO.WMS.BtCmdPrints.BtCmdPrint>().Where(p => p.IsDefault).FirstOrDefault();
            if (configs == null) throw new ValidationException("不存在默认的PDA蓝牙指令打印配置，请先维护！".L10N());

            // The configuration must exist, be Enabled and have a non-empty BtCmdModel. Each
            // failure throws a ValidationException naming the configuration code.
            if (configs.State != State.Enabled) throw new ValidationException("默认模板配置【{0}】未启用，请先启用！".L10nFormat(configs.Code));

            if (String.IsNullOrEmpty(configs.BtCmdModel)) throw new ValidationException("默认模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(configs.Code));
            return configs.BtCmdModel;
        }
    }

}
