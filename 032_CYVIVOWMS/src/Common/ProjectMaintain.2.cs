using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
	/// <summary>
	/// 项目维护
	/// </summary>
	[Serializable]
	[RootEntity]
    [CriteriaQuery]
	[Label("项目维护")]
	[DisplayMember("Code")]
	public partial class ProjectMaintain:DataEntity, IStateEntity
	{
		/// <summary>
		/// 编码
		/// </summary>
        [Required]
		[NotDuplicate]
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<ProjectMaintain>.Register(e => e.Code);

		/// <summary>
		/// Code must be present and unique among project records, as the Required and NotDuplicate
		/// attributes declare.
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
		public static readonly Property<string> NameProperty = P<ProjectMaintain>.Register(e => e.Name);

		/// <summary>
		/// Name is also required and must not repeat, so two projects cannot share a name even with
		/// different codes.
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
		public static readonly Property<string> DescProperty = P<ProjectMaintain>.Register(e => e.Desc);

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
		public static readonly Property<State> StateProperty = P<ProjectMaintain>.Register(e => e.State);

		/// <summary>
		/// State is the field the IStateEntity contract reads, so enabling or disabling a project
		/// goes through here.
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
