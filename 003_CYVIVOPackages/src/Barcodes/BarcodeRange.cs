/*
 * Declares the abstract base for an issued block of barcodes, with print quantity, first and last
 * Sn, the generating NumberRule, a receive state and a label template id. It also declares the
 * ReceiveState and BarcodeState enums. Barcode.RangeId and Barcode.PrintedState point back to
 * these types.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Barcodes
{
    /// <summary>
    /// 条码段（领用的一段条码）的基类：具体的领用（如按工单领用）在子类中加上所属单据
    /// </summary>
    [Serializable]
    [Label("条码段")]
    public abstract class BarcodeRange : DataEntity
    {
        /// <summary>
        /// PrintQty is an int, while StartSn and EndSn are strings. The class neither computes
        /// PrintQty from the two ends nor checks that EndSn follows StartSn.
        /// </summary>
        [Label("打印数量")]
        public static readonly Property<int> PrintQtyProperty = P<BarcodeRange>.Register(e => e.PrintQty);
        public int PrintQty
        {
            get { return GetProperty(PrintQtyProperty); }
            set { SetProperty(PrintQtyProperty, value); }
        }

        [Label("起始条码")]
        public static readonly Property<string> StartSnProperty = P<BarcodeRange>.Register(e => e.StartSn);
        public string StartSn
        {
            get { return GetProperty(StartSnProperty); }
            set { SetProperty(StartSnProperty, value); }
        }

        [Label("结束条码")]
        public static readonly Property<string> EndSnProperty = P<BarcodeRange>.Register(e => e.EndSn);
        public string EndSn
        {
            get { return GetProperty(EndSnProperty); }
            set { SetProperty(EndSnProperty, value); }
        }

        /// <summary>
        /// Nullable reference to the NumberRule that produced the range, with the Rule navigation
        /// property below.
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty RuleIdProperty = P<BarcodeRange>.RegisterRefId(e => e.RuleId, ReferenceType.Normal);
        public double? RuleId
        {
            get { return (double?)GetRefNullableId(RuleIdProperty); }
            set { SetRefNullableId(RuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> RuleProperty = P<BarcodeRange>.RegisterRef(e => e.Rule, RuleIdProperty);
        public NumberRule Rule
        {
            get { return GetRefEntity(RuleProperty); }
            set { SetRefEntity(RuleProperty, value); }
        }

        [Label("领用状态")]
        public static readonly Property<ReceiveState> StateProperty = P<BarcodeRange>.Register(e => e.State);
        public ReceiveState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// TemplateId is a plain double? registered with Register rather than RegisterRefId, so
        /// there is no matching entity property here the way RuleId has Rule.
        /// </summary>
        [Label("标签模板")]
        public static readonly Property<double?> TemplateIdProperty = P<BarcodeRange>.Register(e => e.TemplateId);
        public double? TemplateId
        {
            get { return GetProperty(TemplateIdProperty); }
            set { SetProperty(TemplateIdProperty, value); }
        }
    }

    /// <summary>
    /// 条码段的领用状态
    /// </summary>
    public enum ReceiveState
    {
        /// <summary>
        /// ReceiveState uses the values 0 and 10, which leaves a gap. Compare State against the
        /// members, not against ordinal steps.
        /// </summary>
        [Label("未领用")]
        Unreceive = 0,
        [Label("已领用")]
        Received = 10,
    }

    /// <summary>
    /// 条码的打印状态
    /// </summary>
    public enum BarcodeState
    {
        /// <summary>
        /// Barcode.PrintedState is typed with this enum. default(BarcodeState) is Unprinted (0).
        /// </summary>
        [Label("未打印")]
        Unprinted = 0,
        [Label("已打印")]
        Printed = 10,
    }
}
