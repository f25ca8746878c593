/*
 * Stores one employee's placement of a widget in a named page slot (LayoutId), plus a free-form
 * Config string of up to 4000 characters, in table SYS_PORTAL_LAYOUT. Each reference is kept
 * twice: a double id property, and an entity property registered against that id property.
 * WidgetController queries these rows by employee and slot, or by employee and widget. A row whose
 * LayoutId is null stays stored but no longer occupies any slot.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Common.Portals
{
using System;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain.Serialization;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common.Employees;

	/// <summary>
	/// 首页布局
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[Label("首页布局")]
	[DisplayMember("LayoutId")]
	public class PortalLayout : CYVIVO.Domain.DataEntity {
		/// <summary>
		/// 页面Id
		/// </summary>
		[Label("页面Id")]
		public static readonly Property<string>  LayoutIdProperty  = P<PortalLayout>.Register(e => e.LayoutId);
		/// <summary>
		/// 配置
		/// </summary>
		[Label("配置")]
		[CYVIVO.Domain.MaxLength(4000)]
		public static readonly Property<string>  ConfigProperty  = P<PortalLayout>.Register(e => e.Config);
		/// <summary>
    	///员工
    	/// </summary>
    	[Label("员工")]
		public static readonly CYVIVO.Domain.IRefIdProperty  EmployeeIdProperty  = P<PortalLayout>.RegisterRefId(e=>e.EmployeeId, ReferenceType.Normal);

		/// <summary>
		/// 员工
		/// </summary>
		[Label("员工")]
		public static readonly  CYVIVO.Domain.RefEntityProperty<Employee>  EmployeeProperty = P<PortalLayout>.RegisterRef(e => e.Employee, EmployeeIdProperty);
		/// <summary>
    	///小部件
    	/// </summary>
    	[Label("小部件")]
		public static readonly CYVIVO.Domain.IRefIdProperty  WidgetIdProperty  = P<PortalLayout>.RegisterRefId(e=>e.WidgetId, ReferenceType.Normal);

		/// <summary>
		/// 小部件
		/// </summary>
		public static readonly  CYVIVO.Domain.RefEntityProperty<Widget>  WidgetProperty = P<PortalLayout>.RegisterRef(e => e.Widget, WidgetIdProperty);

		/// <summary>
		/// 页面Id
		/// </summary>
		public string LayoutId {
			get { return GetProperty(LayoutIdProperty); }
			set { this.SetProperty( LayoutIdProperty, value); }
		}

		/// <summary>
		/// 配置
		/// </summary>
		public string Config {
			get { return GetProperty(ConfigProperty); }
			set { this.SetProperty( ConfigProperty, value); }
		}

		/// <summary>
		/// 员工Id
		/// </summary>
		public double EmployeeId {
			// The employee reference is a plain double id, not nullable; WidgetController fills it
			// from AppRuntime.IdentityId and filters on it for every layout lookup.
			get { return GetRefId(EmployeeIdProperty); }
			set { SetRefId(EmployeeIdProperty, value); }
		}

		/// <summary>
		/// 员工
		/// </summary>
		public Employee Employee {
			// Reads and writes go through EmployeeProperty, which was registered with
			// EmployeeIdProperty, so this entity and EmployeeId describe the same reference.
			get { return GetRefEntity(EmployeeProperty); }
			set { SetRefEntity(EmployeeProperty, value); }
		}

		/// <summary>
		/// 小部件Id
		/// </summary>
		public double WidgetId {
			// Compared directly with the widgetId argument in WidgetController.SavePortalLayout to
			// find this employee's existing row for a widget.
			get { return GetRefId(WidgetIdProperty); }
			set { SetRefId(WidgetIdProperty, value); }
		}

		/// <summary>
		/// 小部件
		/// </summary>
		public Widget Widget {
			get { return this.GetRefEntity(WidgetProperty); }
			set { this.SetRefEntity(WidgetProperty, value); }
		}
		}

internal class PortalLayoutConfig : EntityConfig<PortalLayout>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every property registered above, including both reference ids,
			// to columns of SYS_PORTAL_LAYOUT.
			Meta.MapTable("SYS_PORTAL_LAYOUT").MapAllProperties();

	        // Sets the database column width to 4000, the same limit as the MaxLength attribute on
	        // ConfigProperty.
	        Meta.Property(PortalLayout.ConfigProperty).ColumnMeta.HasLength(4000);

			Meta.EnablePhantoms();
		}
	}
}
