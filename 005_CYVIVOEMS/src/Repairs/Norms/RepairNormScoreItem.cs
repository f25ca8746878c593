/*
 * Defines a root-level, queryable catalogue of check items, each a title with its check standard.
 * Both values are required and each is checked as not duplicated. The config maps the items to
 * their own table with sorting enabled.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Repairs.Norms
{
	/// <summary>
	/// 维修规范评分项目
	/// </summary>
	[Serializable,RootEntity,CriteriaQuery]
	[Label("维修规范评分项")]
	public class RepairNormScoreItem : DataEntity
    {
		/// <summary>
		/// 项目名称
		/// </summary>
		[Label("项目名称")]
		[Required]
		[NotDuplicate]
		public static readonly Property<string> TitleProperty = P<RepairNormScoreItem>.Register(e => e.Title);
		/// <summary>
		/// 项目名称
		/// </summary>
		public string Title
		{
			get { return GetProperty(TitleProperty); }
			set { SetProperty(TitleProperty, value); }
		}

		/// <summary>
		/// 检查标准
		/// </summary>
		[Label("检查标准")]
		[MaxLength(3000)]
		[Required]
		[NotDuplicate]
		public static readonly Property<string> StandardProperty = P<RepairNormScoreItem>.Register(e => e.Standard);
		/// <summary>
		/// 检查标准
		/// </summary>
		public string Standard
		{
			get { return GetProperty(StandardProperty); }
			set { SetProperty(StandardProperty, value); }
		}

	}


	internal class RepairNormScoreItemConfig : EntityConfig<RepairNormScoreItem>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("EMS_REPAIR_NORM_SCORE_ITEM").MapAllProperties();
            // Sets the Standard column to 3000 characters, matching the MaxLength(3000) rule on
            // the property.
            Meta.Property(RepairNormScoreItem.StandardProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
            // Turns on the framework's ordering support for these items.
            Meta.EnableSort();
		}
	}
}
