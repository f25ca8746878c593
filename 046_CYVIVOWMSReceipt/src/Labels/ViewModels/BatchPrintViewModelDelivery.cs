/*
 * A batch label-printing view model for delivery, extending BatchPrintViewModel, that carries one
 * material id, twelve lot attribute values and twelve InputType? flags. The flags line up with the
 * lot attributes through their shared labels: 生产日期, 失效日期, 收货日期 and 生产批次 for LotAtt01 to LotAtt04,
 * then 批次属性05 to 12 for IsBatchArr05 to IsBatchArr12. The constructor starts every flag at
 * InputType.Hidden, so any flag meant to differ must be set after construction. No value has a
 * backing field: each property reads through GetProperty and writes through SetProperty against
 * its static descriptor, which is registered with P<BatchPrintViewModelDelivery>.Register, so the
 * managed property store holds all the state.
 */
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 交付打印批量打印标签弹窗配置属性
    /// <para>本类型代码由生成工具自动生成。</para>
    /// </summary>
    [LabelAttribute("批量打印标签")]
    [CYVIVO.RootEntityAttribute]
    [System.Serializable]
    public class BatchPrintViewModelDelivery : BatchPrintViewModel
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public BatchPrintViewModelDelivery()
        {
            // The twelve flags are written in the order of their lot attributes, from
            // IsProductDate for LotAtt01 to IsBatchArr12 for LotAtt12. They go through the same
            // SetProperty path as any later assignment, so they land in the property store rather
            // than in field initializers. A flag added here also needs its own property and
            // registered descriptor below, or it will not compile.
            this.IsProductDate = (InputType?)InputType.Hidden;
            this.IsInvalidDate = (InputType?)InputType.Hidden;
            this.IsCollectTime = (InputType?)InputType.Hidden;
            this.IsProductBatch = (InputType?)InputType.Hidden;
            this.IsBatchArr05 = (InputType?)InputType.Hidden;
            this.IsBatchArr06 = (InputType?)InputType.Hidden;
            this.IsBatchArr07 = (InputType?)InputType.Hidden;
            this.IsBatchArr08 = (InputType?)InputType.Hidden;
            this.IsBatchArr09 = (InputType?)InputType.Hidden;
            this.IsBatchArr10 = (InputType?)InputType.Hidden;
            this.IsBatchArr11 = (InputType?)InputType.Hidden;
            this.IsBatchArr12 = (InputType?)InputType.Hidden;
        }

        /// <summary>
        /// Id
        /// <para>表格视图模型中对应的属性名：ItemId。</para>
        /// <para>物料Id的属性信息</para>
        /// </summary>
        public double ItemId
        {
            // The material id is a non-nullable double registered with Register, not
            // RegisterRefId. No Item entity is tied to it, unlike the criteria's ItemId, and it
            // cannot hold "no value".
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料Id 依赖属性定义。
        /// </summary>
        [LabelAttribute("物料Id")]
        public static readonly CYVIVO.Domain.Property<Double> ItemIdProperty = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.ItemId);

        /// <summary>
        /// Attr01
        /// <para>表格视图模型中对应的属性名：LotAtt01。</para>
        /// </summary>
        public DateTime? LotAtt01
        {
            // LotAtt01 to LotAtt03 are nullable DateTime values labelled production, expiry and
            // receipt date, so a null date stays distinct from any real date.
            get { return GetProperty(LotAtt01Property); }
            set { this.SetProperty(LotAtt01Property, value); }
        }

        /// <summary>
        /// 生产日期 依赖属性定义。
        /// </summary>
        [LabelAttribute("生产日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt01Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt01);

        /// <summary>
        /// Attr02
        /// <para>表格视图模型中对应的属性名：LotAtt02。</para>
        /// </summary>
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { this.SetProperty(LotAtt02Property, value); }
        }

        /// <summary>
        /// 失效日期 依赖属性定义。
        /// </summary>
        [LabelAttribute("失效日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt02Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt02);

        /// <summary>
        /// Attr03
        /// <para>表格视图模型中对应的属性名：LotAtt03。</para>
        /// </summary>
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { this.SetProperty(LotAtt03Property, value); }
        }

        /// <summary>
        /// 收货日期 依赖属性定义。
        /// </summary>
        [LabelAttribute("收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt03Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt03);

        /// <summary>
        /// Attr04
        /// <para>表格视图模型中对应的属性名：LotAtt04。</para>
        /// </summary>
        public string LotAtt04
        {
            // LotAtt04 is the production batch text. It is a string with no MaxLength metadata on
            // its descriptor.
            get { return GetProperty(LotAtt04Property); }
            set { this.SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// 生产批次 依赖属性定义。
        /// </summary>
        [LabelAttribute("生产批次")]
        public static readonly CYVIVO.Domain.Property<String> LotAtt04Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt04);

        /// <summary>
        /// Attr05
        /// <para>表格视图模型中对应的属性名：LotAtt05。</para>
        /// </summary>
        public decimal? LotAtt05
        {
            // LotAtt05 is the only lot attribute typed as a nullable decimal; code that copies lot
            // attributes between types must keep that numeric type.
            get { return GetProperty(LotAtt05Property); }
            set { this.SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// 批次属性05 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性05")]
        public static readonly CYVIVO.Domain.Property<Decimal?> LotAtt05Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt05);

        /// <summary>
        /// Attr06
        /// <para>表格视图模型中对应的属性名：LotAtt06。</para>
        /// </summary>
        public string LotAtt06
        {
            // LotAtt06 is a string whose descriptor carries only a label. Unlike 07 to 10, it has
            // no MaxLength(80) metadata.
            get { return GetProperty(LotAtt06Property); }
            set { this.SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// 批次属性06 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性06")]
        public static readonly CYVIVO.Domain.Property<String> LotAtt06Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt06);

        /// <summary>
        /// Attr07
        /// <para>表格视图模型中对应的属性名：LotAtt07。</para>
        /// </summary>
        public string LotAtt07
        {
            // The descriptors for LotAtt07, LotAtt08, LotAtt09 and LotAtt10 each carry
            // MaxLengthAttribute(80). The other string attributes (04, 06 and 11) do not, so the
            // limit is per attribute rather than shared by all text attributes.
            get { return GetProperty(LotAtt07Property); }
            set { this.SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// 批次属性07 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性07")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<String> LotAtt07Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt07);

        /// <summary>
        /// Attr08
        /// <para>表格视图模型中对应的属性名：LotAtt08。</para>
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 批次属性08 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性08")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<String> LotAtt08Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt08);

        /// <summary>
        /// Attr09
        /// <para>表格视图模型中对应的属性名：LotAtt09。</para>
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { this.SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 批次属性09 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性09")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<String> LotAtt09Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt09);

        /// <summary>
        /// Attr10
        /// <para>表格视图模型中对应的属性名：LotAtt10。</para>
        /// </summary>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { this.SetProperty(LotAtt10Property, value); }
        }

        /// <summary>
        /// 批次属性10 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性10")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<String> LotAtt10Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt10);

        /// <summary>
        /// Attr11
        /// <para>表格视图模型中对应的属性名：LotAtt11。</para>
        /// </summary>
        public string LotAtt11
        {
            // LotAtt11 is a string with no MaxLength metadata, like 04 and 06.
            get { return GetProperty(LotAtt11Property); }
            set { this.SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
        /// 批次属性11 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性11")]
        public static readonly CYVIVO.Domain.Property<String> LotAtt11Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt11);

        /// <summary>
        /// Attr12
        /// <para>表格视图模型中对应的属性名：LotAtt12。</para>
        /// </summary>
        public DateTime? LotAtt12
        {
            // LotAtt12 returns to a nullable DateTime, so three dates (01 to 03) and this one are
            // the date-typed lot attributes.
            get { return GetProperty(LotAtt12Property); }
            set { this.SetProperty(LotAtt12Property, value); }
        }

        /// <summary>
        /// 批次属性12 依赖属性定义。
        /// </summary>
        [LabelAttribute("批次属性12")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt12Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.LotAtt12);


        /// <summary>
        /// 属性IsProductDate。
        /// </summary>
        public InputType? IsProductDate
        {
            // IsProductDate pairs with LotAtt01 by its 生产日期 comment. Its descriptor has no
            // LabelAttribute, so it carries no display label of its own.
            get { return GetProperty(IsProductDateProperty); }
            set { this.SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// 生产日期 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsProductDateProperty = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsProductDate);


        /// <summary>
        /// 属性IsInvalidDate。
        /// </summary>
        public InputType? IsInvalidDate
        {
            // IsInvalidDate pairs with LotAtt02 (失效日期). Like most flags, it is registered without
            // a LabelAttribute.
            get { return GetProperty(IsInvalidDateProperty); }
            set { this.SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// 失效日期 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsInvalidDateProperty = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsInvalidDate);


        /// <summary>
        /// 是否显示收货日期
        /// <para>表格视图模型中对应的属性名：IsCollectTime。</para>
        /// </summary>
        public InputType? IsCollectTime
        {
            // IsCollectTime pairs with LotAtt03 (收货日期). It is the only flag whose descriptor
            // carries a LabelAttribute.
            get { return GetProperty(IsCollectTimeProperty); }
            set { this.SetProperty(IsCollectTimeProperty, value); }
        }

        /// <summary>
        /// 是否显示收货日期 依赖属性定义。
        /// </summary>
        [LabelAttribute("是否显示收货日期")]
        public static readonly CYVIVO.Domain.Property<InputType?> IsCollectTimeProperty = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsCollectTime);

        /// <summary>
        /// 属性IsProductBatch。
        /// </summary>
        public InputType? IsProductBatch
        {
            // IsProductBatch pairs with the string LotAtt04 (生产批次).
            get { return GetProperty(IsProductBatchProperty); }
            set { this.SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// 生产批次 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsProductBatchProperty = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsProductBatch);


        /// <summary>
        /// 属性IsBatchArr05。
        /// </summary>
        public InputType? IsBatchArr05
        {
            // IsBatchArr05 to IsBatchArr12 follow one pattern: nullable InputType, no label, and a
            // number matching LotAtt05 to LotAtt12.
            get { return GetProperty(IsBatchArr05Property); }
            set { this.SetProperty(IsBatchArr05Property, value); }
        }

        /// <summary>
        /// 批次属性05 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr05Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr05);


        /// <summary>
        /// 属性IsBatchArr06。
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { this.SetProperty(IsBatchArr06Property, value); }
        }

        /// <summary>
        /// 批次属性06 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr06Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr06);


        /// <summary>
        /// 属性IsBatchArr07。
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { this.SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// 批次属性07 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr07Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr07);


        /// <summary>
        /// 属性IsBatchArr08。
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { this.SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// 批次属性08 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr08Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr08);


        /// <summary>
        /// 属性IsBatchArr09。
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { this.SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// 批次属性09 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr09Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr09);


        /// <summary>
        /// 属性IsBatchArr10。
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { this.SetProperty(IsBatchArr10Property, value); }
        }

        /// <summary>
        /// 批次属性10 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr10Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr10);


        /// <summary>
        /// 属性IsBatchArr11。
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { this.SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// 批次属性11 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr11Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr11);


        /// <summary>
        /// 属性IsBatchArr12。
        /// </summary>
        public InputType? IsBatchArr12
        {
            // IsBatchArr12 is the last of the twelve flags, each of which the constructor sets to
            // InputType.Hidden.
            get { return GetProperty(IsBatchArr12Property); }
            set { this.SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// 批次属性12 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType?> IsBatchArr12Property = CYVIVO.Domain.P<BatchPrintViewModelDelivery>.Register(e => e.IsBatchArr12);
    }
}
