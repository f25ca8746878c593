/*
 * Stores one task generation rule per product family in table TM_TASK_CONFIG. TaskConfig holds the
 * product family id, four boolean modes and a fixed quantity, all as registered managed
 * properties. The internal TaskConfigConfig maps every registered property to that table, and
 * TaskConfigController looks up a rule by product family id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.TaskConfigs
{
    /// <summary>
    /// 任务单生成规则（按产品族）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("任务单生成规则")]
    public class TaskConfig : DataEntity
    {
        /// <summary>
        /// 产品族Id
        /// </summary>
        [Label("产品族")]
        public static readonly Property<double> ProductFamilyIdProperty = P<TaskConfig>.Register(e => e.ProductFamilyId);
        /// <summary>
        /// The product family is a plain double property, not a reference property, so no product
        /// family entity is loaded through it and 0 is its unset value.
        /// </summary>
        public double ProductFamilyId
        {
            get { return GetProperty(ProductFamilyIdProperty); }
            set { SetProperty(ProductFamilyIdProperty, value); }
        }

        /// <summary>
        /// 按工序生成
        /// </summary>
        [Label("按工序")]
        public static readonly Property<bool> ByProcessProperty = P<TaskConfig>.Register(e => e.ByProcess);
        /// <summary>
        /// The four By flags are separate bools; this class does not require that exactly one of
        /// them is set.
        /// </summary>
        public bool ByProcess
        {
            get { return GetProperty(ByProcessProperty); }
            set { SetProperty(ByProcessProperty, value); }
        }

        /// <summary>
        /// 按固定数量生成
        /// </summary>
        [Label("按数量")]
        public static readonly Property<bool> ByQtyProperty = P<TaskConfig>.Register(e => e.ByQty);
        public bool ByQty
        {
            get { return GetProperty(ByQtyProperty); }
            set { SetProperty(ByQtyProperty, value); }
        }

        /// <summary>
        /// 按规格生成
        /// </summary>
        [Label("按规格")]
        public static readonly Property<bool> BySpecificationProperty = P<TaskConfig>.Register(e => e.BySpecification);
        public bool BySpecification
        {
            get { return GetProperty(BySpecificationProperty); }
            set { SetProperty(BySpecificationProperty, value); }
        }

        /// <summary>
        /// 按虚拟件生成
        /// </summary>
        [Label("按虚拟件")]
        public static readonly Property<bool> ByVirtualPartProperty = P<TaskConfig>.Register(e => e.ByVirtualPart);
        public bool ByVirtualPart
        {
            get { return GetProperty(ByVirtualPartProperty); }
            set { SetProperty(ByVirtualPartProperty, value); }
        }

        /// <summary>
        /// 固定数量
        /// </summary>
        [Label("固定数量")]
        public static readonly Property<decimal> QtyProperty = P<TaskConfig>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a non-nullable decimal defaulting to 0, and nothing in this class checks it
        /// against ByQty, so a rule can hold ByQty true with Qty 0.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }

    /// <summary>
    /// Internal mapping class that the framework picks up for TaskConfig metadata.
    /// </summary>
    internal class TaskConfigConfig : EntityConfig<TaskConfig>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a new Property field added to
            // TaskConfig is mapped to this table as well.
            Meta.MapTable("TM_TASK_CONFIG").MapAllProperties();
        }
    }
}
