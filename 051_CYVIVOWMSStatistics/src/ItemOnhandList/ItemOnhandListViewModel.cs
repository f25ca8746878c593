/*
 * Holds one row of the on-hand inventory summary report: item code, name and spec, unit and ABC
 * class, four quantity figures, three counts, and fields for warehouse, area, location, lot, LPN,
 * storer, project and task. Every value is a managed property, made of a static descriptor
 * registered with P<ItemOnhandListViewModel>.Register and a CLR accessor that reads and writes
 * through GetProperty and SetProperty, so there are no backing fields. The ConditionQueryType
 * attribute names ItemOnhandListViewModelCriteria as the query condition type for this view model.
 * The class computes nothing; it only stores the values it is given.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.Statistics.ItemOnhandList
{
    ///<summary>
    ///物料库存汇总表
    ///</summary>
    [Serializable]
    [Label("物料库存汇总表")]
    [ConditionQueryType(typeof(ItemOnhandListViewModelCriteria))]
    [CYVIVO.Domain.RootEntity]
    public class ItemOnhandListViewModel : ViewModel
    {
        #region  constructor  ...

        /// <summary>
        /// Sets nothing itself, so each property starts from whatever default its registration
        /// provides.
        /// </summary>
        public ItemOnhandListViewModel()
        {

        }

        #endregion  ...

        #region method...

				/// <summary>
				/// Every property below follows one pattern. The static descriptor is registered by
				/// a lambda naming the CLR property, the Label on the descriptor gives its caption,
				/// and the accessor pair passes that descriptor to GetProperty and SetProperty,
				/// which hold the value.
				/// </summary>
				[Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemOnhandListViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
		
		[Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemOnhandListViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
		
        [Label("型号规格")]
        public static readonly Property<string> ItemSpecProperty = P<ItemOnhandListViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { this.SetProperty(ItemSpecProperty, value); }
        }

        /// <summary>
        /// Nullable enum, so a row can carry no ABC class at all, which is distinct from every
        /// AbcType member.
        /// </summary>
        [Label("ABC分类")]
        public static readonly Property<AbcType?> ABCCategoryProperty = P<ItemOnhandListViewModel>.Register(e => e.ABCCategory);
        public AbcType? ABCCategory
        {
            get { return GetProperty(ABCCategoryProperty); }
            set { this.SetProperty(ABCCategoryProperty, value); }
        }

        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ItemOnhandListViewModel>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// The four quantities are independent decimals; nothing here derives AvailableQty from
        /// Qty, FreezingQty or AllottedQty, so any relation among them must come from whatever
        /// fills the row.
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<ItemOnhandListViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<ItemOnhandListViewModel>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { this.SetProperty(AvailableQtyProperty, value); }
        }

        [Label("冻结量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<ItemOnhandListViewModel>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return GetProperty(FreezingQtyProperty); }
            set { this.SetProperty(FreezingQtyProperty, value); }
        }

        [Label("分配量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<ItemOnhandListViewModel>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { this.SetProperty(AllottedQtyProperty, value); }
        }

        /// <summary>
        /// The three counts are plain ints with no null state, unlike the warehouse, area and
        /// location ids further down.
        /// </summary>
        [Label("批次个数")]
        public static readonly Property<int> LotCountProperty = P<ItemOnhandListViewModel>.Register(e => e.LotCount);
        public int LotCount
        {
            get { return GetProperty(LotCountProperty); }
            set { this.SetProperty(LotCountProperty, value); }
        }

        [Label("LPN个数")]
        public static readonly Property<int> LpnCountProperty = P<ItemOnhandListViewModel>.Register(e => e.LpnCount);
        public int LpnCount
        {
            get { return GetProperty(LpnCountProperty); }
            set { this.SetProperty(LpnCountProperty, value); }
        }

        [Label("料盘数")]
        public static readonly Property<int> SnCountProperty = P<ItemOnhandListViewModel>.Register(e => e.SnCount);
        public int SnCount
        {
            get { return GetProperty(SnCountProperty); }
            set { this.SetProperty(SnCountProperty, value); }
        }

        /// <summary>
        /// Ids are stored as double; ItemId cannot be null, while WarehouseId, AreaId and
        /// LocationId are nullable so a row may leave them unset.
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ItemOnhandListViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        [Label("仓库ID")]
        public static readonly Property<double?> WarehouseIdProperty = P<ItemOnhandListViewModel>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { this.SetProperty(WarehouseIdProperty, value); }
        }

        [Label("库区ID")]
        public static readonly Property<double?> AreaIdProperty = P<ItemOnhandListViewModel>.Register(e => e.AreaId);
        public double? AreaId
        {
            get { return GetProperty(AreaIdProperty); }
            set { this.SetProperty(AreaIdProperty, value); }
        }

        [Label("库位ID")]
        public static readonly Property<double?> LocationIdProperty = P<ItemOnhandListViewModel>.Register(e => e.LocationId);
        public double? LocationId
        {
            get { return GetProperty(LocationIdProperty); }
            set { this.SetProperty(LocationIdProperty, value); }
        }
        /// <summary>
        /// LotCode and Lpn hold the codes themselves as strings, separate from LotCount and
        /// LpnCount, which hold counts.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<ItemOnhandListViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<ItemOnhandListViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }
        /// <summary>
        /// Storer, project and task are kept as plain strings rather than reference properties, so
        /// no related entity is reached through them.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<ItemOnhandListViewModel>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }
		
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<ItemOnhandListViewModel>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<ItemOnhandListViewModel>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
		#endregion  ...
    }

}
