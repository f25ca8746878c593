/*
 * Defines the dissipation-variable record: a root data entity that ties a process to a variable
 * definition, a way, a value character type, an extra added value and an optional unit, and
 * exposes the unit's name and code as read-only views through that unit reference. Every property
 * is read and written through its registered static Property object rather than a backing field. A
 * not-duplicate rule rejects an add or update whose Variable and Way pair already exists. A config
 * class maps the entity to its table, fixes the Variable column length and calls DisableInvOrg,
 * DisableDataSync and EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 放耗变量
    /// </summary>
    [Serializable, RootEntity, Label("放耗变量"), CriteriaQuery, DisplayMember("VariableName")]
    public class Dissipation : DataEntity
    {
        /// <summary>
        /// 工序属性
        /// </summary>
        [Label("工序")]
        public static readonly Property<SchedulingProcess> ProcessProperty = P<Dissipation>.Register(e => e.Process);

        /// <summary>
        /// 工序
        /// </summary>
        public SchedulingProcess Process
        {
            // Values pass through the registered ProcessProperty, so the property framework
            // handles every read and write; the other accessors in this class follow the same
            // pattern.
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// 变量属性
        /// </summary>
        [Label("变量")]
        public static readonly Property<DissipationDefine> VariableProperty = P<Dissipation>.Register(e => e.Variable);

        /// <summary>
        /// 变量
        /// </summary>
        public DissipationDefine Variable
        {
            get { return GetProperty(VariableProperty); }
            set { SetProperty(VariableProperty, value); }
        }

        /// <summary>
        /// 变量名属性
        /// </summary>
        [Label("变量名")]
        public static readonly Property<string> VariableNameProperty = P<Dissipation>.Register(e => e.VariableName);

        /// <summary>
        /// 变量名
        /// </summary>
        public string VariableName
        {
            get { return GetProperty(VariableNameProperty); }
            set { SetProperty(VariableNameProperty, value); }
        }

        /// <summary>
        /// 单位属性
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<Dissipation>.RegisterRefId(e=>e.UnitId);

        /// <summary>
        /// 单位
        /// </summary>
        public double? UnitId
        {
            // UnitId is nullable, so a Dissipation may be saved with no unit linked.
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        /// <summary>
        /// 单位关联引用属性
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<Dissipation>.RegisterRef(e => e.Unit, UnitIdProperty);

        /// <summary>
        /// 单位关联引用
        /// </summary>
        public Unit Unit
        {
            // UnitProperty is registered against UnitIdProperty, so Unit resolves the entity whose
            // id UnitId holds, and the two describe one link.
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 方式属性
        /// </summary>
        [Label("方式")]
        public static readonly Property<Way> WayProperty = P<Dissipation>.Register(e => e.Way);

        /// <summary>
        /// 方式
        /// </summary>
        public Way Way
        {
            get { return GetProperty(WayProperty); }
            set { SetProperty(WayProperty, value); }
        }

        /// <summary>
        /// 类型属性
        /// </summary>
        [Label("变量值字符类型")]
        public static readonly Property<DissipationType> TypeProperty = P<Dissipation>.Register(e => e.Type);

        /// <summary>
        /// 变量值字符类型
        /// </summary>
        public DissipationType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 额外增加值属性
        /// </summary>
        [Label("额外增加值")]
        public static readonly Property<decimal> AdditionalValueProperty = P<Dissipation>.Register(e => e.AdditionalValue);

        /// <summary>
        /// 额外增加值
        /// </summary>
        public decimal AdditionalValue
        {
            get { return GetProperty(AdditionalValueProperty); }
            set { SetProperty(AdditionalValueProperty, value); }
        }

        /// <summary>
        /// 产品单位名称属性
        /// </summary>
        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<Dissipation>.RegisterView(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 产品单位名称
        /// </summary>
        public string UnitName
        {
            // There is no setter because the value is a view registered as Unit.Name. It follows
            // whichever unit UnitId points to and cannot be written directly.
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// 产品单位编码属性
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<Dissipation>.RegisterView(e => e.UnitCode, p => p.Unit.Code);
        /// <summary>
        /// 产品单位编码
        /// </summary>
        public string UnitCode
        {
            // This is read-only like UnitName, derived from Unit.Code.
            get { return GetProperty(UnitCodeProperty); }
        }
    }



	/// <summary>
	/// 放耗变量验证规则
	/// </summary>
	[DisplayName("放耗变量验证规则"), Description("放耗变量不能相同")]
	public class DissipationPropertyValueNotDuplicateRule : NotDuplicateRule<Dissipation>
	{
		/// <summary>
		/// The key is Variable plus Way. Two records with Variable A and Way X collide, while A
		/// with a different Way passes. Process is not in the key, so the same pair under two
		/// processes still collides.
		/// </summary>
		public DissipationPropertyValueNotDuplicateRule()
		{
			// The rule is checked on add and update only.
			Scope = EntityStatusScopes.ValidateAdd | EntityStatusScopes.ValidateUpdate;
			Properties.Add(Dissipation.VariableProperty);
			Properties.Add(Dissipation.WayProperty);
            // The message is fixed text passed through L10N and names none of the clashing values.
            MessageBuilder = e =>
            {
                var arg = e as Dissipation;
                return "“(变量+方式)已存在，不允许重复，请检查！".L10N();
            };
		}
	}


    class DissipationConfig : EntityConfig<Dissipation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_DISSIPATION").MapAllProperties();
            // Only Variable gets an explicit length of 200; the other columns keep what the
            // mapping above gives them.
            Meta.Property(Dissipation.VariableProperty).ColumnMeta.HasLength(200);
            //放耗变量不需要分配给库存组组织
            Meta.DisableInvOrg();
            Meta.DisableDataSync();
            Meta.EnablePhantoms();
        }
    }
}
