using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
	/// <summary>
	/// 任务号维护
	/// </summary>
	[Serializable]
	[RootEntity]
    [CriteriaQuery]
	[Label("任务号维护")]
	[DisplayMember("Code")]
	public partial class TaskNoMaintain:DataEntity, IStateEntity
	{
		/// <summary>
		/// 编码
		/// </summary>
        [Required]
		[NotDuplicate]
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<TaskNoMaintain>.Register(e => e.Code);

		/// <summary>
		/// Code is required and unique among task-number records.
		/// </summary>
		public string Code {
			get{
				  return GetProperty(CodeProperty);
			}
			set{
				SetProperty(CodeProperty,value);
			}
		}
	
		/// <summary>
		/// 名称
		/// </summary>
        [Required]
		[NotDuplicate]
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<TaskNoMaintain>.Register(e => e.Name);

		/// <summary>
		/// Name is required and unique as well.
		/// </summary>
		public string Name {
			get{
				  return GetProperty(NameProperty);
			}
			set{
				SetProperty(NameProperty,value);
			}
		}
	
		/// <summary>
		/// 描述
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescProperty = P<TaskNoMaintain>.Register(e => e.Desc);

		public string Desc {
			get{
				  return GetProperty(DescProperty);
			}
			set{
				SetProperty(DescProperty,value);
			}
		}
	
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<State> StateProperty = P<TaskNoMaintain>.Register(e => e.State);

		/// <summary>
		/// State backs IStateEntity, used to enable or disable a task number.
		/// </summary>
		public State State {
			get{
				  return GetProperty(StateProperty);
			}
			set{
				SetProperty(StateProperty,value);
			}
		}
	
	
	}
}
