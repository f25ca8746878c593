/*
 * Adds to the packing label entity a group of plain managed properties. Each is registered with
 * P<PackingLabelEx>.Register and read or written through GetProperty and SetProperty, with no
 * logic of its own. The properties hold allocation data, such as lot attributes, document numbers
 * and type codes.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签的分配属性：批次属性01-04、波次/工作中心/来源子库/组件类型、标签类型、执行中与收货单据、库位类型
    /// （分配查询 GetPackingOnhandView 按这些列过滤）
    /// </summary>
    public partial class PackingLabelEx
    {
        /// <summary>
        /// Wave number and, below it, work center are plain strings with no reference to another
        /// entity.
        /// </summary>
        [Label("波次号")]
        public static readonly Property<string> WavePinProperty = P<PackingLabelEx>.Register(e => e.WavePin);
        public string WavePin
        {
            get { return GetProperty(WavePinProperty); }
            set { SetProperty(WavePinProperty, value); }
        }

        [Label("工作中心")]
        public static readonly Property<string> WorkCenterProperty = P<PackingLabelEx>.Register(e => e.WorkCenter);
        public string WorkCenter
        {
            get { return GetProperty(WorkCenterProperty); }
            set { SetProperty(WorkCenterProperty, value); }
        }

        /// <summary>
        /// Lot attributes 01 to 03 are nullable DateTime values, so an attribute with no date can
        /// be left empty.
        /// </summary>
        [Label("批次属性01")]
        public static readonly Property<DateTime?> LotAtt01Property = P<PackingLabelEx>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }

        [Label("批次属性02")]
        public static readonly Property<DateTime?> LotAtt02Property = P<PackingLabelEx>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }

        [Label("批次属性03")]
        public static readonly Property<DateTime?> LotAtt03Property = P<PackingLabelEx>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetProperty(LotAtt03Property, value); }
        }

        /// <summary>
        /// Lot attribute 04 differs from 01 to 03: it is text, not a date.
        /// </summary>
        [Label("批次属性04")]
        public static readonly Property<string> LotAtt04Property = P<PackingLabelEx>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// Source subinventory and component type are free-text codes, not entity references.
        /// </summary>
        [Label("来源子库")]
        public static readonly Property<string> SourceSubInvProperty = P<PackingLabelEx>.Register(e => e.SourceSubInv);
        public string SourceSubInv
        {
            get { return GetProperty(SourceSubInvProperty); }
            set { SetProperty(SourceSubInvProperty, value); }
        }

        [Label("组件类型")]
        public static readonly Property<string> CompTypeProperty = P<PackingLabelEx>.Register(e => e.CompType);
        public string CompType
        {
            get { return GetProperty(CompTypeProperty); }
            set { SetProperty(CompTypeProperty, value); }
        }

        /// <summary>
        /// Label type, stored as a PackingLabelType enum value.
        /// </summary>
        [Label("标签类型")]
        public static readonly Property<PackingLabelType> TypeProperty = P<PackingLabelEx>.Register(e => e.Type);
        public PackingLabelType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Number of the document currently executing on this label, kept as text rather than a
        /// document reference.
        /// </summary>
        [Label("执行中单据号")]
        public static readonly Property<string> ExecutingDocNumberProperty = P<PackingLabelEx>.Register(e => e.ExecutingDocNumber);
        public string ExecutingDocNumber
        {
            get { return GetProperty(ExecutingDocNumberProperty); }
            set { SetProperty(ExecutingDocNumberProperty, value); }
        }

        /// <summary>
        /// Whether the order line was modified, as a plain non-nullable bool.
        /// </summary>
        [Label("是否修改订单行")]
        public static readonly Property<bool> IsModifySoLineProperty = P<PackingLabelEx>.Register(e => e.IsModifySoLine);
        public bool IsModifySoLine
        {
            get { return GetProperty(IsModifySoLineProperty); }
            set { SetProperty(IsModifySoLineProperty, value); }
        }

        /// <summary>
        /// Receipt document number, also text, kept apart from the executing document number above.
        /// </summary>
        [Label("收货单据号")]
        public static readonly Property<string> ReceiptDocNumberProperty = P<PackingLabelEx>.Register(e => e.ReceiptDocNumber);
        public string ReceiptDocNumber
        {
            get { return GetProperty(ReceiptDocNumberProperty); }
            set { SetProperty(ReceiptDocNumberProperty, value); }
        }

        /// <summary>
        /// Location type, held as a StorageLocationType enum on the label itself rather than read
        /// through a location reference.
        /// </summary>
        [Label("库位类型")]
        public static readonly Property<StorageLocationType> StorageLocationTypeProperty = P<PackingLabelEx>.Register(e => e.StorageLocationType);
        public StorageLocationType StorageLocationType
        {
            get { return GetProperty(StorageLocationTypeProperty); }
            set { SetProperty(StorageLocationTypeProperty, value); }
        }
    }
}
