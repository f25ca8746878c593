/*
 * Declares a root view model row for packing labels and the query criteria that loads them. Each
 * row carries a label id, its barcode, quantity, lot, parent barcode, item code, name, extended
 * property text, spec, unit and a sort index, all as plain registered values with no entity
 * references. The criteria is named by ConditionQueryType as this view model's query type. It
 * holds a LabelIds string and fetches rows by resolving WaveSowController from the runtime service
 * container and passing itself to GetPackingLabelSowPool, so all filtering and row building happen
 * in that controller.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.WavePlans.WaveSow
{
    /// <summary>
    /// 包装标签 集合视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PackingLabelViewModelCriteria))]
    public class PackingLabelViewModel : ViewModel
    {

        #region 属性

        /// <summary>
        /// 标签Id
        /// </summary>
        [Label("标签Id")]
        public static readonly Property<double> LabelIdProperty =
            P<PackingLabelViewModel>.Register(e => e.LabelId);
        /// <summary>
        /// The id of the label this row describes; it is a double, like the other ids in this
        /// module.
        /// </summary>
        public double LabelId
        {
            get { return GetProperty(LabelIdProperty); }
            set { SetProperty(LabelIdProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty =
            P<PackingLabelViewModel>.Register(e => e.No);
        /// <summary>
        /// The barcode of this label itself, as distinct from PackageNo, which points at the
        /// enclosing package.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty =
            P<PackingLabelViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Stored as a decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty =
            P<PackingLabelViewModel>.Register(e => e.Lot);
        /// <summary>
        /// Lot as plain text; it is null when it is not filled.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 包装物条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty =
            P<PackingLabelViewModel>.Register(e => e.PackageNo);
        /// <summary>
        /// The barcode of the containing package; its label caption calls it the upper-level
        /// barcode.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<PackingLabelViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<PackingLabelViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty =
            P<PackingLabelViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Extended item properties, already flattened into one display string.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("物料规格")]
        public static readonly Property<string> ItemSpecProperty =
            P<PackingLabelViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }

        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty =
            P<PackingLabelViewModel>.Register(e => e.ItemUnitName);
        /// <summary>
        /// The unit's name, not a reference, so this row needs no unit entity.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }
        /// <summary>
        /// 排序
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> OrderIndexProperty =
            P<PackingLabelViewModel>.Register(e => e.OrderIndex);
        /// <summary>
        /// An integer sort key carried as data; nothing in this type sorts by it.
        /// </summary>
        public int OrderIndex
        {
            get { return GetProperty(OrderIndexProperty); }
            set { SetProperty(OrderIndexProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 包装标签 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("波次播种物料标签查询实体")]
    public class PackingLabelViewModelCriteria : Criteria
    {
        /// <summary>
        /// Id集合
        /// </summary>
        [Label("Id集合")]
        public static readonly Property<string> LabelIdsProperty =
            P<PackingLabelViewModelCriteria>.Register(e => e.LabelIds);
        /// <summary>
        /// Label ids packed into one string; its format is read by GetPackingLabelSowPool, not
        /// here.
        /// </summary>
        public string LabelIds
        {
            get { return GetProperty(LabelIdsProperty); }
            set { SetProperty(LabelIdsProperty, value); }
        }
        #region 检索方法
        /// <summary>
        /// Resolves the controller on each fetch and returns whatever list it builds from this
        /// criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            var dal = AppRuntime.Service.Resolve<WaveSowController>();
            return dal.GetPackingLabelSowPool(this);
        }
        #endregion
    }
}
