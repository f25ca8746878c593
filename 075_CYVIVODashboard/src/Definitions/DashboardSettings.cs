/*
 * Holds one screen configuration as a child of DashboardDefinition, linked through a Parent
 * reference id. UITemplate names a type that implements IDashboardParameterType. ValueType creates
 * that type and asks it which class the Parameter JSON holds, and ConfigValue converts Parameter
 * to and from that class. Layout stores the xaml design text.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Dashboard.Definitions {
	/// <summary>
	/// 控制台配置
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("控制台配置")]
	public class DashboardSettings : DataEntity, IConfigValue {
		/// <summary>
		/// Starts at 1.0, which is above the MinValue limit of 0.5 on LayoutScale.
		/// </summary>
		public DashboardSettings() : base() {
			this.LayoutScale = 1.0;
		}
		/// <summary>
		/// 时间间隔
		/// </summary>
		[Label("时间间隔")]
		public static readonly Property<int> IntervalsProperty = P<DashboardSettings>.Register(e => e.Intervals);
		public int Intervals {
			get {
				return GetProperty(IntervalsProperty);
			}
			set {
				SetProperty(IntervalsProperty, value);
			}
		}
		/// <summary>
		/// 配置类型
		/// </summary>
		[Label("配置类型")]
		public static readonly Property<string> UITemplateProperty = P<DashboardSettings>.Register(e => e.UITemplate);
		public string UITemplate {
			get {
				return GetProperty(UITemplateProperty);
			}
			set {
				SetProperty(UITemplateProperty, value);
			}
		}
		/// <summary>
		/// 看板定义
		/// </summary>
		[Label("看板定义Id")]
		public static readonly IRefIdProperty DashboardDefinitionIdProperty = P<DashboardSettings>.RegisterRefId(e => e.DashboardDefinitionId, ReferenceType.Parent);
		/// <summary>
		/// The id is nullable and the link is registered as Parent, which ties each settings row to
		/// the definition that owns it in DashboardSettingsList.
		/// </summary>
		public double? DashboardDefinitionId {
			get {
				return (double?)GetRefNullableId(DashboardDefinitionIdProperty);
			}

			set {
				SetRefNullableId(DashboardDefinitionIdProperty, value);
			}
		}
		[Label("看板定义")]
		public static readonly RefEntityProperty<DashboardDefinition> DashboardDefinitionProperty = P<DashboardSettings>.RegisterRef(e => e.DashboardDefinition, DashboardDefinitionIdProperty);
		public DashboardDefinition DashboardDefinition {
			get {
				return GetRefEntity(DashboardDefinitionProperty);
			}
			set {
				SetRefEntity(DashboardDefinitionProperty, value);
			}
		}
		/// <summary>
		/// 布局缩放
		/// </summary>
		[Label("布局缩放"), MinValue(0.5)]
		public static readonly Property<double> LayoutScaleProperty = P<DashboardSettings>.Register(e => e.LayoutScale);
		public double LayoutScale {
			get {
				return GetProperty(LayoutScaleProperty);
			}
			set {
				SetProperty(LayoutScaleProperty, value);
			}
		}
		/// <summary>
		/// 参数配置
		/// </summary>
		[Label("参数配置")]
		public static readonly Property<string> ParameterProperty = P<DashboardSettings>.Register(e => e.Parameter);
		public string Parameter {
			get {
				return GetProperty(ParameterProperty);
			}
			set {
				SetProperty(ParameterProperty, value);
			}
		}

		/// <summary>
		/// Deserializes Parameter into ValueType. Any exception, such as bad JSON or an
		/// unresolvable UITemplate, returns null instead of throwing, and the "as" cast also
		/// returns null for a result that is not a ConfigValue.
		/// </summary>
		public ConfigValue ConfigValue {
			get {
				try {
					return DomainJsonConvert.DeserializeObject(Parameter, ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue;
				} catch {
					return null;
				}
			}
			// If serialization fails, Parameter is set to null, so the earlier stored value is
			// lost.
			set {
				try {
					Parameter = DomainJsonConvert.SerializeObject(value, ConfigValueSerializerSettings.Settings);
				} catch {
					Parameter = null;
				}
			}
		}

		/// <summary>
		/// An empty UITemplate gives EmptyConfigType. Otherwise, for example with UITemplate set to
		/// an assembly-qualified name of a parameter-type class, the class is loaded, created
		/// through its parameterless constructor, and asked for its parameter type. A name that
		/// does not resolve, or a type that does not implement the interface, makes this getter
		/// throw; ConfigValue catches that, but other callers do not.
		/// </summary>
		public Type ValueType {
			get {
				if (!UITemplate.IsNotEmpty())
					return typeof(EmptyConfigType);
				var type = Type.GetType(UITemplate);
				var dashboardParameterType = (Activator.CreateInstance(type) as IDashboardParameterType);
				return dashboardParameterType.GetParameterType();
			}
		}

		/// <summary>
		/// xaml设计
		/// </summary>
		[Label("xaml设计")]
		public static readonly Property<string> LayoutProperty = P<DashboardSettings>.Register(e => e.Layout);
		/// <summary>
		/// Stored with MAX column length by DashboardSettingsConfig.
		/// </summary>
		public string Layout {
			get {
				return GetProperty(LayoutProperty);
			}
			set {
				SetProperty(LayoutProperty, value);
			}
		}
	}
}
