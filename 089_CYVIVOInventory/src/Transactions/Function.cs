/*
 * Defines the bill category entity Function, which holds a code, name, description, flags, state
 * and numbering rule, and maps it to TRANS_FUNCTION. Its Code doubles as the name of an OrderType
 * member, and the computed OrderType property turns it back into that enum. FunctionTransaction
 * links a category to its transaction subtypes by FunctionId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 单据大类：编码即单据类型(OrderType)的名称，下挂若干单据小类(Transaction)
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("单据大类")]
    [DisplayMember(nameof(Function.Name))]
    public class Function : DataEntity
    {
        #region Property

        /// <summary>
        /// Code is the text that OrderType parses, so a change in its spelling or case changes or
        /// clears that result.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Function>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name is the display member set on the class.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Function>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<Function>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// The four flags are independent bools, and nothing here ties them to each other.
        /// </summary>
        [Label("是否质检")]
        public static readonly Property<bool> IsQcProperty = P<Function>.Register(e => e.IsQc);
        public bool IsQc
        {
            get { return GetProperty(IsQcProperty); }
            set { SetProperty(IsQcProperty, value); }
        }

        [Label("是否出货检验")]
        public static readonly Property<bool> IsOqcProperty = P<Function>.Register(e => e.IsOqc);
        public bool IsOqc
        {
            get { return GetProperty(IsOqcProperty); }
            set { SetProperty(IsOqcProperty, value); }
        }

        [Label("允许出库")]
        public static readonly Property<bool> IsAllowOutProperty = P<Function>.Register(e => e.IsAllowOut);
        public bool IsAllowOut
        {
            get { return GetProperty(IsAllowOutProperty); }
            set { SetProperty(IsAllowOutProperty, value); }
        }

        [Label("自动发货")]
        public static readonly Property<bool> IsAutoDeliveryProperty = P<Function>.Register(e => e.IsAutoDelivery);
        public bool IsAutoDelivery
        {
            get { return GetProperty(IsAutoDeliveryProperty); }
            set { SetProperty(IsAutoDeliveryProperty, value); }
        }

        [Label("越库拣货")]
        public static readonly Property<bool> IsCrossPickProperty = P<Function>.Register(e => e.IsCrossPick);
        public bool IsCrossPick
        {
            get { return GetProperty(IsCrossPickProperty); }
            set { SetProperty(IsCrossPickProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Function>.Register(e => e.State);
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// NumberRuleId is the nullable id of a numbering rule, stored as a plain value without a
        /// reference entity.
        /// </summary>
        [Label("编号规则")]
        public static readonly Property<double?> NumberRuleIdProperty = P<Function>.Register(e => e.NumberRuleId);
        public double? NumberRuleId
        {
            get { return GetProperty(NumberRuleIdProperty); }
            set { SetProperty(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 单据类型：编码即单据类型的名称，编码不是单据类型时为空
        /// </summary>
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            // OrderType is parsed on every read and never stored. Enum.TryParse matches names
            // case-sensitively, so a null Code or a non-matching name gives null. Numeric text
            // such as "7" yields OrderType 7 even when no member has that value.
            // InvCollectData.InventoryCodeName parses its name the same way.
            get { return Enum.TryParse(this.Code, out CYVIVO.Core.Enums.OrderType type) ? type : (CYVIVO.Core.Enums.OrderType?)null; }
        }

        #endregion
    }

    /// <summary>
    /// FunctionConfig holds the mapping metadata for Function: table TRANS_FUNCTION with every
    /// property mapped, plus phantom support.
    /// </summary>
    internal class FunctionConfig : EntityConfig<Function>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TRANS_FUNCTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
