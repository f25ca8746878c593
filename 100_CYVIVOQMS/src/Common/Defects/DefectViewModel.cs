/*
 * Reads defect code records and flattens each one into a DefectViewModel row for display.
 * DefectViewModelCriteria holds the filter, sort and paging fields. When the framework calls its
 * Fetch, it resolves DefectViewModelController from AppRuntime.Service and passes itself to
 * GetDefects. GetDefects gets an unexecuted query from GetDefectsQuery, which adds one equality
 * filter for each criterion that is set and then the caller's sort order. It then loads one page
 * and copies each Defect into a new row. The total count from the paging info is attached to the
 * returned list.
 */
using System;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Defects;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common.Defects;

namespace CYVIVO.QMS.Common.Defects
{
    /// <summary>
	/// 缺陷代码ViewModel实体视图对象
	/// </summary>
	[Label("缺陷代码"), Serializable, RootEntity]
    [ConditionQueryType(typeof(DefectViewModelCriteria))]
    public class DefectViewModel : ViewModel
    {
        [Label("缺陷数量")]
        public static readonly Property<int?> DefectQtyProperty = P<DefectViewModel>.Register(e => e.DefectQty);
        ///<summary>
        ///缺陷数量
        ///</summary>
        public int? DefectQty
        {
            get { return GetProperty(DefectQtyProperty); }
            set { SetProperty(DefectQtyProperty, value); }
        }
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<DefectViewModel>.Register(e => e.Code);
        ///<summary>
        ///编码
        ///</summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<DefectViewModel>.Register(e => e.Description);
        ///<summary>
        ///描述
        ///</summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("质量类型")]
        public static readonly Property<QualityType> QualityTypeProperty = P<DefectViewModel>.Register(e => e.QualityType);
        ///<summary>
        ///质量类型_BQ(0:不良缺陷;1:过杀缺陷)
        ///</summary>
        public QualityType QualityType
        {
            get { return GetProperty(QualityTypeProperty); }
            set { SetProperty(QualityTypeProperty, value); }
        }

        /// <summary>
        /// Holds the category id as a plain Double rather than as a reference property, so a row
        /// carries the id but no navigable DefectCategory entity.
        /// </summary>
        [Label("缺陷分类")]
        public static readonly Property<Double> DefectCategoryIdProperty = P<DefectViewModel>.Register(e => e.DefectCategoryId);
        ///<summary>
        ///缺陷分类
        ///</summary>
        public Double DefectCategoryId
        {
            get { return GetProperty(DefectCategoryIdProperty); }
            set { SetProperty(DefectCategoryIdProperty, value); }
        }

        [Label("分类编码")]
        public static readonly Property<string> CategoryCodeProperty = P<DefectViewModel>.Register(e => e.CategoryCode);
        /// <summary>
        /// 分类编码
        /// </summary>
        public string CategoryCode
        {
            get { return GetProperty(CategoryCodeProperty); }
            set { SetProperty(CategoryCodeProperty, value); }
        }

        /// <summary>
        /// GetDefects fills this from the Defect's DefectLevel, not from a property of the same
        /// name, so a rename on either side must be made in both places.
        /// </summary>
        [Label("缺陷等级")]
        public static readonly Property<string> DefectGradeNameProperty = P<DefectViewModel>.Register(e => e.DefectGradeName);
        ///<summary>
        ///缺陷等级
        ///</summary>
        public string DefectGradeName
        {
            get { return GetProperty(DefectGradeNameProperty); }
            set { SetProperty(DefectGradeNameProperty, value); }
        }

        [Label("严重度")]
        public static readonly Property<CYVIVO.Defects.Defects.DefectSeverity> DefectSeverityProperty = P<DefectViewModel>.Register(e => e.DefectSeverity);
        ///<summary>
        ///严重度
        ///</summary>
        public CYVIVO.Defects.Defects.DefectSeverity DefectSeverity
        {
            get { return GetProperty(DefectSeverityProperty); }
            set { SetProperty(DefectSeverityProperty, value); }
        }

        /// <summary>
        /// This has the same label as Description but holds a different value: GetDefects copies
        /// the Defect's CategoryDescription here and the Defect's own Description into Description.
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> CategoryDescriptionProperty = P<DefectViewModel>.Register(e => e.CategoryDescription);
        ///<summary>
        ///描述
        ///</summary>
        public string CategoryDescription
        {
            get { return GetProperty(CategoryDescriptionProperty); }
            set { SetProperty(CategoryDescriptionProperty, value); }
        }
    }

    /// <summary>
    /// Both methods are virtual, and GetDefects reaches GetDefectsQuery through a virtual call, so
    /// overriding the query also changes what GetDefects returns.
    /// </summary>
    public class DefectViewModelController : DomainController
    {

        /// <summary>
        /// 获取缺陷代码ViewModel实体
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<DefectViewModel> GetDefects(DefectViewModelCriteria criteria)
        {
            // The list is created before anything is loaded, so an empty page still returns an
            // empty list with its total count set, never null.
            EntityList<DefectViewModel> results = new EntityList<DefectViewModel>();

            // A null criteria throws ArgumentNullException inside GetDefectsQuery, before
            // criteria.PagingInfo is read on the next line.
            IEntityQueryer<CYVIVO.Defects.Defect> entities = GetDefectsQuery(criteria);
            // Loads only the page described by criteria.PagingInfo, with view properties eagerly
            // loaded alongside each Defect.
            EntityList<CYVIVO.Defects.Defect> defects = entities.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // The count is read from criteria.PagingInfo after the page has been loaded, and it is
            // set even when that page holds no rows.
            results.SetTotalCount(criteria.PagingInfo.TotalCount);

            // This check only skips the mapping loop; the empty results list with its total count
            // is still returned below.
            if (defects.Any())
            {
                defects.ForEach(p =>
                {
                    // The numeric Defect Id is written as text, so an Id of 1024 becomes "1024" on
                    // the row.
                    DefectViewModel item = new DefectViewModel
                    {
                        Id = p.Id.ToString(),
                        Code = p.Code, 
                        Description = p.Description, 
                        QualityType = p.QualityType, 
                        DefectCategoryId = p.DefectCategoryId,
                        CategoryCode = p.CategoryCode,
                        DefectGradeName = p.DefectLevel,
                        DefectSeverity = p.DefectSeverity,
                        CategoryDescription = p.CategoryDescription,
                    };
                    // Rows are added in the order of the loaded page, so any sort applied from
                    // criteria.OrderInfoList carries through to the result.
                    results.Add(item);
                });
            }
            return results;
        }

        /// <summary>
        /// Builds the query without running it. Each criterion that is set adds one equality
        /// filter, and a criterion left unset puts no limit on its field, so a criteria object with
        /// nothing set matches every Defect.
        /// </summary>
        public virtual IEntityQueryer<CYVIVO.Defects.Defect> GetDefectsQuery(DefectViewModelCriteria criteria)
        {
            if (criteria == null)
            {
                // The message is passed through L10N before it is placed in the exception.
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            }

            //按条件过滤
            IEntityQueryer<CYVIVO.Defects.Defect> query = Query<CYVIVO.Defects.Defect>();

            // Code and Description must match exactly, not by substring, so a Code of "D01" does
            // not match "D010". A null or empty string skips the filter.
            if (!criteria.Code.IsNullOrEmpty()) query.Where(p => p.Code == criteria.Code);
            if (!criteria.Description.IsNullOrEmpty()) query.Where(p => p.Description == criteria.Description);
            // Only a null value means "any". A value of 0 still filters, so DefectCategoryId 0
            // limits the results to category 0.
            if (criteria.QualityType.HasValue) query.Where(p => p.QualityType == criteria.QualityType);
            if (criteria.DefectCategoryId.HasValue) query.Where(p => p.DefectCategoryId == criteria.DefectCategoryId);
            // Grade is filtered by the Defect's DefectGradeId, while each row shows the Defect's
            // DefectLevel as the grade name.
            if (criteria.DefectGradeId.HasValue) query.Where(p => p.DefectGradeId == criteria.DefectGradeId);
            // Sorting is added only when the list is non-null and has at least one entry;
            // otherwise the rows come in the query's default order.
            if (criteria.OrderInfoList !=null && criteria.OrderInfoList.Count>0) query.OrderBy(criteria.OrderInfoList);
            return query;
        }
    }

    /// <summary>
    /// 缺陷代码ViewModel查询实体类
    /// </summary>
    [Label("缺陷代码ViewModel查询实体"), Serializable, QueryEntity()]    
    public class DefectViewModelCriteria : Criteria
    {
        //编码
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<DefectViewModelCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        //描述
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<DefectViewModelCriteria>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        //质量类型
        [Label("质量类型")]
        public static readonly Property<QualityType?> QualityTypeProperty = P<DefectViewModelCriteria>.Register(e => e.QualityType);
        public QualityType? QualityType
        {
            get { return GetProperty(QualityTypeProperty); }
            set { SetProperty(QualityTypeProperty, value); }
        }

        //缺陷分类
        [Label("缺陷分类")]
        public static readonly IRefIdProperty DefectCategoryIdProperty = P<DefectViewModelCriteria>.RegisterRefId(e => e.DefectCategoryId);
        /// <summary>
        /// This id is registered as a pair with DefectCategoryProperty below. GetDefectsQuery reads
        /// only the id, so a filter set through the entity must leave this id filled.
        /// </summary>
        public Double? DefectCategoryId
        {
            get { return (Double?)GetRefNullableId(DefectCategoryIdProperty); }
            set { SetRefNullableId(DefectCategoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Defects.DefectCategory> DefectCategoryProperty = P<DefectViewModelCriteria>.RegisterRef(e => e.DefectCategory, DefectCategoryIdProperty);
        public CYVIVO.Defects.DefectCategory DefectCategory
        {
            get { return GetRefEntity(DefectCategoryProperty); }
            set { SetRefEntity(DefectCategoryProperty, value); }
        }

        //缺陷等级
        [Label("缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty = P<DefectViewModelCriteria>.RegisterRefId(e => e.DefectGradeId);
        /// <summary>
        /// This id is paired with DefectGradeProperty below, and GetDefectsQuery compares it with
        /// each Defect's DefectGradeId.
        /// </summary>
        public Double? DefectGradeId
        {
            get { return (Double?)GetRefNullableId(DefectGradeIdProperty); }
            set { SetRefNullableId(DefectGradeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Defects.DefectGrade> DefectGradeProperty = P<DefectViewModelCriteria>.RegisterRef(e => e.DefectGrade, DefectGradeIdProperty);
        public CYVIVO.Defects.DefectGrade DefectGrade
        {
            get { return GetRefEntity(DefectGradeProperty); }
            set { SetRefEntity(DefectGradeProperty, value); }
        }

        /// <summary>
        /// Passes this criteria object to the controller, so its filters, OrderInfoList and
        /// PagingInfo decide which page is returned.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<DefectViewModelController>().GetDefects(this);
        }
    }
}
