/*
 * Defines the severity child entity of an Alerter. A severity is a threshold made of Operator,
 * MinVal and an optional MaxVal, plus the AlertLevel it raises, lazily loaded lists of push
 * details and triggered tasks, and auto-cancel settings. Changing Operator runs a callback that
 * keeps EnabledMaxValue and MaxVal in step, so only Between keeps a maximum. SeverityConfig maps
 * the entity to AL_SEVERITY but leaves EnabledMaxValue without a column, so that flag is set by
 * the callback rather than stored. The rules in SeverityController validate these fields.
 */
namespace CYVIVO.Alert
{
    using System;
    using Newtonsoft.Json;
    using CYVIVO.Common;
    using CYVIVO.Common.Alert;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    /// <summary>
    /// 严重程度实体
    /// </summary>
    [ChildEntity]
    [Label("严重程度")]
    [Serializable]
    public class Severity : DataEntity
    {
        /// <summary>
        /// New severities start at AlertLevel.Low, so SeverityLevel has a value even if the caller
        /// never assigns one.
        /// </summary>
        public Severity()
        {
            this.SeverityLevel = AlertLevel.Low;
        }

        /// <summary>
        /// 最小值
        /// </summary>
        [Label("最小值")]
        public static readonly Domain.Property<decimal> MinValProperty = P<Severity>.Register(e => e.MinVal);

        /// <summary>
        /// 最小值
        /// </summary>
        public decimal MinVal
        {
            // MinVal is non-nullable. It is the only threshold for Equal, Greater and Less, and
            // the lower bound for Between.
            get { return GetProperty(MinValProperty); }
            set { SetProperty(MinValProperty, value); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        [Label("最大值")]
        public static readonly Domain.Property<decimal?> MaxValProperty = P<Severity>.Register(e => e.MaxVal);

        /// <summary>
        /// 最大值
        /// </summary>
        public decimal? MaxVal
        {
            // MaxVal is nullable. It keeps a value only for Between, because the Operator callback
            // sets it to null for every other operator.
            get { return GetProperty(MaxValProperty); }
            set { SetProperty(MaxValProperty, value); }
        }

        /// <summary>
        /// 推送方式实体集
        /// </summary>
        [Label("推送方式")]
        public static readonly ListProperty<EntityList<SeverityDetail>> 
            DetailsProperty = P<Severity>.RegisterList(e => e.Details);

        /// <summary>
        /// 推送方式实体集
        /// </summary>
        public EntityList<SeverityDetail> Details
        {
            // Details has no setter. The list comes from GetLazyList and is edited in place.
            get { return GetLazyList(DetailsProperty); }
        }

        /// <summary>
        /// 预警等级
        /// </summary>
        [Label("预警等级")]
        public static readonly Domain.Property<AlertLevel> SeverityLevelProperty = P<Severity>.Register(e => e.SeverityLevel);

        /// <summary>
        /// 预警等级
        /// </summary>
        public AlertLevel SeverityLevel
        {
            get { return GetProperty(SeverityLevelProperty); }
            set { SetProperty(SeverityLevelProperty, value); }
        }

        /// <summary>
        /// 运算符
        /// </summary>
        [Label("运算符")]
        [Required]
        public static readonly Domain.Property<Operator> OperatorProperty = P<Severity>.Register(e => e.Operator, new PropertyMetadata<Operator> { PropertyChangedCallBack = (o, e) =>
        {
            // Runs after Operator changes. Example: switching from Between with MaxVal 20 to
            // Greater clears MaxVal to null and turns EnabledMaxValue off. Switching back to
            // Between turns the flag on again but does not restore 20.
            var sever = o as Severity;
            // The early return leaves MaxVal untouched for Between, so an upper bound that was
            // entered survives.
            if (sever.Operator == Operator.Between)
            {
                sever.EnabledMaxValue = true;
                return;
            }

            sever.EnabledMaxValue = false;
            sever.MaxVal = null;
        } });

        /// <summary>
        /// 运算符
        /// </summary>
        public Operator Operator
        {
            get { return GetProperty(OperatorProperty); }
            set { SetProperty(OperatorProperty, value); }
        }

        /// <summary>
        /// 预警配置引用
        /// </summary>
        public static readonly IRefIdProperty AlerterIdProperty = P<Severity>.RegisterRefId(e => e.AlerterId, referenceType: ReferenceType.Parent);

        /// <summary>
        /// 预警配置 引用ID
        /// </summary>
        public double AlerterId
        {
            get { return GetRefId(AlerterIdProperty); }
            set { SetRefId(AlerterIdProperty, value); }
        }

        /// <summary>
        /// 预警配置 引用
        /// </summary>
        public static readonly RefEntityProperty<Alerter>
            AlerterProperty = P<Severity>.RegisterRef<Alerter>(e => e.Alerter, AlerterIdProperty);


        /// <summary>
        /// 预警配置 引用实体
        /// </summary>
        public Alerter Alerter
        {
            get { return GetRefEntity(AlerterProperty); }
            set { SetRefEntity(AlerterProperty, value); }
        }

        /// <summary>
        /// 启用最值
        /// </summary>
        [Label("启用最值")]
        public static readonly Domain.Property<bool> EnabledMaxValueProperty = P<Severity>.Register(e => e.EnabledMaxValue);

        /// <summary>
        /// 启用范围
        /// </summary>
        public bool EnabledMaxValue
        {
            // Its value comes only from the Operator callback, since SeverityConfig gives it no
            // column.
            get { return GetProperty<bool>(EnabledMaxValueProperty); }
            set { SetProperty(EnabledMaxValueProperty, value); }
        }

        /// <summary>
        /// 触发任务实体集
        /// </summary>
        [Label("触发任务")]
        public static readonly ListProperty<EntityList<SeveritySysPlug>> SystemPlugDetailsProperty = P<Severity>.RegisterList(e => e.SystemPlugDetails);

        /// <summary>
        /// 触发任务实体集
        /// </summary>
        public EntityList<SeveritySysPlug> SystemPlugDetails
        {
            // Like Details, this list has no setter and comes from GetLazyList.
            get { return GetLazyList(SystemPlugDetailsProperty); }
        }

        /// <summary>
        /// 预警自动解除
        /// </summary>
        [Label("预警自动解除")]
        public static readonly Domain.Property<bool> IsAutoCancelProperty = P<Severity>.Register(e => e.IsAutoCancel);

        /// <summary>
        /// 预警自动解除
        /// </summary>
        public bool IsAutoCancel
        {
            // SeverityCancelAlertSetRule allows this flag only on the lowest level among an
            // Alerter's severities, and SeverityCancelAlertRule then requires a CancelType.
            get { return GetProperty(IsAutoCancelProperty); }
            set { SetProperty(IsAutoCancelProperty, value); }
        }

        /// <summary>
        /// 解除条件
        /// </summary>
        [Label("解除判断条件")]
        public static readonly Domain.Property<CancelType?> CancelTypeProperty = P<Severity>.Register(e => e.CancelType);

        /// <summary>
        /// 解除条件
        /// </summary>
        public CancelType? CancelType
        {
            // Nullable. SeverityMaxValueRule rejects LargerMax and LessMax when the operator is
            // Equal, Greater or Less.
            get { return GetProperty(CancelTypeProperty); }
            set { SetProperty(CancelTypeProperty, value); }
        }
    }

    /// <summary>
    /// 严重程度实体配置
    /// </summary>
    internal class SeverityConfig : EntityConfig<Severity>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_SEVERITY").MapAllProperties();
            // EnabledMaxValue is derived from Operator by the change callback, so it is kept out
            // of the columns that MapAllProperties would otherwise map.
            Meta.Property(Severity.EnabledMaxValueProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
