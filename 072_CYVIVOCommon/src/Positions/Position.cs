/*
 * Defines a job position with a required, unique Code and Name, plus a reference to its
 * PositionType by a double id. PositionConfig maps it to RES_POSITION, the same table
 * CustomPosition uses. PositionTypeNoReferencedRule relies on PositionTypeIdProperty to block
 * deleting a position type that positions still use. Database columns are declared three times
 * wider than the attribute limits: 90 for a 30-character code and 1200 for a 400-character name.
 */
using System;
using CYVIVO.ManagedProperty;
namespace CYVIVO.Common.Positions {
using System;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain.Serialization;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common.Organizations;

	/// <summary>
	/// 岗位
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CriteriaQuery]
	[Label("岗位")]
	[DisplayMember("Name")]
	[QueryMembers("Name" )]
	public class Position : CYVIVO.Domain.DataEntity {
		/// <summary>
		/// 编码
		/// </summary>
		[CYVIVO.Domain.NotDuplicate]
		[CYVIVO.Domain.MaxLength(30)]
		[CYVIVO.Domain.Required]    //必填
		[Label("编码")]
		public static readonly Property<string>  CodeProperty = P<Position>.Register(e => e.Code);
		/// <summary>
		/// 名称
		/// </summary>
		[CYVIVO.Domain.NotDuplicate]
		[CYVIVO.Domain.MaxLength(400)]
		[CYVIVO.Domain.Required]    //必填
		[Label("名称")]
		public static readonly Property<string>  NameProperty = P<Position>.Register(e => e.Name);
		/// <summary>
		/// 岗位类型
		/// </summary>
		[Label("岗位类型")]
		public static readonly CYVIVO.Domain.IRefIdProperty  PositionTypeIdProperty  = P<Position>.RegisterRefId(e=>e.PositionTypeId, ReferenceType.Normal);

		/// <summary>
		/// Code
		/// </summary>
		public string Code {
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty( CodeProperty, value); }
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name {
			get { return GetProperty(NameProperty); }
			set { this.SetProperty( NameProperty, value); }
		}

		/// <summary>
		/// 岗位类型Id
		/// </summary>
		public double PositionTypeId {
			// Non-nullable double id; this is the property PositionTypeNoReferencedRule checks
			// when a PositionType is deleted.
			get { return GetRefId(PositionTypeIdProperty); }
			set { SetRefId(PositionTypeIdProperty, value); }
		}

		/// <summary>
		/// 岗位类型
		/// </summary>
		public static readonly  CYVIVO.Domain.RefEntityProperty<PositionType>  PositionTypeProperty = P<Position>.RegisterRef(e => e.PositionType, PositionTypeIdProperty);

		/// <summary>
		/// 岗位类型
		/// </summary>
		public PositionType PositionType {
			// Goes through PositionTypeProperty, which is registered against
			// PositionTypeIdProperty, so it and PositionTypeId stay paired.
			get { return this.GetRefEntity(PositionTypeProperty); }
			set { this.SetRefEntity(PositionTypeProperty, value); }
		}
		}

internal class PositionConfig : EntityConfig<Position>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("RES_POSITION").MapAllProperties();

	        // The column is 90 wide against a MaxLength attribute of 30, so the attribute, not the
	        // column, limits input.
	        Meta.Property(Position.CodeProperty).ColumnMeta.HasLength(90);
	        // The column is 1200 wide against a MaxLength attribute of 400.
	        Meta.Property(Position.NameProperty).ColumnMeta.HasLength(1200);

			Meta.DisableInvOrg();
			Meta.EnablePhantoms();
		}
	}
}
