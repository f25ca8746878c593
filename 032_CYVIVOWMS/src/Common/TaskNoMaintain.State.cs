/*
 * Exposes the task number maintenance entity's State as a managed property, read and written
 * through GetProperty and SetProperty with StateProperty.
 */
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
	public partial class TaskNoMaintain:DataEntity, IStateEntity
	{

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
