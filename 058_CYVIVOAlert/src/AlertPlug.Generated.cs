/*
 * Persistent root entity describing an alert plug-in: a required unique name, the required DLL
 * name, a required unique class name and an optional note. Alerters point to it by AlertPlugId,
 * and AlertPlugNoReferencedRule refuses its deletion while any still do.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	/// <summary>
	/// 预警模块,Entity类型
	/// </summary>
	[global::System.Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("预警模块")]
	[DisplayMember("Name")]
	public class AlertPlug : DataEntity
	{
		#region 基本属性

		/// <summary>
		/// Name，AlertPlug默认基础属性
		/// </summary>
		[Required]
		[NotDuplicate]
		[Label("预警名称")]
		public static readonly Property<string> NameProperty = P<AlertPlug>.Register( e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		/// <summary>
		/// DllName，AlertPlug默认基础属性
		/// </summary>
		[Required]
		[Label("DLL名称")]
		public static readonly Property<string> DllNameProperty = P<AlertPlug>.Register( e => e.DllName);
		/// <summary>
		/// Required but, unlike Name and AlertClass, not marked NotDuplicate, so several plugs may
		/// name the same DLL.
		/// </summary>
		public string DllName
		{
			get { return GetProperty(DllNameProperty); }
			set { SetProperty(DllNameProperty, value); }
		}


		/// <summary>
		/// AlertClass，AlertPlug默认基础属性
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(200)]
		[Label("预警类")]
		public static readonly Property<string> AlertClassProperty = P<AlertPlug>.Register( e => e.AlertClass);
		/// <summary>
		/// Unique and validated at 200 characters, while AlertPlugConfig sizes its column at 500,
		/// so validation is the tighter bound.
		/// </summary>
		public string AlertClass
		{
			get { return GetProperty(AlertClassProperty); }
			set { SetProperty(AlertClassProperty, value); }
		}


		/// <summary>
		/// Remark，AlertPlug默认基础属性
		/// </summary>
		[Label("插件说明")]
		public static readonly Property<string> RemarkProperty = P<AlertPlug>.Register( e => e.Remark);
		public string Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}
		#endregion
	}
}
