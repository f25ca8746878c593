/*
 * Defines the shared log entity, an operation type plus a free-text change description, and its
 * table mapping. SchedulingLog in this namespace derives from it and adds the parent reference.
 */
namespace CYVIVO.MES.ProductionSchedulings
{
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// 排产日志实体
	/// </summary>
	[Serializable]
	[ChildEntity]
	[CYVIVO.ObjectModel.LabelAttribute("排产操作日志")]
	public class SchedulingLogBase : DataEntity
	{

		/// <summary>
		/// 值为 ChangeType 的实体属性。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("操作")]
		public static readonly Property<ChangeType> ChangeTypeProperty = P<SchedulingLogBase>.Register(e => e.ChangeType);

		/// <summary>
		/// 获取或设置 操作类型。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("操作")]
		public ChangeType ChangeType
		{
			// ChangeType is a non-nullable enum, so every log row carries some operation value.
			get { return GetProperty(ChangeTypeProperty); }
			set { SetProperty(ChangeTypeProperty, value); }
		}

		/// <summary>
		/// 值为 Content 的实体属性。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("变更内容")]
		[CYVIVO.Domain.MaxLength(3000)]
		public static readonly Property<string> ContentProperty = P<SchedulingLogBase>.Register(e => e.Content);

		/// <summary>
		/// 获取或设置 变更内容。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("变更内容")]
		public string Content
		{
			// Content is declared with MaxLength(3000) on ContentProperty, which is the limit for
			// the change text.
			get { return GetProperty(ContentProperty); }
			set { SetProperty(ContentProperty, value); }
		}
	}

	/// <summary>
	/// 排产日志实体配置
	/// </summary>
	internal class SchedulingLogBaseConfig : EntityConfig<SchedulingLogBase>
	{
		protected override void ConfigMeta()
		{
			// Maps the base log's properties onto the log table and applies the same three
			// framework switches as SchedulingLogConfig.
			Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING_LOG"));
			Meta.DisableDataSync();
			Meta.DisableInvOrg();
			Meta.EnablePhantoms();
		}
	}
}
