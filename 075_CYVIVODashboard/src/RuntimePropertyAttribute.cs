using System;

namespace CYVIVO.Dashboard
{
	/// <summary>
	/// 运行时属性的属性特征类型。
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RuntimePropertyAttribute : Attribute
	{
	}
}
