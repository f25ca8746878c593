/*
 * Defines the persisted record of a configured submit event: a name, description, declaring type,
 * event type string, activation state and parent reference to EntityMetadata. The abstract base
 * holds every property. SubmittingEvent and SubmittedEvent add no members and differ only by type,
 * which SubmitEventConfig stores as a discriminator. Its attributes exclude these records from
 * entity rules and from submit interception.
 */
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Data.Common;

namespace CYVIVO.Mda.Metadatas.Domain
{
	/// <summary>
	/// 提交事件
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("提交事件")]
	[DisplayMember("Name")]
	[IgnoreEntityRule]
	[IgnoreSubmitting]
	[IgnoreSubmitted]
	public abstract class SubmitEvent : DataEntity, IStateEntity
	{
		/// <summary>
		/// Protected because the class is abstract; instances are always SubmittingEvent or
		/// SubmittedEvent.
		/// </summary>
		protected SubmitEvent()
		{
		}

		/// <summary>
		/// 名称
		/// </summary>
		[MaxLength(50)]
		[Label("名称")]
		public static readonly new Property<string> NameProperty = P<SubmitEvent>.Register(e => e.Name);
		/// <summary>
		/// NameProperty is declared with new, hiding an inherited member of that name, so this
		/// registration carries the MaxLength of 50.
		/// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}
		/// <summary>
		/// 说明
		/// </summary>
		[Label("说明")]
		public static readonly Property<string> DescriptionProperty = P<SubmitEvent>.Register(e => e.Description);
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}
		/// <summary>
		/// 声明类型
		/// </summary>
		[Label("声明类型")]
		public static readonly Property<string> DeclareTypeProperty = P<SubmitEvent>.Register(e => e.DeclareType);
		/// <summary>
		/// Both DeclareType and EventType are stored as plain strings, with column lengths set in
		/// SubmitEventConfig.
		/// </summary>
		public string DeclareType
		{
			get { return GetProperty(DeclareTypeProperty); }
			set { SetProperty(DeclareTypeProperty, value); }
		}
		/// <summary>
		/// 事件类型
		/// </summary>
		[Label("事件类型")]
		public static readonly Property<string> EventTypeProperty = P<SubmitEvent>.Register(e => e.EventType);
		public string EventType
		{
			get { return GetProperty(EventTypeProperty); }
			set { SetProperty(EventTypeProperty, value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<State> StateProperty = P<SubmitEvent>.Register(e => e.State);
		/// <summary>
		/// Satisfies IStateEntity and lets an event be activated or inactivated.
		/// </summary>
		public State State
		{
			get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}

		/// <summary>
		///  实体元数据标识
		/// </summary>
		public static readonly IRefIdProperty EntityMetadataIdProperty = P<SubmitEvent>.RegisterRefId<double>(e => e.EntityMetadataId, ReferenceType.Parent);
		/// <summary>
		///  实体元数据标识
		/// </summary>
		public double? EntityMetadataId
		{
			// The reference id is registered as double, so the untyped nullable id is cast to
			// double? and is null when no parent is set.
			get { return (double?)GetRefNullableId(EntityMetadataIdProperty); }
			set { SetRefNullableId(EntityMetadataIdProperty, value); }
		}
		/// <summary>
		///  实体元数据
		/// </summary>
		public static readonly RefEntityProperty<EntityMetadata> EntityMetadataProperty = P<SubmitEvent>.RegisterRef(e => e.EntityMetadata, EntityMetadataIdProperty);
		/// <summary>
		///  实体元数据
		/// </summary>
		public EntityMetadata EntityMetadata
		{
			// Reads and writes go through EntityMetadataProperty, which RegisterRef ties to
			// EntityMetadataIdProperty.
			get { return GetRefEntity(EntityMetadataProperty); }
			set { SetRefEntity(EntityMetadataProperty, value); }
		}
	}

	/// <summary>
	///  提交前事件
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("提交前事件")]
	public class SubmittingEvent : SubmitEvent
	{
	}

	/// <summary>
	///  提交后事件
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("提交后事件")]
	public class SubmittedEvent : SubmitEvent
	{

	}
}
