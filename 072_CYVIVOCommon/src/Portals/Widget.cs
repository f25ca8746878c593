/*
 * Describes one portal widget: a display name, an icon, the dll name and the class name that
 * identify its implementation, and an enable state. WidgetController finds a widget by the exact
 * pair of class name and dll name, and lists widgets by state. PortalLayout rows point at a widget
 * by its id. WidgetConfig maps the entity to SYS_WIDGET and makes Name required and unique.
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

	/// <summary>
	/// 小部件
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CriteriaQuery]
	[Label("小部件")]
	[DisplayMember("Name" )]
	public class Widget : CYVIVO.Domain.DataEntity, CYVIVO.Domain.IStateEntity {
		/// <summary>
		/// 名称
		/// </summary>
		[Label("名称")]
		public static readonly Property<string>  NameProperty  = P<Widget>.Register(e => e.Name);
		/// <summary>
		/// 图标
		/// </summary>
		[Label("图标")]
		public static readonly Property<string>  IconProperty  = P<Widget>.Register(e => e.Icon);
		/// <summary>
		/// dll名称
		/// </summary>
		[Label("dll名称")]
		[CYVIVO.Domain.MaxLength(200)]
		public static readonly Property<string>  DllNameProperty  = P<Widget>.Register(e => e.DllName);
		/// <summary>
		/// 部件类
		/// </summary>
		[Label("部件类")]
		[CYVIVO.Domain.MaxLength(200)]
		public static readonly Property<string>  WidgetClassProperty  = P<Widget>.Register(e => e.WidgetClass);
		/// <summary>
		/// 状态
		/// </summary>
		[Label("启用状态")]
		public static readonly Property<State>  StateClassProperty  = P<Widget>.Register(e => e.State);

		/// <summary>
		/// 名称
		/// </summary>
		public string Name {
			get { return GetProperty(NameProperty); }
			set { this.SetProperty( NameProperty, value); }
		}

		/// <summary>
		/// 图标
		/// </summary>
		public string Icon {
			get { return GetProperty(IconProperty); }
			set { this.SetProperty( IconProperty, value); }
		}

		/// <summary>
		/// dll名称
		/// </summary>
		public string DllName {
			get { return GetProperty(DllNameProperty); }
			set { this.SetProperty( DllNameProperty, value); }
		}

		/// <summary>
		/// 部件类
		/// </summary>
		public string WidgetClass {
			get { return GetProperty(WidgetClassProperty); }
			set { this.SetProperty( WidgetClassProperty, value); }
		}

		/// <summary>
		/// 状态
		/// </summary>
		public State State {
			// Backed by StateClassProperty; WidgetController.GetWidgets filters on this value,
			// defaulting to State.Enable.
			get { return GetProperty(StateClassProperty); }
			set { this.SetProperty( StateClassProperty, value); }
		}
	}

internal class WidgetConfig : EntityConfig<Widget>
	{
		protected override void ConfigMeta()
		{
			// Every registered property, including State, gets a column in SYS_WIDGET.
			Meta.MapTable("SYS_WIDGET").MapAllProperties();

			// The column is 500 wide, while the MaxLength attribute on DllNameProperty allows 200,
			// so the attribute is the tighter of the two limits.
			Meta.MapColumn(Meta.Property(Widget.DllNameProperty)).HasLength(500);
			// Same pairing as DllName: a 500-wide column against a 200-character MaxLength
			// attribute.
			Meta.MapColumn(Meta.Property(Widget.WidgetClassProperty)).HasLength(500);

			Meta.EnablePhantoms();
		}

		protected override void AddValidations(IValidationDeclarer rules)
		{
			// A widget must have a name, and the next rule forbids two widgets with the same name.
			rules.AddRule(Widget.NameProperty,new RequiredRule(), null);
			rules.AddRule(Widget.NameProperty,new NotDuplicateRule(), null);
			// Calling the base method after adding these two rules keeps any rules the base
			// configuration declares.
			base.AddValidations(rules);
		}
	}
}
