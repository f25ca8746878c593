/*
 * Extends Position with a Departments string that is never stored; it exists only so that queries
 * can carry a comma-separated list of department names. It shares table RES_POSITION with
 * Position. PositionController reads that list to filter positions by organization name.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Common.Positions
{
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
	/// 自定义岗位
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CriteriaQuery(typeof(OrgCriteriaProvider))]
	[Label("岗位")]
	[DisplayMember("Name")]
	[QueryMembers("Name" )]
	public class CustomPosition : Position {
		/// <summary>
		/// 多部门
		/// </summary>
		[Label("多部门")]
		public static readonly Property<string>  DepartmentsProperty = P<CustomPosition>.Register(e => e.Departments);

		/// <summary>
		/// 多部门
		/// </summary>
		public string Departments {
			get { return GetProperty(DepartmentsProperty); }
			set { this.SetProperty( DepartmentsProperty, value); }
		}
	}

internal class CustomPositionConfig : EntityConfig<CustomPosition>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("RES_POSITION").MapAllProperties();

			// With no column, Departments cannot be put into SQL criteria directly;
			// PositionController removes it from the query before building the WHERE clause.
			Meta.DontMapColumn(Meta.Property(CustomPosition.DepartmentsProperty));
		}
	}
}
