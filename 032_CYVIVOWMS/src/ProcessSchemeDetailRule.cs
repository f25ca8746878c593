/*
 * Validation rules for processing schemes and their detail lines. Detail quantity must be
 * positive, and a scheme must contain at least one detail line. Item extension property names are
 * required whenever the scheme's item or a line's item enables extension properties. No two lines
 * may repeat the same item and extension property within one scheme.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.ComponentModel;
using CYVIVO.Core.Common;
using System.Linq;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 加工方案明细验证规则
    /// </summary>
    [DisplayName("产出数量验证规则")]
    [Description("产出数量必须大于0")]
    public class OutPutQtyRule : PropertyRule<ProcessSchemeDetail>
    {

        /// <summary>
        /// Binding the rule to OutPutProperty attaches this check to that single property.
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return ProcessSchemeDetail.OutPutProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProcessSchemeDetail detail = entity as ProcessSchemeDetail; ;
            // Zero and negative values fail, so 0 is rejected and 0.5 passes; an entity of another
            // type is skipped.
            if (detail != null && detail.OutPut <= 0)
            {
                e.BrokenDescription = "单耗/产出数必须大于0".L10N();
            }
        }
    }

    /// <summary>
    /// 物料扩展属性不空验证规则
    /// </summary>
    [DisplayName("物料扩展属性必填")]
    [Description("物料扩展属性必填")]
    public class ItemExtPropNotNullRule : EntityRule<ProcessScheme>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProcessScheme scheme = entity as ProcessScheme;
            // The check applies only when an item is set and that item enables extension
            // properties.
            if (scheme.Item != null && scheme.Item.EnableExtendProperty && String.IsNullOrEmpty(scheme.ItemExtPropName))
            {
                e.BrokenDescription = "加工方案的物料扩展属性不能为空！".L10N();
            }
            if (scheme.ProcessSchemeDetailList.Any())
            {
                foreach (var detail in scheme.ProcessSchemeDetailList)
                {
                    // Each failing line sets the same message, so the result is one broken
                    // description however many lines fail.
                    if (detail.Item != null && detail.Item.EnableExtendProperty && String.IsNullOrEmpty(detail.ItemExtPropName))
                    {
                        e.BrokenDescription = "物料清单的物料扩展属性不能为空！".L10N();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 物料扩展属性不重复验证规则
    /// </summary>
    [DisplayName("物料和物料扩展属性不重复验证")]
    [Description("物料和物料扩展属性不允许重复")]
    public class NotItemRule : NotDuplicateRule<ProcessSchemeDetail>
    {
        public NotItemRule()
        {
            // The key is scheme id, item id and ItemExtProp. Two lines in one scheme with item 7
            // and the same ItemExtProp are rejected, while the same pair in different schemes is
            // allowed.
            Properties.Add(ProcessSchemeDetail.ProcessSchemeIdProperty);
            Properties.Add(ProcessSchemeDetail.ItemIdProperty);
            Properties.Add(ProcessSchemeDetail.ItemExtPropProperty);
            MessageBuilder = e => "该物料清单已存在相同的物料和物料扩展属性，不允许重复".L10N();
        }
    }

    #region 必填规则

    [DisplayName("物料清单必填")]
    [Description("物料清单必填")]
    public class ProcessSchemeDetailNotNullRule : EntityRule<ProcessScheme>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProcessScheme schem = entity as ProcessScheme;
            // GetAllChildData is called before the detail list is checked for emptiness.
            schem.GetAllChildData<ProcessScheme, ProcessSchemeDetail>(false);
            
            if (!schem.ProcessSchemeDetailList.Any())
                e.BrokenDescription = "物料清单不能为空！".L10N();
        }
    }
    #endregion
}
