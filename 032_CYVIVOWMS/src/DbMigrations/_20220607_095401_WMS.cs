/*
 * Creates three number rules and then stores their ids in module configs, as a manual migration
 * against the WMS database. Up builds one InitNumberData per entry of ruleCodeDic, with the key as
 * the rule code and the value as the fixed prefix. It hands the list to
 * NumberRuleExtController.InitNumberRule and passes the returned rules to InitConifgValue. That
 * method matches each rule by code: the reason rule is written to ReasonNoConfig at once, while
 * the two batch rules fill one value that is saved only when both ids are found. The dictionary
 * keys and the switch cases must stay identical.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.ItemBatch;
using CYVIVO.WMS.ItemBatch.Configs;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.DbMigrations
{
    /// <summary>
    /// 补充基础数据,进仓任务规则，进仓单规则
    /// </summary>
    internal class _20220607_095401_WMS : ManualDbMigration
    {
        /// <summary>
        /// 链接
        /// </summary>
        public override string DbSetting => "WMS";

        /// <summary>
        /// 描述
        /// </summary>
        public override string Description => "基础资料编码规则初始化";

        /// <summary>
        /// 类型
        /// </summary>
        public override ManualMigrationType Type => ManualMigrationType.Custom;

        /// <summary>
        /// 回滚
        /// </summary>
        protected override void Down()
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void Up()
        {
            #region 基础数据
            Dictionary<string, string> ruleCodeDic = new Dictionary<string, string>();
            ruleCodeDic.Add("物料批次定义批次编码规则","LOT");
            ruleCodeDic.Add("物料批次定义编码规则","LTP");
            ruleCodeDic.Add("事务原因单号生成规则","TSR");
            RunCode(db =>
                    {
                        // Same guard as the catalog migration: a null InvOrg becomes 1 before the
                        // controllers are used, and the value stays set afterwards.
                        if (AppRuntime.InvOrg == null)
                            AppRuntime.InvOrg = 1;
                        NumberRuleExtController numController = AppRuntime.GetService<NumberRuleExtController>();
                        List<InitNumberData> ruleDatas = new List<InitNumberData>();
                        ruleCodeDic.ForEach(p => {
                            var ruleData = new InitNumberData() { Code = p.Key };
                            // Every rule starts with its fixed prefix followed by a hyphen part;
                            // for example, the rule for the LTP entry begins with LTP and then the
                            // hyphen.
                            var fixedStringDetailData = new InitNumberDetailData() { DetailType = DetailType.FixedString, FixedValue = p.Value };
                            ruleData.Details.Add(fixedStringDetailData);
                            var hyphenDetailData = new InitNumberDetailData() { DetailType = DetailType.Hyphen };
                            ruleData.Details.Add(hyphenDetailData);
                            // Only the batch code rule, with prefix LOT, gets a date part and a
                            // DataSquence of length 3. LTP and TSR get a plain Squence of length 3
                            // right after the hyphen.
                            if (p.Value == "LOT")
                            {
                                var dateDetailData = new InitNumberDetailData() { DetailType = DetailType.Date, DateFormat = CYVIVO.Common.Algorithm.DateFormat.Date };
                                ruleData.Details.Add(dateDetailData);
                                var dataSquenceDetailData = new InitNumberDetailData() { DetailType = DetailType.DataSquence,Length=3 };
                                ruleData.Details.Add(dataSquenceDetailData);
                            }
                            else
                            {
                                var dataSquenceDetailData = new InitNumberDetailData() { DetailType = DetailType.Squence, Length = 3 };
                                ruleData.Details.Add(dataSquenceDetailData);
                            }
                            ruleDatas.Add(ruleData);
                        });
                      // InitNumberRule returns the resulting NumberRule list, and the ids on those
                      // rules are what the configs below store.
                      var rules= numController.InitNumberRule(ruleDatas);
                        InitConifgValue(rules);
                    });
            #endregion
        }

        /// <summary>
        /// 初始化系统参数
        /// </summary>
        /// <param name="rules"></param>
        private void InitConifgValue(EntityList<NumberRule> rules)
        {
            BatchProgramCodeConfigValue batchProgramCodeConfigValue = new BatchProgramCodeConfigValue();
            rules.ForEach(rule =>
            {
                // Entries that are null or have Id 0 are skipped, so a rule without an id leaves
                // its config value unset.
                if (rule == null || rule.Id == 0)
                    return;
                switch (rule.Code)
                {
                    case "物料批次定义编码规则":
                        batchProgramCodeConfigValue.ProgramCodeRuleId = rule.Id;
                        break;
                    case "物料批次定义批次编码规则":
                        batchProgramCodeConfigValue.LotCodeRuleId = rule.Id;
                        break;
                    case "事务原因单号生成规则":
                        ReasonNoConfigValue reasonNoConfigValue = new ReasonNoConfigValue()
                        {
                            ReasonNoRuleId = rule.Id
                        };
                        // The reason number config needs only one rule id, so it is initialized as
                        // soon as its rule is seen, independent of the batch rules.
                        AppRuntime.GetService<ConfigExtController>().InitModuleConfig<Reason, ReasonNoConfig, ReasonNoConfigValue>(reasonNoConfigValue);
                        break;
                }
            });
            // Both batch ids must be present: if either rule was skipped above, the batch program
            // code config is not initialized at all.
            if (batchProgramCodeConfigValue.ProgramCodeRuleId != null && batchProgramCodeConfigValue.LotCodeRuleId != null)
                AppRuntime.GetService<ConfigExtController>().InitModuleConfig<ItemBatchProgram, BatchProgramCodeConfig, BatchProgramCodeConfigValue>(batchProgramCodeConfigValue);
        }
    }
}
