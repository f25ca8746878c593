/*
 * Builds a tree of load bars in which rows hold containers, containers hold pillars, pillars hold
 * items, and items hold detail records that each carry one numeric Value. Each AddItem appends the
 * child to a private list and points the child's Parent back at the receiving node, so upward
 * links exist for children added that way. Totals rise through the tree: an item sums its detail
 * values, a pillar sums its items, a container takes its largest pillar total, and a row takes its
 * largest container maximum. Each Details property flattens every detail record below its node
 * into a new list on each read. A container can also raise a refresh event to its subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.Utils;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// 预排支柱类
    /// </summary>
    [Serializable]
    public class Pillar
    {
        /// <summary>
        /// Backing list for the pillar's items. Items enter through AddItem, which also sets the
        /// back-reference, and Items hands out this same list as a read-only view.
        /// </summary>
        private List<PillarItem> DataItems { get; set; } = new List<PillarItem>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public Pillar()
        {
            // A new pillar has the None type until a caller assigns one.
            PillarType = PillarType.None;

        }

        /// <summary>
        /// 支柱类型
        /// </summary>
        public PillarType PillarType { get; set; }

        /// <summary>
        /// 指向上级
        /// </summary>
        public PillarContainer Parent { get; set; }

        /// <summary>
        /// 获取子项,只可读
        /// </summary>
        public IReadOnlyList<PillarItem> Items { get { return DataItems; } }

        /// <summary>
        /// 获取总值
        /// </summary>
        public double TotalValue
        {
            get
            {
                // Adds the TotalValue of every item. Items totalling 2 and 3.5 give 5.5, and an
                // empty pillar gives 0.
                if (DataItems.Count > 0)
                    return DataItems.Sum(x => x.TotalValue);
                else
                    return 0;
            }

        }

        /// <summary>
        /// 获取明细
        /// </summary>
        public IReadOnlyCollection<PillarItemDetail> Details
        {
            get
            {
                // Builds a fresh list on every read, so the result does not follow later
                // additions, and each read walks all items again.
                var lst = new List<PillarItemDetail>();
                // Appends each item's details in item order, so the output keeps the order in
                // which items were added.
                Items.ForEach(x => lst.AddRange(x.DataDetails));
                return lst;
            }
        }

        /// <summary>
        /// 添加一项
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(PillarItem item)
        {
            // The list does not check for duplicates, so an item added twice counts twice in
            // TotalValue and Details.
            DataItems.Add(item);
            item.Parent = this;
        }

        /// <summary>
        /// Only the item list is emptied. After this, TotalValue reads 0 and Details returns an
        /// empty list.
        /// </summary>
        public void Clear()
        {
            DataItems.Clear();
        }
    }

    /// <summary>
    /// 支柱容器
    /// </summary>
    [Serializable]
    public class PillarContainer
    {
        /// <summary>
        /// 数据刷新处理委托声明
        /// </summary>
        /// <param name="data"></param>
        public delegate void DataForceRefreshHandle(PillarContainer data);

        /// <summary>
        /// 数据刷新事件
        /// </summary>
        public event DataForceRefreshHandle OnDataForceRefresh;
        /// <summary>
        /// Backing list for the container's pillars. It is filled only through AddItem here, and
        /// Items exposes it read-only.
        /// </summary>
        private List<Pillar> DataItems { get; set; } = new List<Pillar>();

        /// <summary>
        /// Holds a DateCycle for the container. No member of this class reads it.
        /// </summary>
        public DateCycle DateSection { get; set; }

        /// <summary>
        /// 指向上级
        /// </summary>
        public PillarContainerRow Parent { get; set; }

        /// <summary>
        /// 获取子项,只可读
        /// </summary>
        public IReadOnlyList<Pillar> Items { get { return DataItems; } }

        /// <summary>
        /// 获取最大值
        /// </summary>
        public double MaxValue
        {
            get
            {
                // The count check matters because Enumerable.Max throws InvalidOperationException
                // on an empty sequence. With pillars totalling 3 and 5, MaxValue is 5, and an
                // empty container gives 0.
                if (DataItems.Count > 0)
                    return DataItems.Max(x => x.TotalValue);
                else
                    return 0;
            }

        }

        /// <summary>
        /// 获取明细
        /// </summary>
        public IReadOnlyCollection<PillarItemDetail> Details
        {
            get
            {
                // Each read flattens through every pillar's Details, which in turn walks that
                // pillar's items, so one call visits every detail record in the container.
                var lst = new List<PillarItemDetail>();
                Items.ForEach(x => lst.AddRange(x.Details));
                return lst;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Raises OnDataForceRefresh with this container as the argument. The null check skips
            // the call when nobody has subscribed, because invoking a null delegate would throw.
            if (OnDataForceRefresh != null)
                OnDataForceRefresh(this);
        }

        /// <summary>
        /// 添加一项
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(Pillar item)
        {
            // Adds the pillar and links it back to this container. Duplicates are not checked.
            DataItems.Add(item);
            item.Parent = this;
        }

        /// <summary>
        /// Only the pillar list is emptied. MaxValue then reads 0 and Details returns an empty
        /// list.
        /// </summary>
        public void Clear()
        {
            DataItems.Clear();
        }
    }

    /// <summary>
    /// 支柱容器行
    /// </summary>
    [Serializable]
    public class PillarContainerRow
    {
        private List<PillarContainer> DataItems { get; set; } = new List<PillarContainer>();

        /// <summary>
        /// Holds a FacilityGroup. No member of this class reads it.
        /// </summary>
        public FacilityGroup Tag { get; set; }

        /// <summary>
        /// 循环行的头标题
        /// </summary>
        public List<string> RowHeader { get; set; } = new List<string>();
        /// <summary>
        /// 循环行的头ID标题
        /// </summary>
        public List<double> RowIdHeader { get; set; } = new List<double>();
        /// <summary>
        /// 获取子项,只可读
        /// </summary>
        public IReadOnlyList<PillarContainer> Items { get { return DataItems; } }

        /// <summary>
        /// 获取最大值
        /// </summary>
        public double Climax
        {
            get
            {
                // Takes the largest container MaxValue, which is the tallest single pillar in the
                // row. Containers with maxima 5 and 8 give 8. The count check avoids the exception
                // Max throws on an empty row and returns 0 instead.
                if (DataItems.Count > 0)
                    return DataItems.Max(x => x.MaxValue);
                else
                    return 0;
            }

        }

        /// <summary>
        /// 获取明细
        /// </summary>
        public IReadOnlyCollection<PillarItemDetail> Details
        {
            get
            {
                // Concatenates the flattened details of each container in order. The result is a
                // new list on each read.
                var lst = new List<PillarItemDetail>();
                Items.ForEach(x => lst.AddRange(x.Details));
                return lst;
            }
        }

        /// <summary>
        /// 添加一项
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(PillarContainer item)
        {
            // Adds the container and links it back to this row. The same container could be added
            // twice.
            DataItems.Add(item);
            item.Parent = this;
        }

        public void Clear()
        {
            DataItems.Clear();
        }
    }

    /// <summary>
    /// 支柱单项
    /// </summary>
    [Serializable]
    public class PillarItem
    {
        /// <summary>
        /// A public, settable list and the only child collection in the tree not guarded by an
        /// AddItem. Details added here get no back-reference, since PillarItemDetail has no Parent
        /// property.
        /// </summary>
        public List<PillarItemDetail> DataDetails { get; set; } = new List<PillarItemDetail>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PillarItem()
        {
            // A new item has the None type until a caller assigns one.
            ItemType = PillarItemType.None;
        }

        /// <summary>
        /// ap 排产设置
        /// </summary>
        public ApSetting Settings { get; set; }

        /// <summary>
        /// 明细类型
        /// </summary>
        public PillarItemType ItemType { get; set; }

        /// <summary>
        /// 指向上级
        /// </summary>
        public Pillar Parent { get; set; }

        /// <summary>
        ///鼠标悬停提示信息
        /// </summary>
        public string ToolTipStr { get; set; }

        /// <summary>
        ///锁定状态
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 获取总值
        /// </summary>
        public double TotalValue
        {
            get
            {
                // Adds the Value of every detail. Details of 1.5 and 2 give 3.5, and an item with
                // no details gives 0.
                if (DataDetails.Count > 0)
                    return DataDetails.Sum(x => x.Value);
                else
                    return 0;
            }

        }

        /// <summary>
        /// 计件工时数值和单位
        /// </summary>
        public Dictionary<UnitTypes, double> DicUnitValue { get; set; }
    }

    /// <summary>
    /// 支柱单项明细
    /// </summary>
    [Serializable]
    public class PillarItemDetail
    {
        /// <summary>
        /// 工艺订单ID
        /// </summary>
        public double OrderLoadingID { get; set; }

        /// <summary>
        /// 计划工单或设备物料ID
        /// </summary>
        public double LoadingDataID { get; set; }

        /// <summary>
        /// 工厂ID
        /// </summary>
        public double FactoryID { get; set; }

        /// <summary>
        /// 资源组ID
        /// </summary>
        public double ResourceGroupID { get; set; }

        /// <summary>
        /// 子资源Id(设备)
        /// </summary>
        public double SubResourceId { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        public Facility Facility { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 工艺类别ID
        /// </summary>
        public double ProcessTechTypeID { get; set; }

        /// <summary>
        /// 数值
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// 计划数量
        /// <para>当类型是人数占用的时候，表示计件数量</para>
        /// </summary>
        public decimal PlanAmount { get; set; }

        /// <summary>
        /// 工艺订单的展开订单的建议完工日期
        /// </summary>
        public DateTime? ProcessSuggestEnd { get; set; }
        
        /// <summary>
        /// 工艺订单的展开订单的计划开工日期
        /// </summary>
        public DateTime? PlanBeginTime { get; set; }

        /// <summary>
        /// 工艺订单的展开订单的计划完工日期
        /// </summary>
        public DateTime? PlanEndTime { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType OperationType { get; set; } = OperationType.Original;

        /// <summary>
        /// 明细类型(设备负荷，人员负荷，设备物料)
        /// </summary>
        public PillarItemType DetailType { get; set; } = PillarItemType.None;

    }


    /// <summary>
    /// Pairs a plan task's string id with a sub-resource id. It holds no logic of its own beyond
    /// what it inherits from Cloneable.
    /// </summary>
    [Serializable]
    public class PlanTaskSubResData : Cloneable
    {
        public string PlanTaskId { get; set; }
        public double SubResourceId { get; set; }
    }
}
