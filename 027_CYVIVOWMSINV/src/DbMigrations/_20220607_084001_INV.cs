/*
 * Seeds document-number rules for twelve inventory document types in the WMS database, then links
 * each created rule to its module's numbering config. Up maps each rule name to a fixed prefix and
 * turns every pair into an InitNumberData with an ordered list of segments. The whole list goes to
 * NumberRuleExtController.InitNumberRule in one call. Each rule returned is passed to
 * InitConifgValue, which picks the module by the rule's Code and stores the rule Id through
 * ConfigExtController. The rule names are therefore the key that joins the dictionary in Up to the
 * switch in InitConifgValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Services;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Allocate.Configs;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Frozen;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.INV.Move.Configs;
using CYVIVO.WMS.INV.OverDueRules;
using Task = System.Threading.Tasks.Task;

namespace CYVIVO.WMS.INV.DbMigrations
{
    /// <summary>
    /// Manual migration whose work all happens in Up; Down is empty, so reverting it leaves the
    /// created rules and configs in place.
    /// </summary>
    public class _20220607_084001_INV : ManualDbMigration
    {
        /// <summary>
        /// 数据库
        /// </summary>
        public override string DbSetting => "WMS";

        /// <summary>
        /// 说明
        /// </summary>
        public override string Description => "库内编码规则";

        /// <summary>
        /// 类型
        /// </summary>
        public override ManualMigrationType Type => ManualMigrationType.Run;

        protected override void Down()
        {
        }

        protected override void Up()
        {
            // 脚本编写
            var ruleCodeDic = new Dictionary<string, string>();
            // Keys are rule names and become the rule Code; values are the fixed prefix segment.
            // Dictionary.Add throws on a duplicate key, so a repeated name stops the migration
            // before RunCode is reached. Each key must also appear verbatim as a case in
            // InitConifgValue, or its rule gets no module config.
            ruleCodeDic.Add("盘点计划单单号生成规则", "SCP");
            ruleCodeDic.Add("IQC复检单号生成规则", "IQR");
            ruleCodeDic.Add("库存调拨单号生成规则", "DB");
            ruleCodeDic.Add("库存盘点单号生成规则", "SC");
            ruleCodeDic.Add("库存冻结单号生成规则", "FR");
            ruleCodeDic.Add("库存调整单号生成规则", "TZ");
            ruleCodeDic.Add("库存报检单号生成规则", "BJ");
            ruleCodeDic.Add("库存移动单号生成规则", "YD");
            ruleCodeDic.Add("库存属性变更单号生成规则", "SXT");
            ruleCodeDic.Add("批次属性调整单号生成规则", "PCT");
            ruleCodeDic.Add("盘点规则单号生成规则", "SCR");
            ruleCodeDic.Add("超期管理规则单号生成规则", "CQ");

            RunCode(db =>
            {
                // Falls back to organization 1 when none is set; the value is written back to
                // AppRuntime and left there after this migration.
                AppRuntime.InvOrg = AppRuntime.InvOrg ?? 1;
                // Resolved once and reused for the single batch call after the loop.
                var ruleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
                List<InitNumberData> ruleDatas = new List<InitNumberData>();
                ruleCodeDic.ForEach(p =>
                {
                    // One InitNumberData per dictionary entry; its Code is the rule name that
                    // InitConifgValue later switches on.
                    var ruleData = new InitNumberData
                    {
                        Code = p.Key
                    };
                    #region Details
                    // Every rule starts with the same two segments, the fixed prefix and then the
                    // organization segment.
                    var rdeitail1 = new InitNumberDetailData
                    {
                        DetailType = DetailType.Fixed,
                        FixedValue = p.Value
                    };
                    ruleData.Details.Add(rdeitail1);

                    var rdeitail5 = new InitNumberDetailData
                    {
                        DetailType = DetailType.Org
                    };
                    ruleData.Details.Add(rdeitail5);

                    // The prefix chooses the trailing segments, so a new entry needs its prefix
                    // listed here to get a date part. For example, "DB" yields Fixed "DB", Org,
                    // Date yyyyMMdd and SequenceNumber of length 3, in that order.
                    switch (p.Value)
                    {
                        case "SCP":
                        case "IQR":
                        case "DB":
                        case "SC":
                        case "FR":
                        case "TZ":
                        case "BJ":
                        case "YD":
                        case "SXT":
                        case "PCT":
                            var rdeitail3 = new InitNumberDetailData
                            {
                                DetailType = DetailType.Date,
                                DateFormat = DateFormat.yyyyMMdd,
                            };
                            ruleData.Details.Add(rdeitail3);

                            var rdeitail4 = new InitNumberDetailData
                            {
                                DetailType = DetailType.SequenceNumber,
                                Length = 3
                            };
                            ruleData.Details.Add(rdeitail4);
                            break;
                        // Of the current entries, only SCR and CQ reach this branch; they get
                        // Fixed, Org and a SerialNumber of length 3 with no date segment.
                        default:
                            var rdeitail2 = new InitNumberDetailData
                            {
                                DetailType = DetailType.SerialNumber,
                                Length = 3
                            };
                            ruleData.Details.Add(rdeitail2);
                            break;
                    }
                    #endregion
                    ruleDatas.Add(ruleData);
                });
                // All twelve rules are submitted together; the returned rules are then configured
                // one by one.
                var ruleData2 = ruleExtController.InitNumberRule(ruleDatas);
                ruleData2.ForEach(p =>
                {
                    // Runs inside the same RunCode callback after InitNumberRule, so the Ids it
                    // stores are the ones that call returned.
                    InitConifgValue(p);
                });

            });
        }

        /// <summary>
        /// 初始化单号规则的配置
        /// </summary>
        private void InitConifgValue(NumberRule rule)
        {
            // Nothing is bound when the rule is null or has Id 0, so only rules with an assigned
            // Id get a module config.
            if (rule == null || rule.Id == 0) return;
            // Matches the rule name exactly as written in Up's dictionary; a Code with no case
            // falls through and writes no config.
            switch (rule.Code)
            {
                case "盘点计划单单号生成规则":
                    // Most modules use the shared NoConfig/NoConfigValue pair with the Id in
                    // NumberRuleId; the first type argument decides which module's config is
                    // initialized.
                    NoConfigValue stockCountPlanConfig = new NoConfigValue();
                    stockCountPlanConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<StockCountPlan, NoConfig, NoConfigValue>(stockCountPlanConfig);
                    break;
                case "IQC复检单号生成规则":
                    NoConfigValue iqcSreCheckConfig = new NoConfigValue();
                    iqcSreCheckConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<IqcRecheck, NoConfig, NoConfigValue>(iqcSreCheckConfig);
                    break;
                case "库存调拨单号生成规则":
                    // Allocation has its own config types, and the Id goes into
                    // InvAllocateNoRuleId rather than NumberRuleId.
                    InventoryAllocateNoConfigValue inventoryAllocateConfig = new InventoryAllocateNoConfigValue();
                    inventoryAllocateConfig.InvAllocateNoRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<InventoryAllocate, InventoryAllocateNoConfig, InventoryAllocateNoConfigValue>(inventoryAllocateConfig);
                    break;
                case "库存盘点单号生成规则":
                    NoConfigValue stockCountConfig = new NoConfigValue();
                    stockCountConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<StockCount, NoConfig, NoConfigValue>(stockCountConfig);
                    break;
                case "库存冻结单号生成规则":
                    NoConfigValue frozenConfig = new NoConfigValue();
                    frozenConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<InventoryFrozen, NoConfig, NoConfigValue>(frozenConfig);
                    break;
                case "库存调整单号生成规则":
                    NoConfigValue adjustConfig = new NoConfigValue();
                    adjustConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<InventoryAdjust, NoConfig, NoConfigValue>(adjustConfig);
                    break;
                case "库存报检单号生成规则":
                    NoConfigValue invInspectionConfig = new NoConfigValue();
                    invInspectionConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<InventoryInspection, NoConfig, NoConfigValue>(invInspectionConfig);
                    break;
                case "库存移动单号生成规则":
                    // Like allocation, movement uses dedicated config types, with the Id stored in
                    // InvMoveNoRuleId.
                    InventoryMoveNoConfigValue inventoryMoveConfig = new InventoryMoveNoConfigValue();
                    inventoryMoveConfig.InvMoveNoRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<InventoryMove, InventoryMoveNoConfig, InventoryMoveNoConfigValue>(inventoryMoveConfig);
                    break;
                case "库存属性变更单号生成规则":
                    NoConfigValue onhandAdjustConfig = new NoConfigValue();
                    onhandAdjustConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<OnhandAdjust, NoConfig, NoConfigValue>(onhandAdjustConfig);
                    break;
                case "批次属性调整单号生成规则":
                    NoConfigValue lotAdjustConfig = new NoConfigValue();
                    lotAdjustConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<LotAdjust, NoConfig, NoConfigValue>(lotAdjustConfig);
                    break;
                case "盘点规则单号生成规则":
                    NoConfigValue stockCountRuleConfig = new NoConfigValue();
                    stockCountRuleConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<StockCountRule, NoConfig, NoConfigValue>(stockCountRuleConfig);
                    break;
                // Last of the twelve names; overdue rules use the shared NoConfig pair, like the
                // other non-allocation, non-move modules.
                case "超期管理规则单号生成规则":
                    NoConfigValue overDueRuleConfig = new NoConfigValue();
                    overDueRuleConfig.NumberRuleId = rule.Id;
                    AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<OverDueRule, NoConfig, NoConfigValue>(overDueRuleConfig);
                    break;
            }
        }
    }
}
