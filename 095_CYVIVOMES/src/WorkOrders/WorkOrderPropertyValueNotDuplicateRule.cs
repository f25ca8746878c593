/*
 * Validation rules for work order child rows. Three not-duplicate rules guard property values on
 * work orders, work order BOMs and work order process BOMs, each keyed on definition, value and
 * owner id. Another keeps a work order from listing one package unit twice. The property rules on
 * WorkOrderPackageRuleDetail require a number rule for any package unit that is not the master
 * unit, and also a print template when printing. They also require both quantities to be above
 * zero. Each rule reports failure only through a localized message.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using System.Data.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.WMS.INV;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单属性值验证规则
    /// </summary>
    [DisplayName("工单属性值验证规则")]
    [Description("属性值不能相同")]
    public class WorkOrderPropertyValueNotDuplicateRule : NotDuplicateRule<WorkOrderPropertyValue>
    {
        public WorkOrderPropertyValueNotDuplicateRule()
        {
            // The listed properties are checked as one combination. One definition may hold two
            // different values on the same work order, for example A and B, but not A twice.
            Properties.Add(WorkOrderPropertyValue.DefinitionIdProperty);
            Properties.Add(WorkOrderPropertyValue.ValueProperty);
            Properties.Add(WorkOrderPropertyValue.WorkOrderIdProperty);
            MessageBuilder = e =>
            {
                return "该工单属性的属性值已经存在".L10N();
            };
        }
    }

    /// <summary>
    /// 工单BOM属性值验证规则
    /// </summary>
    [DisplayName("工单BOM属性值验证规则")]
    [Description("属性值不能相同")]
    public class WorkOrderBomPropertyValueNotDuplicateRule : NotDuplicateRule<WorkOrderBomPropertyValue>
    {
        public WorkOrderBomPropertyValueNotDuplicateRule()
        {
            Properties.Add(WorkOrderBomPropertyValue.DefinitionIdProperty);
            Properties.Add(WorkOrderBomPropertyValue.ValueProperty);
            Properties.Add(WorkOrderBomPropertyValue.BomIdProperty);
            // The message is fixed text and, unlike the package-rule check, names no field of the
            // entity.
            MessageBuilder = e =>
            {
                return "该工单Bom属性的属性值已经存在".L10N();
            };
        }
    }

    /// <summary>
    /// 工单工序BOM属性值验证规则
    /// </summary>
    [DisplayName("工单BOM属性值验证规则")]
    [Description("属性值不能相同")]
    public class WorkOrderProcessBomPropertyValueNotDuplicateRule : NotDuplicateRule<WorkOrderProcessBomPropertyValue>
    {
        public WorkOrderProcessBomPropertyValueNotDuplicateRule()
        {
            Properties.Add(WorkOrderProcessBomPropertyValue.DefinitionIdProperty);
            Properties.Add(WorkOrderProcessBomPropertyValue.ValueProperty);
            // Here the owner key is the process BOM id rather than a work order id.
            Properties.Add(WorkOrderProcessBomPropertyValue.ProcessBomIdProperty);
            MessageBuilder = e =>
            {
                return "该工单工序BOM属性的属性值已经存在".L10N();
            };
        }
    }

    [DisplayName("工单包装规则明细验证规则")]
    [Description("工单包装规则不能拥有重复的包装单位")]
    public class WoPackRuleNotDuplicateRule : NotDuplicateRule<WorkOrderPackageRuleDetail>
    {
        public WoPackRuleNotDuplicateRule()
        {
            // The key is work order plus package unit. For example, a second row for the same unit
            // on one work order breaks the rule.
            this.Properties.Add(WorkOrderPackageRuleDetail.WorkOrderIdProperty);
            this.Properties.Add(WorkOrderPackageRuleDetail.PackageUnitIdProperty);
            this.MessageBuilder = e =>
            {
                WorkOrderPackageRuleDetail entity = e as WorkOrderPackageRuleDetail;

                // The message builder receives the entity being checked and reads its PackageUnit
                // code for the text.
                return "工单已经存在包装单位[{0}]".L10nFormat(entity.PackageUnit.Code);

            };
        }
    }

    [DisplayName("包装单位编码规则验证规则")]
    [Description("包装单位编码规则不能为空")]
    public class ItemPackageUnitNumberRuleRequire : PropertyRule<WorkOrderPackageRuleDetail>
    {
        protected override IManagedProperty Property
        {
            // Names the property this rule belongs to; Validate still reads the whole entity.
            get { return WorkOrderPackageRuleDetail.NumberRuleIdProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrderPackageRuleDetail thisEntity = entity as WorkOrderPackageRuleDetail;
            // Rows with no package unit, or whose unit is the master unit, skip the check. A
            // master-unit row may therefore leave NumberRule empty without breaking the rule.
            if (thisEntity.PackageUnit != null && thisEntity.PackageUnit.IsMasterUnit == false)
            {
                if (thisEntity.NumberRule == null)
                {
                    e.BrokenDescription = "包装单位[{0}]条码规则不能为空".L10nFormat(thisEntity.PackageUnit.Code);
                }
            }
        }
    }

    [DisplayName("包装单位模板验证规则")]
    [Description("包装单位模板不能为空")]
    public class ItemPackageUnitTemplateRequire : PropertyRule<WorkOrderPackageRuleDetail>
    {
        protected override IManagedProperty Property
        {
            get { return WorkOrderPackageRuleDetail.PrintTemplateIdProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrderPackageRuleDetail thisEntity = entity as WorkOrderPackageRuleDetail;
            if (thisEntity.PackageUnit != null && thisEntity.PackageUnit.IsMasterUnit == false)
            {
                // A template is demanded only when IsPrint is set. A non-master unit with IsPrint
                // false and no template passes.
                if (thisEntity.IsPrint && thisEntity.PrintTemplate == null)
                {
                    e.BrokenDescription = "包装单位[{0}]需要打印，必须设置打印模板".L10nFormat(thisEntity.PackageUnit.Code);
                }
            }
        }
    }

    [DisplayName("产品数量大于0验证规则")]
    [Description("产品数量必须大于0")]
    public class WoPackageUnitQtyRule : PropertyRule<WorkOrderPackageRuleDetail>
    {
        protected override IManagedProperty Property
        {
            get { return WorkOrderPackageRuleDetail.QtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrderPackageRuleDetail thisEntity = entity as WorkOrderPackageRuleDetail;
            // Zero fails as well as negatives.
            if (thisEntity.Qty <= 0)
            {
                e.BrokenDescription = "产品数必须大于0".L10N();
            }
        }
    }

    [DisplayName("包装数量大于0验证规则")]
    [Description("包装数量必须大于0")]
    public class WoPackageUnitLevelQtyRule : PropertyRule<WorkOrderPackageRuleDetail>
    {
        protected override IManagedProperty Property
        {
            get { return WorkOrderPackageRuleDetail.LevelQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrderPackageRuleDetail thisEntity = entity as WorkOrderPackageRuleDetail;
            // Same bound for the package-level count: 0 is broken.
            if (thisEntity.LevelQty <= 0)
            {
                e.BrokenDescription = "包装数必须大于0".L10N();
            }
        }
    }
}
