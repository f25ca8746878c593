/*
 * Seeds the WMS database with number rules for shipment documents and links each created rule to
 * the configuration of the entity it numbers. Up maps each rule code to a fixed prefix and builds
 * a list of rule segments for each entry. It passes the whole list to
 * NumberRuleExtController.InitNumberRule in one call. Each rule it returns then goes to
 * InitConifgValue, which stores the rule Id in the matching module config. The rule codes must
 * match in three places: the dictionary, the prefix switch and the code switch.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data.DbMigration;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.DbMigrations
{
    /// <summary>
    /// 发货编码规则
    /// </summary>
    public class _20220607_091401_Shipment : ManualDbMigration
    {
        public override string DbSetting => "WMS";

        public override string Description => "发货编码规则";

        public override ManualMigrationType Type => ManualMigrationType.Custom;

        protected override void Down()
        {

        }

        protected override void Up()
        {
            // Key is the rule Code and value is its fixed prefix. Add throws on a duplicate key,
            // so each rule code may appear once.
            var ruleCodeDic = new Dictionary<string, string>();
            ruleCodeDic.Add("补货计划单号生成规则", "BHJ");
            ruleCodeDic.Add("波次计划单号生成规则", "BCJ");
            ruleCodeDic.Add("OQC检验单号生成规则", "OQ");
            ruleCodeDic.Add("发运订单单号生成规则", "FY");
            ruleCodeDic.Add("播种工位编码规则", "BZ");

            ruleCodeDic.Add("补货规则单号生成规则", "BH");
            ruleCodeDic.Add("波次规则单号生成规则", "BC");


            RunCode(new Action<CYVIVO.Data.IDbAccesser>((db) =>
            {

                // InvOrg is set to 1 only when it has no value; an existing organisation value is
                // kept.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }

                var coreNumberRuleService = AppRuntime.Service.Resolve<CYVIVO.Core.Common.NumberRuleExtController>();

                var ruleDatas = new List<Core.Common.Models.InitNumberData>();

                ruleCodeDic.ForEach(p =>
                {

                    //数字长度写死3位
                    int length = 3;

                    InitNumberData ruleData = new InitNumberData()
                    {
                        Code = p.Key,
                    };

                    var firstData = new InitNumberDetailData()
                    {
                        DetailType = DetailType.单号,
                        FixedValue = p.Value,
                    };
                    // Segments are appended in order, so the rule reads prefix, then separator,
                    // then either date plus number or a serial segment.
                    ruleData.Details.Add(firstData);

                    var seperateData = new InitNumberDetailData()
                    {
                        DetailType = DetailType.分隔符,
                    };
                    ruleData.Details.Add(seperateData);


                    // The prefix chooses the layout. For example, BHJ becomes BHJ, a separator, a
                    // yyMMdd date and a 3-digit number segment. BZ becomes BZ, a separator and a
                    // serial segment of length 3.
                    switch (p.Value)
                    {
                        case "BHJ":
                        case "BCJ":
                        case "OQ":
                        case "FY":
                            var dateType = new InitNumberDetailData()
                            {
                                DetailType = DetailType.日期,
                                DateFormat = CYVIVO.Common.Algorithm.DateFormat.yyMMdd
                            };

                            ruleData.Details.Add(dateType);

                            // Shipping orders are the only date-based rule that uses a 4-digit
                            // number segment.
                            if (p.Value == "FY")
                            {
                                length = 4;
                            }

                            var numberType = new InitNumberDetailData()
                            {
                                DetailType = DetailType.数字,
                                Length = length
                            };
                            ruleData.Details.Add(numberType);
                            break;
                        // BZ, BH and BC fall here, so they have no date segment.
                        default:
                            var NumberegData = new InitNumberDetailData()
                            {
                                DetailType = DetailType.流水号,
                                Length = length
                            };
                            ruleData.Details.Add(NumberegData);

                            break;
                    }
                    ruleDatas.Add(ruleData);
                });

                // Configs are bound from the rules returned here, because those carry the Ids; the
                // InitNumberData inputs have none.
                var data = coreNumberRuleService.InitNumberRule(ruleDatas);

                data.ForEach(p =>
                {
                    InitConifgValue(p);
                });

            }));
        }
        /// <summary>
        /// Binds one created rule to its entity's number config by matching rule.Code against the
        /// dictionary keys in Up.
        /// </summary>
        private void InitConifgValue(CYVIVO.Common.NumberRules.NumberRule rule)
        {
            // A null rule or one with Id 0 is skipped, so no config is written for it.
            if (rule != null && rule.Id != 0)
            {
                // A code with no case here leaves its rule without any config binding.
                switch (rule.Code)
                {
                    case "补货计划单号生成规则":
                        var NoConfigValue = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ReplenishPlan, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue);
                        break;
                    case "波次计划单号生成规则":
                        var NoConfigValue1 = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue1.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<WavePlan, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue1);
                        break;
                    case "OQC检验单号生成规则":

                        var NoConfigValue2 = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue2.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ShippingOqcInspection, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue2);
                        break;
                    case "发运订单单号生成规则":
                        // Shipping orders use their own config pair and set ShippingOrderNoRuleId,
                        // where every other case sets NumberRuleId on the common NoConfigValue.
                        var NoConfigValue3 = new CYVIVO.WMS.Shipment.Configs.ShippingOrderNoConfigValue();
                        NoConfigValue3.ShippingOrderNoRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ShippingOrder, CYVIVO.WMS.Shipment.Configs.ShippingOrderNoConfig, CYVIVO.WMS.Shipment.Configs.ShippingOrderNoConfigValue>(NoConfigValue3);
                        break;
                    case "播种工位编码规则":
                        var NoConfigValue4 = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue4.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<SowStation, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue4);
                        break;

                    case "补货规则单号生成规则":
                        var NoConfigValue5 = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue5.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ReplenishRule, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue5);
                        break;
                    case "波次规则单号生成规则":
                        var NoConfigValue6 = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                        NoConfigValue6.NumberRuleId = rule.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<WaveRule, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(NoConfigValue6);
                        break;
                }
            }
        }

    }
}
