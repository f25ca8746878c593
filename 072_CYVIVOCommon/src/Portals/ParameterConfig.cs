using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.Common.Portals
{
	/// <summary>
	/// 参数配置表
	/// </summary>
	[Serializable]
	[RootEntity]
	public abstract class ParameterConfig : DataEntity
	{
		/// <summary>
		/// Only subclasses construct this; each one fills its values from a string through
		/// Initialize.
		/// </summary>
		protected ParameterConfig()
		{
		}

		/// <summary>
		/// 初始化参数
		/// </summary>
		/// <param name="value">参数值</param>
		public abstract void Initialize(string value);
	}
}
