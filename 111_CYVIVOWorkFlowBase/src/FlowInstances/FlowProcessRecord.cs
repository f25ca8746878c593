/*
 * Stores one processing step of a workflow instance as a child row in WF_PROCESS_REC. The row
 * records which activity ran, who processed it, the message left and whether the step is hidden.
 * Each record belongs to a flow instance through a master reference and may also point to the task
 * it came from. A read-only view property reaches the definition id through the instance, and
 * FlowProcessRecordConfig maps the properties to columns and sets the message column's length.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
	[Serializable]
	[Label("流程处理记录")]
	[ChildEntity]
	[DisplayMember("Message")]
	public class FlowProcessRecord : DataEntity
	{
		#region Properties

		[Label("节点名称")]
		public static readonly Property<string> ActivityNameProperty = P<FlowProcessRecord>.Register(e => e.ActivityName);
		public string ActivityName
		{
			get { return GetProperty(ActivityNameProperty); }
			set { SetProperty(ActivityNameProperty, value); }
		}

		[Label("节点ID")]
		public static readonly Property<string> ActivityIdProperty = P<FlowProcessRecord>.Register(e => e.ActivityId);
		public string ActivityId
		{
			get { return GetProperty(ActivityIdProperty); }
			set { SetProperty(ActivityIdProperty, value); }
		}

		[Label("处理信息")]
		[MaxLength(1000)]
		public static readonly Property<string> MessageProperty = P<FlowProcessRecord>.Register(e => e.Message);
		public string Message
		{
			get { return GetProperty(MessageProperty); }
			set { SetProperty(MessageProperty, value); }
		}

		[Label("处理人")]
		public static readonly Property<string> ProcessorsProperty = P<FlowProcessRecord>.Register(e => e.Processors);
		public string Processors
		{
			get { return GetProperty(ProcessorsProperty); }
			set { SetProperty(ProcessorsProperty, value); }
		}

		[Label("流程进度")]
		public static readonly IRefIdProperty FlowInstanceIdProperty = P<FlowProcessRecord>.RegisterRefId(e => e.FlowInstanceId, ReferenceType.Master);
		public double FlowInstanceId
		{
			get { return (double)GetRefId(FlowInstanceIdProperty); }
			set { SetRefId(FlowInstanceIdProperty, value); }
		}

		public static readonly RefEntityProperty<FlowInstance> FlowInstanceProperty = P<FlowProcessRecord>.RegisterRef(e => e.FlowInstance, FlowInstanceIdProperty);
		public FlowInstance FlowInstance
		{
			get { return GetRefEntity(FlowInstanceProperty); }
			set { SetRefEntity(FlowInstanceProperty, value); }
		}

		[Label("流程任务")]
		public static readonly IRefIdProperty FlowTaskIdProperty = P<FlowProcessRecord>.RegisterRefId(e => e.FlowTaskId, ReferenceType.Normal);
		public double? FlowTaskId
		{
			get { return (double?)GetRefNullableId(FlowTaskIdProperty); }
			set { SetRefNullableId(FlowTaskIdProperty, value); }
		}

		public static readonly RefEntityProperty<FlowTask> FlowTaskProperty = P<FlowProcessRecord>.RegisterRef(e => e.FlowTask, FlowTaskIdProperty);
		public FlowTask FlowTask
		{
			get { return GetRefEntity(FlowTaskProperty); }
			set { SetRefEntity(FlowTaskProperty, value); }
		}

		[Label("是否隐藏")]
		public static readonly Property<bool> IsHideProperty = P<FlowProcessRecord>.Register(e => e.IsHide);
		public bool IsHide
		{
			get { return GetProperty(IsHideProperty); }
			set { SetProperty(IsHideProperty, value); }
		}

		[Label("工作流定义ID")]
		public static readonly Property<string> WorkFlowDefinitionIdProperty = P<FlowProcessRecord>.RegisterView(e => 
			e.WorkFlowDefinitionId, p => p.FlowInstance.FlowDefinition.DefinitionId);
		public string WorkFlowDefinitionId
		{
			get { return GetProperty(WorkFlowDefinitionIdProperty); }
		}

		#endregion
	}

	#region Meta

	internal class FlowProcessRecordConfig : EntityConfig<FlowProcessRecord>
	{
		protected override void ConfigMeta()
		{
			// Maps the entity to WF_PROCESS_REC with all properties as columns; the next line then
			// adjusts the Message column on top of that mapping.
			Meta.MapTable("WF_PROCESS_REC").MapAllProperties();
			// Sets the database column for Message to 3000 characters, separately from the
			// MaxLength attribute declared on the property.
			Meta.Property(FlowProcessRecord.MessageProperty).ColumnMeta.HasLength(3000);

			// Turns on the framework's phantom support for this entity type.
			Meta.EnablePhantoms();
		}
	}
	#endregion

}
