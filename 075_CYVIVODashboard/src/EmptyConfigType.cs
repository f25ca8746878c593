using System;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;

namespace CYVIVO.Dashboard
{
	/// <summary>
	/// 空配置类。
	/// </summary>
	[Serializable][RootEntity]
	public class EmptyConfigType : ConfigValue
	{
	}
}
