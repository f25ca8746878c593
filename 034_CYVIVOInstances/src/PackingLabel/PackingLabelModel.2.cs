using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Instances.PackingLabel
{
    /// <summary>
    /// 装箱标签模型
    /// </summary>
    public class PackingLabelModel : Entity<double>
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
         public static readonly Property<string> ItemCodeProperty = P<PackingLabelModel>.Register(e => e.ItemCode);

        /// <summary>
        /// The value is stored through the registered ItemCodeProperty rather than a backing field,
        /// so reads and writes go through the entity's property store.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PackingLabelModel>.Register(e => e.ItemSpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("标签数量")]
        public static readonly Property<decimal> QtyProperty = P<PackingLabelModel>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is decimal so fractional label quantities are kept exactly, without binary
            // rounding.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<int> StatusProperty = P<PackingLabelModel>.Register(e => e.Status);

        /// <summary>
        /// 状态
        /// </summary>
        public int Status
        {
            // Status holds a numeric code; StatusStr carries its display text separately, and
            // nothing here keeps the two in step.
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        /// <summary>
        /// 状态（中文）
        /// </summary>
        [Label("状态(中文)")]
        public static readonly Property<string> StatusStrProperty = P<PackingLabelModel>.Register(e => e.StatusStr);

        /// <summary>
        /// 状态（中文）
        /// </summary>
        public string StatusStr
        {
            // Display text for Status; setting Status never updates this value, so callers must
            // set both.
            get { return GetProperty(StatusStrProperty); }
            set { SetProperty(StatusStrProperty, value); }
        }
    }
}
