/*
 * Stores one row of a custom-form detail table as a child of CustomDetailHeader, with the whole
 * row serialized into Data as JSON.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WorkFlow.Base.CustomForms.DataEntities
{
	/// <summary>
	/// 通用表单从表数据值
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("通用表单从表数据值")]
	public class CustomDetailValue : DataEntity
	{
		#region 属性

		#endregion

		#region 关联属性

		/// <summary>
		/// 通用表单从表表头
		/// </summary>
		public double CustomDetailHeaderId { get { return (double)GetRefId(CustomDetailHeaderIdProperty); } set { SetRefId(CustomDetailHeaderIdProperty, value); } }

		/// <summary>
		/// 通用表单从表表头
		/// </summary>
		[Label("通用表单从表表头")]
		public static readonly IRefIdProperty CustomDetailHeaderIdProperty = P<CustomDetailValue>.RegisterRefId(e => e.CustomDetailHeaderId, ReferenceType.Parent);

		/// <summary>
		/// 通用表单从表表头
		/// </summary>
		public CustomDetailHeader CustomDetailHeader
		{
			// Registered against CustomDetailHeaderIdProperty, which is marked as the parent
			// reference, so this entity and CustomDetailHeaderId name the same header.
			get
			{
				return GetRefEntity(CustomDetailHeaderProperty);
			}
			set
			{
				SetRefEntity(CustomDetailHeaderProperty, value);
			}
		}

		/// <summary>
		/// 通用表单从表表头
		/// </summary>
		public static readonly RefEntityProperty<CustomDetailHeader> CustomDetailHeaderProperty = P<CustomDetailValue>.RegisterRef(e => e.CustomDetailHeader, CustomDetailHeaderIdProperty);

		/// <summary>
		/// 数据
		/// </summary>
		public string Data
		{
			// Holds one row as a JSON array of field and value pairs. For a row with two cells,
			// SaveCustomList stores a two-element array, and GetCustomList deserializes it back
			// into List<CutomListValue>.
			get { return GetProperty(DataProperty); }
			set { SetProperty(DataProperty, value); }
		}

		/// <summary>
		/// 数据
		/// </summary>
		[Label("数据")]
		public static readonly Property<string> DataProperty = P<CustomDetailValue>.Register(e => e.Data);

        #endregion
    }
}
