/*
 * Data migration on the "WMS" database setting that seeds four number rules (ASN number, IQC
 * inspection number, purchase order number and appointment serial) and records their ids in module
 * configs. Up builds one rule definition per entry of a code-to-prefix map. It creates the rules
 * through NumberRuleExtController inside RunCode. It then passes the created rules to
 * InitConifgValue, which routes each rule id to its config by rule code. Down is empty, so rolling
 * back leaves the rules and configs in place.
 */
using CYVIVO.Common;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt.Configs;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.DbMigrations
{
    public class _20220606_142601_Receipt : ManualDbMigration
    {
        public override String DbSetting => "WMS";

        public override string Description => "收货编码规则";

        public override ManualMigrationType Type => ManualMigrationType.Data;


        protected override void Down()
        {
        }
        protected override void Up()
        {
            // Keys are the rule codes that the switch in InitConifgValue matches on. A key changed
            // here but not there leaves that rule id unrecorded.
            Dictionary<string, string> ruleCodeDic = new Dictionary<string, string>();
            ruleCodeDic.Add("ASN管理单号生成规则", "ASN");
            ruleCodeDic.Add("IQC检验单号生成规则", "IQ");
            ruleCodeDic.Add("采购订单单号生成规则", "PO");
            ruleCodeDic.Add("预约流水号编码规则", "YY");

            RunCode(delegate (IDbAccesser db)
            {
                //暂时写死为1
                if (!AppRuntime.InvOrg.HasValue)
                {
                    // Runs only when no inventory organization is set, so an existing value is
                    // kept.
                    AppRuntime.InvOrg = 1;
                }
                //编码规则
                var service = AppRuntime.Service.Resolve<NumberRuleExtController>();
                

                List<InitNumberData> ruleDatas = new List<InitNumberData>();

                // Segments are added in this order: the fixed prefix, a segment number, the date
                // as yyyyMMdd, and a 3-digit sequence. For example, the ASN rule starts with "ASN"
                // and ends with a three-digit counter.
                ruleCodeDic.ForEach(p =>
                {
                    InitNumberData data = new InitNumberData() { Code = p.Key };
                    InitNumberDetailData d = new InitNumberDetailData() { DetailType = DetailType.FixedValue, FixedValue = p.Value };
                    data.Details.Add(d);
                    InitNumberDetailData se = new InitNumberDetailData() { DetailType = DetailType.SegmentNumber };
                    data.Details.Add(se);
                    InitNumberDetailData da = new InitNumberDetailData() { DetailType = DetailType.DateValue, DateFormat = DateFormat.yyyyMMdd };
                    data.Details.Add(da);
                    InitNumberDetailData num = new InitNumberDetailData() { DetailType = DetailType.Number, Length = 3 };
                    data.Details.Add(num);

                    ruleDatas.Add(data);
                });

                // The created rules come back as an EntityList and go straight into config setup.
                var rules = service.InitNumberRule(ruleDatas);
                InitConifgValue(rules);

            });

        }

        /// <summary>
        /// Skips null entries and entries with Id 0. The IQC and purchase order rule ids get their
        /// own module configs immediately. The ASN and appointment rule ids are collected into one
        /// AsnNoConfigValue and saved afterwards.
        /// </summary>
        private void InitConifgValue(EntityList<NumberRule> rules)
        {
            var config = new AsnNoConfigValue();
            rules.ForEach(p =>
            {
                if (p == null || p.Id == 0)
                {
                    return;
                }

                switch (p.Code)
                {
                    case "ASN管理单号生成规则":
                        config.AsnNoRuleId = p.Id;
                        break;
                    case "IQC检验单号生成规则":
                        var iqcconfig = new AsnIqcNoConfigValue();
                        iqcconfig.AsnIqcNoRuleId = p.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<AsnIqcInspection, AsnIqcNoConfig, AsnIqcNoConfigValue>(iqcconfig);
                        break;
                    case "采购订单单号生成规则":
                        var purchaseOrderNoConfigValue = new PO.PurchaseOrders.PurchaseOrderNoConfigValue();
                        purchaseOrderNoConfigValue.PurchaseOrderNoRuleId = p.Id;
                        AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<PO.PurchaseOrders.PurchaseOrder, PO.PurchaseOrders.PurchaseOrderNoConfig, PO.PurchaseOrders.PurchaseOrderNoConfigValue>(purchaseOrderNoConfigValue);
                        break;
                    case "预约流水号编码规则":
                        config.AsnScheduleSNRuleId = p.Id;
                        break;
                }
            });

            // The ASN config is saved only when both ids were found. If the appointment rule came
            // back with Id 0, the ASN rule id is not stored either.
            if (config.AsnNoRuleId.HasValue && config.AsnScheduleSNRuleId.HasValue)
            {
                //ASN单号配置
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<Asn, AsnNoConfig, AsnNoConfigValue>(config);
            }
        }
    }
}
