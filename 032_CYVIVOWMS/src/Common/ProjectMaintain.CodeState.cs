/*
 * Exposes the project maintenance entity's Code and State as managed properties, each read and
 * written through GetProperty and SetProperty with its registered property key.
 */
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
	public partial class ProjectMaintain:DataEntity, IStateEntity
	{

		public string Code {
			get{
				  return GetProperty(CodeProperty);
			}
			set{
				SetProperty(CodeProperty,value);
			}
		}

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
