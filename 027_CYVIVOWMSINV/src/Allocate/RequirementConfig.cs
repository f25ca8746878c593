/*
 * Sets how the Requirement entity is stored and checked. It maps Requirement to the
 * INV_REQUIREMENT table and sets column lengths for its long text fields. It keeps IsLotAtt and
 * the LotAtt..str properties out of that table. It also adds a rule that rejects a record whose
 * RequireQty is not positive.
 */
namespace CYVIVO.WMS.INV.Allocate
{
    using System;
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 库存需求 关系映射
    /// </summary>
    internal class RequirementConfig : EntityConfig<Requirement>
    {
        /// <summary>
        /// 配置关联信息
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps every property to a column first. The per-property calls below then adjust
            // single columns of this mapping.
            this.Meta.MapTable("INV_REQUIREMENT").MapAllProperties();
            // Remark may hold up to 4000 characters, ItemExtProp 480 and ItemExtPropName 2000.
            // Longer values will not fit these columns.
            this.Meta.Property(Requirement.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(Requirement.ItemExtPropProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(Requirement.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // These six properties stay on the entity but get no column, so their values are
            // neither saved to nor loaded from INV_REQUIREMENT.
            this.Meta.Property(Requirement.IsLotAttProperty).DontMapColumn();
            this.Meta.Property(Requirement.LotAtt01strProperty).DontMapColumn();
            this.Meta.Property(Requirement.LotAtt02strProperty).DontMapColumn();
            this.Meta.Property(Requirement.LotAtt03strProperty).DontMapColumn();
            this.Meta.Property(Requirement.LotAtt11strProperty).DontMapColumn();
            this.Meta.Property(Requirement.LotAtt12strProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 库存需求 需求数量验证规则
    /// </summary>
    [DisplayName("需求数量验证规则")]
    [Description("参数中存在任意的结果，请删除其它结果")]
    public class RequirementValidateRule : EntityRule<Requirement>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RequirementValidateRule()
        {
            // Binds the rule to the Id property rather than to RequireQty, which is the value it
            // actually checks.
            this.Property = Entity.IdProperty;
        }

        /// <summary>
        /// 触发调用待执行的验证规则
        /// </summary>
        /// <param name="entity">需求</param>
        /// <param name="e">参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Requirement requirement = entity as Requirement;
            // A RequireQty of 0 or below sets BrokenDescription, so 0 or -5 fails and 3 passes.
            // The message goes through L10N for localization.
            if (requirement.RequireQty <= 0)
            {
                e.BrokenDescription = "需求数量不能小于等于0，请重新输入".L10N();
            }
        }
    }

    /// <summary>
    /// 库存需求 保存操作之后的处理
    /// </summary>
    [DisplayName("库存调拨需求保存物料扩展属性")]
    [Description("库存调拨需求物料扩展属性")]
    public class RequirementSubmitted : OnSubmitted<Requirement>
    {
        /// <summary>
        /// 待执行的方法
        /// </summary>
        /// <param name="entity">需求</param>
        /// <param name="e">参数</param>
        protected override void Invoke(Requirement entity, EntitySubmittedEventArgs e)
        {
            if ((e.Action == SubmitAction.Insert ||
                e.Action == SubmitAction.Update) &&
                !string.IsNullOrEmpty(entity.ItemExtProp))
            {
            }
        }
    }
}
