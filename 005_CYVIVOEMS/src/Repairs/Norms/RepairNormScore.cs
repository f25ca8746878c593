/*
 * Defines a child scoring row that records, for one check item, its title, the check standard, any
 * problems found and whether the item conforms. Each row hangs under a RepairScore through a
 * parent reference, so it belongs to that score sheet. RepairId holds a plain number with no
 * registered reference. The config class at the end names the table, maps every registered
 * property and adjusts one column length.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Repairs.Norms
{
	/// <summary>
	/// 维修规范评分
	/// </summary>
	[Serializable,ChildEntity]
	[Label("规范评分")]
	public class RepairNormScore : DataEntity
	{
		/// <summary>
		/// 项目名称
		/// </summary>
		[Label("项目名称")]
		public static readonly Property<string> TitleProperty = P<RepairNormScore>.Register(e => e.Title);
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
		public static readonly Property<string> StandardProperty = P<RepairNormScore>.Register(e => e.Standard);
		/// <summary>
		/// 检查标准
		/// </summary>
		public string Standard
		{
			get { return GetProperty(StandardProperty); }
			set { SetProperty(StandardProperty, value); }
		}

		/// <summary>
		/// 存在问题
		/// </summary>
		[Label("存在问题")]
		[MaxLength(1000)]
		public static readonly Property<string> ExistProblemProperty = P<RepairNormScore>.Register(e => e.ExistProblem);
		/// <summary>
		/// 存在问题
		/// </summary>
		public string ExistProblem
		{
			get { return GetProperty(ExistProblemProperty); }
			set { SetProperty(ExistProblemProperty, value); }
		}

        /// <summary>
        /// 是否符合规范
        /// </summary>
        [Label("是否符合规范")]

        public static readonly Property<YesNo> IsConformProperty = P<RepairNormScore>.Register(e => e.IsConform);
        /// <summary>
        /// 是否符合规范
        /// </summary>
        public YesNo IsConform
        {
            get { return GetProperty(IsConformProperty); }
            set { SetProperty(IsConformProperty, value); }
        }

        /// <summary>
        /// 所属维修申请单
        /// </summary>
        [Label("所属维修申请单")]
		public static readonly Property<double> RepairIdProperty = P<RepairNormScore>.Register(e => e.RepairId);
		/// <summary>
		/// 所属维修申请单
		/// </summary>
		public double RepairId
		{
			// Registered as an ordinary double property, not through RegisterRefId, so no related
			// entity is fetched or linked through it.
			get { return GetProperty(RepairIdProperty); }
			set { SetProperty(RepairIdProperty, value); }
		}

        /// <summary>
        /// 所属评分表 RepairScore
        /// </summary>
        [Label("所属评分表 RepairScore")]
        public static readonly IRefIdProperty RepairScoreIdProperty = P<RepairNormScore>.RegisterRefId(e => e.RepairScoreId, ReferenceType.Parent);
        /// <summary>
        /// 所属评分表 RepairScore
        /// </summary>
        public double RepairScoreId
        {
            // GetRefId returns an untyped id, which is cast to double to match the non-nullable
            // property type.
            get { return (double)GetRefId(RepairScoreIdProperty); }
            set { SetRefId(RepairScoreIdProperty, value); }
        }
        /// <summary>
        /// 所属评分表 RepairScore
        /// </summary>
        public static readonly RefEntityProperty<RepairScore> RepairScoreProperty = P<RepairNormScore>.RegisterRef(e => e.RepairScore, RepairScoreIdProperty);
        /// <summary>
        /// 所属评分表 RepairScore
        /// </summary>
        public RepairScore RepairScore
        {
            // Works through RepairScoreProperty, which is registered against
            // RepairScoreIdProperty, so the entity and the id above describe the same parent
            // sheet.
            get { return GetRefEntity(RepairScoreProperty); }
            set { SetRefEntity(RepairScoreProperty, value); }
        }

    }


	internal class RepairNormScoreConfig : EntityConfig<RepairNormScore>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("EMS_REPAIR_NORM_SCORE").MapAllProperties();
            // Sets the ExistProblem column to 2000 characters; this runs after MapAllProperties,
            // which creates the column mapping it adjusts.
            Meta.Property(RepairNormScore.ExistProblemProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
		}
	}
}
