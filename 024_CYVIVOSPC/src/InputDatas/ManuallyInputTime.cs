/*
 * Defines the sampling-time child entity that links a ManuallyInputData parent to its SampleValue
 * children, and maps it to the SPC_MANUAL_INPUT_TIME table. Each instance holds an InputTime,
 * which starts at the local clock on construction, a lazily loaded list of sample values, and a
 * strong reference to its parent. That reference is kept both as a numeric id and as an entity
 * property. The validation rules in this namespace walk these links up from a sample value to read
 * the parent's chart type.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// 数据手工录入抽样时间子实体
    /// </summary>
    [Serializable]
    [DisplayMember("InputTime")]
    [ChildEntity]
    [Label("数据手工录入抽样时间")]
    public class ManuallyInputTime: DataEntity
    {
        /// <summary>
        /// 属性定义
        /// </summary>
        [Required]
        [Label("抽样时间")]
        public static readonly Property<DateTime> InputTimeProperty =
            P<ManuallyInputTime>.Register(e => e.InputTime);

        /// <summary>
        /// Registered as a list property so that SampleValueList can load its children lazily on
        /// first access through GetLazyList.
        /// </summary>
        public static readonly ListProperty<EntityList<SampleValue>> SampleValueListProperty =
            P<ManuallyInputTime>.RegisterList(e => e.SampleValueList);

        /// <summary>
        /// The id and the entity reference are registered as a pair: RegisterRef is given this id
        /// property, so both describe the same parent link. The getter below casts back to the
        /// double type the id was registered with.
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<ManuallyInputTime>
            .RegisterRefId<double>(e => e.ManuallyInputDataId, ReferenceType.Strong);
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty =
            P<ManuallyInputTime>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);

        public ManuallyInputTime()
        {
            // New rows default to the current local time; callers that enter a different sampling
            // time overwrite it.
            InputTime = DateTime.Now;
        }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime InputTime
        {
            get { return GetProperty<DateTime>(InputTimeProperty); }
            set { this.SetProperty(InputTimeProperty, value); }
        }

        #region 一对多属性
        /// <summary>
        /// SPC_MANUAL_SAMPL_VAL(样本值) 一对多.
        /// </summary>
        public EntityList<SampleValue> SampleValueList
        {
            get { return GetLazyList<EntityList<SampleValue>>(SampleValueListProperty); }
        }
        #endregion 一对多属性

        #region 多对一属性
        /// <summary>
        /// 数据手工录入scr缓存
        /// </summary>
        public double ManuallyInputDataId
        {
            get { return (double)GetRefId(ManuallyInputDataIdProperty); }
            set { SetRefId(ManuallyInputDataIdProperty, value); }
        }

        /// <summary>
        /// 数据手工录入外键关系
        /// </summary>
        public ManuallyInputData ManuallyInputData
        {
            get { return GetRefEntity(ManuallyInputDataProperty); }
            set { SetRefEntity(ManuallyInputDataProperty, value); }
        }
        #endregion 多对一属性
    }

    internal class ManuallyInputTimeConfig : EntityConfig<ManuallyInputTime>
    {
        protected override void ConfigMeta()
        {
            // 表名
            Meta.MapTable("SPC_MANUAL_INPUT_TIME").MapAllProperties();

            Meta.EnablePhantoms();
            // Adds a database index on the InputTime column, the value InputTimeNotDuplicateRule
            // compares across one parent's times.
            Meta.Property(ManuallyInputTime.InputTimeProperty).ColumnMeta.HasIndex();
        }
    }
}
