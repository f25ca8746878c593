/*
 * Defines a position type with a required, unique Code and Name, stored in RES_POSITIONTYPE.
 * Position refers to it by PositionTypeId. PositionTypeNoReferencedRule uses that reference to
 * refuse deleting a type that positions still use. As in Position, the columns are three times the
 * attribute limits: 90 for a 30-character code and 600 for a 200-character name.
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

	/// <summary>
	/// 岗位类型
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CriteriaQuery]
	[Label("岗位类型")]
	[DisplayMember("Name")]
	[QueryMembers("Name" )]
	public class PositionType : CYVIVO.Domain.DataEntity {
		/// <summary>
		/// 编码
		/// </summary>
		[CYVIVO.Domain.NotDuplicate]
		[CYVIVO.Domain.MaxLength(30)]
		[CYVIVO.Domain.Required]    //必填
		[Label("编码")]
		public static readonly Property<string>  CodeProperty = P<PositionType>.Register(e => e.Code);
		/// <summary>
		/// 名称
		/// </summary>
		[CYVIVO.Domain.NotDuplicate]
		[CYVIVO.Domain.MaxLength(200)]
		[CYVIVO.Domain.Required]    //必填
		[Label("名称")]
		public static readonly Property<string>  NameProperty = P<PositionType>.Register(e => e.Name);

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
		}

internal class PositionTypeConfig : EntityConfig<PositionType>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("RES_POSITIONTYPE").MapAllProperties();

	        // Column width 90 against a 30-character MaxLength attribute.
	        Meta.Property(PositionType.CodeProperty).ColumnMeta.HasLength(90);
	        // Column width 600 against a 200-character MaxLength attribute.
	        Meta.Property(PositionType.NameProperty).ColumnMeta.HasLength(600);


			Meta.DisableInvOrg();
			Meta.EnablePhantoms();
		}
	}
}
