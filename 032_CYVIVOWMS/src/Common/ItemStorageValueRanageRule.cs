/*
 * Defines rules that check item storage temperature and humidity ranges, plus batch-program
 * presence, stock-age ordering and outbound shelf life on item stock data. It also defines rules
 * built on NoReferencedRule that name the property referring to a batch program, turnover, assign
 * or on-shelves rule, which their descriptions say blocks deletion. A rule reports a failure by
 * setting BrokenDescription on the rule arguments. The storage range rule stops at its first
 * failure, while MaxStockAgeRule can overwrite its first message with its second. Three of the
 * reference rules also build a message from the referenced record's Code.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 储存温度验证
    /// </summary>
    [DisplayName("仓储资料验证规则")]
    [Description("仓储资料，验证储存温度、储存湿度")]
    public class ItemStorageValueRangeRule : EntityRule<ItemStorage>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemStorage;

            // Both bounds must be set, or the check is skipped. Equal bounds pass: start 5 with
            // end 5 is accepted, while start 8 with end 5 fails. Returning here hides any humidity
            // error until the temperature range is corrected.
            if (item.StorageTempStart != null && item.StorageTempEnd != null && item.StorageTempStart > item.StorageTempEnd)
            {
                e.BrokenDescription = "储存温度上限必须大于下限".L10N();
                return;
            }

            // Applies the same bounds rule to humidity; as the last check it needs no return.
            if (item.StorageHumStart != null && item.StorageHumEnd != null && item.StorageHumStart > item.StorageHumEnd)
            {
                e.BrokenDescription = "储存湿度上限必须大于下限".L10N();
            }

        }


        /// <summary>
        /// 库存资料不能删除
        /// </summary>
        [DisplayName("物料删除规则")]
        [Description("物料库存资料关联批次方案不能删除")]
        public class ItemStockDataNoReferenceRoutingRule : NoReferencedRule<ItemBatchProgram>
        {
            /// <summary>
            /// This rule is nested inside the storage range rule, so outside code names it through
            /// ItemStorageValueRangeRule. The constructor registers ItemStockData's batch program
            /// id as the property that refers to ItemBatchProgram. It sets no MessageBuilder.
            /// </summary>
            public ItemStockDataNoReferenceRoutingRule()
            {
                this.Properties.Add(ItemStockData.ItemBatchProgramIdProperty);
            }
        }
    }

    /// <summary>
    /// 库存资料 ItemBatchProgram 字段不能为空（勾选批次管理的时候）
    /// </summary>
    [DisplayName("库存资料中物料批次方案未维护验证规则")]
    [Description("库存资料中物料批次方案未维护验证规则")]
    public class ItemStockDataItemBatchProgram : EntityRule<ItemStockData>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemStockData;
            // IsBatch is nullable. Null or false skips the check, so only an explicit true
            // requires a batch program id.
            if (item.IsBatch.HasValue && item.IsBatch.Value && !item.ItemBatchProgramId.HasValue)
            {
                e.BrokenDescription = "库存资料勾选了批次管理,则物料批次方案必须维护".L10N();
            }
        }
    }

    /// <summary>
    /// 最大库龄 验证
    /// </summary>
    [DisplayName("最大库龄验证规则")]
    [Description("最大库龄验证规则")]
    public class MaxStockAgeRule : PropertyRule<ItemStockData>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property => ItemStockData.MaxStockAgeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemStockData;
            // When no max stock age is set, nothing is checked. Equal values pass. Both
            // comparisons run, so with max 30, level-1 age 60 and level-2 age 90, the second
            // message overwrites the first and only the level-2 message is reported.
            if (item != null && item.MaxStockAge.HasValue)
            {
                if (item.SluggishStockAge1.HasValue && item.MaxStockAge.Value < item.SluggishStockAge1.Value)
                {
                    e.BrokenDescription = "最大库龄[{0}]需不小于中度呆滞库龄[{1}]".L10N().FormatArgs(item.MaxStockAge.Value, item.SluggishStockAge1.Value);
                }
                if (item.SluggishStockAge2.HasValue && item.MaxStockAge.Value < item.SluggishStockAge2.Value)
                {
                    e.BrokenDescription = "最大库龄[{0}]需不小于轻度呆滞库龄[{1}]".L10N().FormatArgs(item.MaxStockAge.Value, item.SluggishStockAge2.Value);
                }
            }
        }
    }

    /// <summary>
    /// 中度呆滞库龄 验证
    /// </summary>
    [DisplayName("中度呆滞库龄验证规则")]
    [Description("中度呆滞库龄验证规则")]
    public class SluggishStockAgeRule : PropertyRule<ItemStockData>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property => ItemStockData.SluggishStockAge1Property;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemStockData;
            // All of these conditions must hold to fail. Level-1 age 60 with level-2 age 60
            // passes, while 30 with 60 fails.
            if (item != null && item.SluggishStockAge1.HasValue && item.SluggishStockAge2.HasValue && item.SluggishStockAge1.Value < item.SluggishStockAge2.Value)
            {
                e.BrokenDescription = "中度呆滞库龄[{0}]需不小于轻度呆滞库龄[{1}]".L10N().FormatArgs(item.SluggishStockAge1.Value, item.SluggishStockAge2.Value);
            }
        }
    }

    /// <summary>
    /// 出库保质期 验证
    /// </summary>
    [DisplayName("出库保质期验证规则")]
    [Description("出库保质期验证规则")]
    public class OutShelfLifeRule : PropertyRule<ItemStockData>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property => ItemStockData.OutShelfLifeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemStockData;
            // Zero and negative values fail; an empty value is accepted.
            if (item != null && item.OutShelfLife.HasValue && item.OutShelfLife.Value <= 0)
            {
                e.BrokenDescription = "出库保质期[{0}]必须大于0".L10N().FormatArgs(item.OutShelfLife.Value);
            }
        }
    }


    /// <summary>
    /// 物料收发控制验证 分配规则，周转规则，上架规则，最大收货数量与最大发货数量
    /// </summary>
    [DisplayName("收发控制验证规则")]
    [Description("收发控制验证规则")]
    public class ItemIOLimitRule : EntityRule<ItemIOLimit>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
        }
    }

    /// <summary>
    /// 周转规则 不能删除（ItemIOLimit 对象存在TurnOverRuleId）
    /// </summary>
    [DisplayName("周转规则删除验证规则")]
    [Description("物料收发控制引用周转规则，不能删除")]
    public class TurnOverRuleNoReferencedRule : NoReferencedRule<TurnOverRule>
    {
        public TurnOverRuleNoReferencedRule()
        {
            // Registers ItemIOLimit's TurnOverRuleId as the property that refers to the turnover
            // rule.
            this.Properties.Add(ItemIOLimit.TurnOverRuleIdProperty);

            // The builder casts its first argument to TurnOverRule and puts that rule's Code into
            // the localized message.
            MessageBuilder = (o, e) => {
                var item = o as TurnOverRule;
                return "周转规则[{0}]已经被物料收发控制引用，不能删除!".L10nFormat(item.Code);
            };
        }

    }


    /// <summary>
    /// 分配规则 不能删除（ItemIOLimit 对象包含分配规则主键）
    /// </summary>
    [DisplayName("分配规则删除验证规则")]
    [Description("收发控制引用分配规则，不能删除")]
    public class AssignRuleNoReferencedRule : NoReferencedRule<AssignRule>
    {
        public AssignRuleNoReferencedRule()
        {
            // Registers ItemIOLimit's AssignRuleId as the property that refers to the assign rule.
            this.Properties.Add(ItemIOLimit.AssignRuleIdProperty);

            // The builder casts its first argument to AssignRule and puts that rule's Code into
            // the message.
            MessageBuilder = (o, e) => {
                var item = o as AssignRule;
                return "分配规则[{0}]已经被物料收发控制引用，不能删除!".L10nFormat(item.Code);
            };
        }

    }


    /// <summary>
    /// 上架规则 不能删除（ItemIOLimit 对象包含上架规则主键）
    /// </summary>
    [DisplayName("上架规则删除验证规则")]
    [Description("收发控制引用上架规则，不能删除")]
    public class OnShelvesRuleNoReferencedRule : NoReferencedRule<OnShelvesRule>
    {
        public OnShelvesRuleNoReferencedRule()
        {
            // Registers ItemIOLimit's OnShelvesRuleId as the property that refers to the
            // on-shelves rule.
            this.Properties.Add(ItemIOLimit.OnShelvesRuleIdProperty);

            // The builder casts its first argument to OnShelvesRule and puts that rule's Code into
            // the message.
            MessageBuilder = (o, e) => {
                var item = o as OnShelvesRule;
                return "上架规则[{0}]已经被物料收发控制引用，不能删除!".L10nFormat(item.Code);
            };
        }

    }


}
