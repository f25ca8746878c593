/*
 * Holds the settings used when production bills are generated: references to the first production
 * process (labelled as tufting), the backing-glue process, the rework process and a default unit.
 * Each reference is registered as a pair, a nullable id property of type double and an entity
 * property bound to that id, and the public properties read and write through those registrations.
 * BillGenerationConfig exposes this value type as a module configuration and supplies its default
 * instance.
 */
namespace CYVIVO.MES.ProductionDesigns.Configs
{
    using CYVIVO.Common.Configs;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Items;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Marked as a root, serializable entity. Every reference below follows the same pattern: a
    /// static id registration, then an entity registration that takes that id registration as its
    /// key.
    /// </summary>
    [Label("单据生成配置值")]
    [RootEntity]
    [Serializable]
    public class BillGenerationConfigValue : ConfigValue
    {
        /// <summary>
        /// 生产首工序ID
        /// </summary>
        [Label("生产车间首工序(簇绒)")]
        public static readonly IRefIdProperty ProcessIdProperty = P<BillGenerationConfigValue>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);

        /// <summary>
        /// 生产首工序表身
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<BillGenerationConfigValue>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 背胶工序ID
        /// </summary>
        [Label("背胶工序")]
        public static readonly IRefIdProperty BackGlueProcessIdProperty = P<BillGenerationConfigValue>.RegisterRefId<double>(e => e.BackGlueProcessId, ReferenceType.Normal);

        /// <summary>
        /// 背胶工序表身
        /// </summary>
        public static readonly RefEntityProperty<Process> BackGlueProcessProperty = P<BillGenerationConfigValue>.RegisterRef<Process>(e => e.BackGlueProcess, BackGlueProcessIdProperty);


        /// <summary>
        /// 单位ID
        /// </summary>
        [Label("默认单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<BillGenerationConfigValue>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Normal);

        /// <summary>
        /// 单位表身
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<BillGenerationConfigValue>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);


        /// <summary>
        /// 返工工序ID
        /// </summary>
        [Label("返工工序")]
        public static readonly IRefIdProperty ReworkProcessIdProperty = P<BillGenerationConfigValue>.RegisterRefId<double>(e => e.ReworkProcessId, ReferenceType.Normal);

        /// <summary>
        /// 返工工序表身
        /// </summary>
        public static readonly RefEntityProperty<Process> ReworkProcessProperty = P<BillGenerationConfigValue>.RegisterRef<Process>(e => e.ReworkProcess, ReworkProcessIdProperty);

        /// <summary>
        /// 生产首工序Id
        /// </summary>
        public double? ProcessId
        {
            get
            {
                // The cast to double? matches the double type given to RegisterRefId for this
                // property. The value comes back through the nullable accessor, so an unset
                // reference reads as no value instead of a number.
                return (double?)GetRefNullableId(ProcessIdProperty);
            }
            // Writing the id goes through the same registration that ProcessProperty is bound to,
            // so it changes which Process the Process property resolves.
            set
            {
                SetRefNullableId(ProcessIdProperty, value);
            }
        }

        /// <summary>
        /// 生产首工序对象
        /// </summary>
        public Process Process
        {
            // Resolves the entity through ProcessProperty, which is keyed by ProcessIdProperty, so
            // the result always follows the current ProcessId.
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 背胶工序Id
        /// </summary>
        public double? BackGlueProcessId
        {
            get
            {
                // Same pattern as ProcessId, applied to the backing-glue process registration.
                return (double?)GetRefNullableId(BackGlueProcessIdProperty);
            }
            set
            {
                SetRefNullableId(BackGlueProcessIdProperty, value);
            }
        }

        /// <summary>
        /// 背胶对象
        /// </summary>
        public Process BackGlueProcess
        {
            get { return GetRefEntity<Process>(BackGlueProcessProperty); }
            set { SetRefEntity(BackGlueProcessProperty, value); }
        }


        /// <summary>
        ///单位Id
        /// </summary>
        public double? UnitId
        {
            get
            {
                // Same pattern as ProcessId, applied to the unit registration, which points at
                // Unit instead of Process.
                return (double?)GetRefNullableId(UnitIdProperty);
            }
            set
            {
                SetRefNullableId(UnitIdProperty, value);
            }
        }

        /// <summary>
        ///单位对象
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity<Unit>(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }


        /// <summary>
        /// 返工工序Id
        /// </summary>
        public double? ReworkProcessId
        {
            get
            {
                // Same pattern as ProcessId, applied to the rework process registration.
                return (double?)GetRefNullableId(ReworkProcessIdProperty);
            }
            set
            {
                SetRefNullableId(ReworkProcessIdProperty, value);
            }
        }

        /// <summary>
        /// 返工工序对象
        /// </summary>
        public Process ReworkProcess
        {
            get { return GetRefEntity<Process>(ReworkProcessProperty); }
            set { SetRefEntity(ReworkProcessProperty, value); }
        }
    }

    /// <summary>
    /// 创建生产通知单配置
    /// </summary>
    [DisplayName("创建生产通知单配置")]
    [Description("用于创建生产通知单配置")]
    public class BillGenerationConfig : ModuleConfig<BillGenerationConfigValue>
    {
        /// <summary>
        /// Created once per config object and returned by every read of DefaultValue. Changes made
        /// through one caller's reference are therefore seen by later readers of the same config.
        /// </summary>
        private readonly BillGenerationConfigValue defaultValue = new BillGenerationConfigValue();

        /// <summary>
        /// 默认配置值
        /// </summary>
        public override BillGenerationConfigValue DefaultValue => defaultValue;
    }
}
