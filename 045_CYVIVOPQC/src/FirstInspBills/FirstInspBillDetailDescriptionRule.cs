/*
 * Validation rules here check first inspection bill detail rows, each rule attached to one
 * property: defect description, defect count, sampling quantity or the list of test values. All of
 * them except DefectQtyRule act only on enabled rows whose parent bill is loaded and in
 * InspectionStatus.Detected. The sampling-quantity rules read the FirstInspValueConfig value for
 * FirstInspBill, and its Qty (null taken as 0) splits quantitative rows into two cases. A row with
 * at least Qty samples needs at least Qty values, and a row with fewer samples needs one value per
 * sample. Messages come from MessageBuilder, which gets the row number from
 * BillBaseController.IndexOfDetails using the row's CheckTag.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.CSM;
using CYVIVO.Defects;
using CYVIVO.Items;
using CYVIVO.MED.Core;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Tech;
using CYVIVO.QMS.Configs;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common.Configs;
using CYVIVO.PQC.Configs;
using System.ComponentModel;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 定性项目缺陷数大于0时，必须填写缺陷描述
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("定性项目缺陷数大于0时，必须填写缺陷描述")]
    public class FirstInspBillDetailDescriptionRule : PropertyRule<FirstInspBillDetail>
    {
        public FirstInspBillDetailDescriptionRule()
        {
            // The message reloads the parent bill by FirstInspBillId and numbers the row within
            // that bill's detail list for the row's CheckTag.
            MessageBuilder = (e =>
            {
                var detail = e as FirstInspBillDetail;
                FirstInspBill firstInspBill = RF.GetById<FirstInspBill>(detail.FirstInspBillId);
                int rownumber = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, firstInspBill.FirstInspBillDetailList, detail.CheckTag);

                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(detail.CheckTag.ToLabel(), rownumber, detail.InspectItemName);
            });
        }
        /// <summary>
        /// 主数据-物料检验明细-缺陷描述
        /// </summary>
        protected override IManagedProperty Property => BillDetailBase.DefectDescriptionProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            // Disabled rows and rows without a loaded parent are skipped, which also keeps the
            // FirstInspBill access below from hitting null.
            if (!detail.IsEnable || detail.FirstInspBill == null)
            {
                return;
            }
            // Rows of bills in any status other than Detected pass this rule.
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Detected)
            {
                return;
            }
            // Example: DefectQty 2 with an empty or whitespace-only description breaks the rule,
            // while DefectQty 0 passes whatever the description holds.
            if (detail.DefectQty > 0 && detail.DefectDescription.IsNullOrWhiteSpace())
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 缺陷数不能大于样本数
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class DefectQtyRule : PropertyRule<FirstInspBillDetail>
    {
        public DefectQtyRule()
        {
            MessageBuilder = (e => "缺陷数不能大于样本数".L10N());
        }
        /// <summary>
        /// 主数据-物料检验明细-缺陷数
        /// </summary>
        protected override IManagedProperty Property => BillDetailBase.DefectQtyProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            var defect = detail.DefectQty;
            var samplingQty = detail.SamplingQty;
            // This rule checks every row, whatever its enable flag or bill status. Example:
            // SamplingQty 5 with DefectQty 6 breaks it, and DefectQty 5 passes.
            if (defect>samplingQty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 定量检验项目测试样本数须大于配置项里默认的样本生成数量
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class ResBillDetailValueQtyRule : PropertyRule<FirstInspBillDetail>
    {
        public ResBillDetailValueQtyRule()
        {
            MessageBuilder = (e =>
            {
                var detail = e as FirstInspBillDetail;
                FirstInspBill firstInspBill = RF.GetById<FirstInspBill>(detail.FirstInspBillId);
                int rownumber = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, firstInspBill.FirstInspBillDetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(rownumber, detail.InspectItemName);
            });
        }

        protected override IManagedProperty Property => BillDetailCore.SamplingQtyProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            if (!detail.IsEnable || detail.FirstInspBill == null)
            {
                return;
            }
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Detected)
            {
                return;
            }
            // Qualitative rows have no test values to count, so they leave here.
            if (detail.CheckTag == CheckTag.QualitativeCheck)
                return;


            // Qty is the configured default number of value samples. When it is null it counts as
            // 0, and ValueList.Count() below 0 cannot hold, so the rule does not break.
            FirstInspValueConfigValue fistConfig = ConfigService.GetConfig(new FirstInspValueConfig(), typeof(FirstInspBill));
        
            // Example with config Qty 5: SamplingQty 8 with 3 values breaks the rule, 5 values
            // passes, and SamplingQty 4 is left to ResBillValueQtyRule.
            if (detail.CheckTag == CheckTag.QuantitativeCheck && detail.SamplingQty >= (fistConfig.Qty??0) &&  detail.ValueList.Count()< (fistConfig.Qty ?? 0))
            {
                e.BrokenDescription = MessageBuilder(detail);
            }      
        }
    }

    /// <summary>
    /// 样本数小于配置默认数量时，则测试值录入数量须等于样本数
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class ResBillValueQtyRule : PropertyRule<FirstInspBillDetail>
    {
        public ResBillValueQtyRule()
        {
            MessageBuilder = (e =>
            {
                var detail = e as FirstInspBillDetail;
               // Unlike the sibling messages, this one uses the loaded FirstInspBill navigation
               // instead of reloading the bill by Id.
               int rownumber = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, detail.FirstInspBill.FirstInspBillDetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(rownumber, detail.InspectItemName);
            });
        }

        protected override IManagedProperty Property => BillDetailCore.SamplingQtyProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;

            if (!detail.IsEnable || detail.FirstInspBill == null)
            {
                return;
            }
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Detected)
            {
                return;
            }
            if (detail.CheckTag == CheckTag.QualitativeCheck)
                return;
            FirstInspValueConfigValue fistConfig = ConfigService.GetConfig(new FirstInspValueConfig(), typeof(FirstInspBill));

            // This is the case left over by ResBillDetailValueQtyRule. Example with Qty 5 and
            // SamplingQty 3: 2 values breaks the rule and 3 values passes. If ValueList is null,
            // the lifted comparison is false and the rule passes.
            if (detail.CheckTag == CheckTag.QuantitativeCheck && detail.SamplingQty < (fistConfig.Qty ?? 0) && detail?.ValueList?.Count() < detail?.SamplingQty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }


    /// <summary>
    /// 首检单提交验证所有检验值是否已经填写
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("首检单提交验证所有检验值是否已经填写")]
    public class SumbitShipBillValueNotNullRule : PropertyRule<FirstInspBillDetail>
    {
        protected internal Entity Value; // 验证的属性值

        public SumbitShipBillValueNotNullRule()
        {
            MessageBuilder = (e =>
            {
                var detail = e as FirstInspBillDetail;
                FirstInspBill firstInspBill = RF.GetById<FirstInspBill>(detail.FirstInspBillId);
                int rownumber = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, firstInspBill.FirstInspBillDetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 缺少检验值".L10nFormat(rownumber, detail.InspectItemName);
            });
        }

        /// <summary>
        /// 首检单明细-检验值列表
        /// </summary>
        protected override IManagedProperty Property => FirstInspBillDetail.ValueListProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;

            if (detail.IsEnable && detail.FirstInspBill != null)
            {
                if (detail.CheckTag == CheckTag.QualitativeCheck)
                    return;
                if (detail.FirstInspBill.InspectionStatus == InspectionStatus.Detected)
                {
                    // Values are sorted by Index so the first SamplingQty entries are taken in
                    // sample order.
                    var valuelist = detail.ValueList.OrderBy(p => p.Index).ToList() ;
                    // The loop stops at the shorter of SamplingQty and the list length, so a list
                    // shorter than the sample count is not reported here; the quantity rules above
                    // look at counts.
                    for (int i = 0; i < detail.SamplingQty && i < valuelist.Count; i++)
                    {
                        // A null entry or an entry whose CheckValue has no value breaks the rule.
                        // Example: SamplingQty 3 with three values, the second lacking CheckValue,
                        // gives the message.
                        if (valuelist[i] == null|| !valuelist[i].CheckValue.HasValue)
                        {
                            e.BrokenDescription = MessageBuilder(detail);
                        }
                    }
                }
            }
        }

    }
}
