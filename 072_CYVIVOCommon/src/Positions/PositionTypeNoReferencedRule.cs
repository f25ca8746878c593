/*
 * Validation rule that forbids deleting a PositionType while any Position still refers to it
 * through PositionTypeId.
 */
using System.ComponentModel;

namespace CYVIVO.Common.Positions {
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain.Serialization;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;


/// <summary>
/// 岗位类型验证规则
/// </summary>
/// <remarks>
/// 岗位类型被引用了不能删除
///</remarks>
[DisplayName("岗位类型验证规则")]
[Description("岗位类型被引用了不能删除")]
internal class PositionTypeNoReferencedRule : NoReferencedRule<PositionType>
{
	/// <summary>
	/// 验证规则
	/// </summary>
	public PositionTypeNoReferencedRule()
	{
		// Each property added here names a reference the base rule searches; adding another
		// entity's reference id property here would also block deletion while that entity refers
		// to the type.
		this.Properties.Add(Position.PositionTypeIdProperty);
	}
} 

}
