/*
 * Defines a menu entry that opens a dashboard. Each entry has a key label and a display label,
 * both required, unique and at most 80 characters, a full-screen flag, and a reference to one
 * DashboardDefinition. DashboardDefinitionNoReferencedRule uses that reference to stop a
 * definition from being deleted while any module still points at it.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Dashboard.Modules {
	/// <summary>
	/// 控制台菜单
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("控制台菜单")]
	public class DashboardModule : DataEntity {
		public DashboardModule() : base() { }

		/// <summary>
		/// 关键标签
		/// </summary>
		public const string KeyLabelPrefix = "#看板定义.";
		/// <summary>
		/// KeyLabel must be unique across modules, so two modules cannot share one key.
		/// </summary>
		[Label("关键标签")]
		[Required, NotDuplicate, MaxLength(80)]
		public static readonly Property<string> KeyLabelProperty = P<DashboardModule>.Register(e => e.KeyLabel);
		public string KeyLabel {
			get {
				return GetProperty(KeyLabelProperty);
			}

			set {
				SetProperty(KeyLabelProperty, value);
			}
		}
		/// <summary>
		/// 标签
		/// </summary>
		[Label("标签")]
		[Required, NotDuplicate, MaxLength(80)]
		public static readonly Property<string> LabelProperty = P<DashboardModule>.Register(e => e.Label);
		public string Label {
			get {
				return GetProperty(LabelProperty);
			}

			set {
				SetProperty(LabelProperty, value);
			}
		}
		/// <summary>
		/// 是否全屏
		/// </summary>
		[Label("是否全屏")]
		public static readonly Property<bool> IsFullScreenProperty = P<DashboardModule>.Register(e => e.IsFullScreen);
		/// <summary>
		/// A plain flag stored with the module. Nothing in this entity reads it.
		/// </summary>
		public bool IsFullScreen {
			get {
				return GetProperty(IsFullScreenProperty);
			}

			set {
				SetProperty(IsFullScreenProperty, value);
			}
		}
		/// <summary>
		/// 看板定义
		/// </summary>
		[Label("看板定义")]
		public static readonly IRefIdProperty DashboardDefinitionIdProperty = P<DashboardModule>.RegisterRefId(e => e.DashboardDefinitionId);
		/// <summary>
		/// The id is cast to a non-nullable double, unlike the nullable parent id in
		/// DashboardSettings. The reference is registered without the Parent type, so the module
		/// points at a definition but does not own it.
		/// </summary>
		public double DashboardDefinitionId {
			get {
				return (double)GetRefId(DashboardDefinitionIdProperty);
			}

			set {
				SetRefId(DashboardDefinitionIdProperty, value);
			}
		}
		[Label("看板定义")]
		public static readonly RefEntityProperty<DashboardDefinition> DashboardDefinitionProperty = P<DashboardModule>.RegisterRef(e => e.DashboardDefinition, DashboardDefinitionIdProperty);
		/// <summary>
		/// Registered together with DashboardDefinitionIdProperty, so this entity and the id
		/// describe the same link.
		/// </summary>
		public DashboardDefinition DashboardDefinition {
			get {
				return GetRefEntity(DashboardDefinitionProperty);
			}

			set {
				SetRefEntity(DashboardDefinitionProperty, value);
			}
		}
	}
}
