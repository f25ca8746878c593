/*
 * Serves the data queries behind the improvement experience library. It lists experiences with
 * optional filters and paging, and finds an experience by an exact defect and reason chain. It
 * also looks up quality categories, defects and measures by name, description or owner id, and
 * builds quality-category link rows for an experience. Lookups build a fresh query on each call
 * and return either the first match or null, or a list. ExperienceCriteria.Fetch routes its
 * searches through GetExperienceList, and ExperienceDataValid resolves import cell text through
 * GetItemCategorys and GetDefectDescription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Defects;
using CYVIVO.Items;

namespace CYVIVO.PDCA.Experiences
{
    /// <summary>
    /// 改善经验库Controller
    /// </summary>
    public partial class ExperienceController : DomainController
    {
        /// <summary>
        /// 经验质量小类属性集记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="array"></param>
        /// <returns></returns>
        public virtual EntityList<ExpQualityCategory> RecordQualityInfo(Experience entity, double[] array)
        {
            //删除原有质量小类信息
            entity.ExpCategoryList.Clear();
            //强制回写质量小类信息
            EntityList<ExpQualityCategory> categoryList = new EntityList<ExpQualityCategory>();
            // Example: array {3, 7} yields two new rows, both with ExperienceId = entity.Id and
            // with QualityCategoryId 3 and 7; duplicate ids give duplicate rows, an empty array
            // gives an empty list, and a null array throws at the foreach.
            foreach (var categoryId in array)
            {
                ExpQualityCategory quaCategory = new ExpQualityCategory();
                quaCategory.QualityCategoryId = categoryId;
                quaCategory.ExperienceId = entity.Id;
                categoryList.Add(quaCategory);
            }
            // The new rows are only returned; they are not added to entity.ExpCategoryList, which
            // was emptied above.
            return categoryList;
        }

        /// <summary>
        /// 根据条件获取改善经验库列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<Experience> GetExperienceList(ExperienceCriteria criteria = null, PagingInfo info = null)
        {
            IEntityQueryer<Experience> query = Query<Experience>();

            // Each set criterion adds another Where, so the conditions combine with AND. Example:
            // Reason "seal" with QualityType set keeps experiences of that type whose main reason
            // or any of the five follow-up reasons contains "seal". The quality category matches
            // when the experience's QualityCategory text contains the chosen category's Code,
            // while the defect must match by Code exactly.
            if (criteria != null)
            {
                //原因
                if (criteria.Reason.IsNotEmpty()) query.Where(p => p.MainReason.Contains(criteria.Reason)
                                                    || p.FirstReason.Contains(criteria.Reason)
                                                    || p.SecondReason.Contains(criteria.Reason)
                                                    || p.ThirdReason.Contains(criteria.Reason)
                                                    || p.FourthReason.Contains(criteria.Reason)
                                                    || p.FifthReason.Contains(criteria.Reason));
                //原因类别
                if (criteria.ReasonCategory.HasValue) query.Where(p => p.ReasonCategory == criteria.ReasonCategory);
                //问题等级
                if (criteria.DefectLevel.IsNotEmpty()) query.Where(p => p.Defect.DefectLevel.Contains(criteria.DefectLevel));
                //质量小类
                if (criteria.QualityCategory != null) query.Where(p => p.QualityCategory.Contains(criteria.QualityCategory.Code));
                //质量类型
                if (criteria.QualityType.HasValue) query.Where(p => p.QualityType == criteria.QualityType);
                //缺陷类型
                if (criteria.Defect != null) query.Where(p => p.Defect.Code == criteria.Defect.Code);
            }

            // When criteria is given, its own PagingInfo is used and the info argument is ignored;
            // view properties are eager-loaded with the page.
            return query.ToList(criteria != null ? criteria.PagingInfo : info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过原因查询一条信息
        /// </summary>
        /// <param name="defectid"></param>
        /// <param name="mainReason"></param>
        /// <param name="firstReason"></param>
        /// <param name="secondReason"></param>
        /// <param name="thirdReason"></param>
        /// <param name="fourthReason"></param>
        /// <param name="fifthReason"></param>
        /// <returns></returns>
        public virtual Experience GetExperienceAll(double defectid, string mainReason, string firstReason, string secondReason, string thirdReason, string fourthReason, string fifthReason)
        {
            // Exact equality on the defect id and all six reason levels; returns the first match,
            // or null when there is none.
            Experience experience = Query<Experience>().Where(p => p.DefectId == defectid
                                                                && p.MainReason == mainReason
                                                                && p.FirstReason == firstReason
                                                                && p.SecondReason == secondReason
                                                                && p.ThirdReason == thirdReason
                                                                && p.FourthReason == fourthReason
                                                                && p.FifthReason == fifthReason).FirstOrDefault();
            return experience;
        }

        /// <summary>
        /// 根据原因获取一条改善经验库记录，排除当前主键
        /// </summary>
        /// <param name="id"></param>
        /// <param name="defectid"></param>
        /// <param name="mainReason"></param>
        /// <param name="firstReason"></param>
        /// <param name="secondReason"></param>
        /// <param name="thirdReason"></param>
        /// <param name="fourthReason"></param>
        /// <param name="fifthReason"></param>
        /// <returns></returns>
        public virtual Experience GetExperienceAllExSelf(double id, double defectid, string mainReason, string firstReason, string secondReason, string thirdReason, string fourthReason, string fifthReason)
        {
            // Same match as GetExperienceAll, except that the record with the given id is excluded
            // so an edited record does not find itself.
            Experience experience = Query<Experience>().Where(p => p.Id != id
                                                                && p.DefectId == defectid
                                                                && p.MainReason == mainReason
                                                                && p.FirstReason == firstReason
                                                                && p.SecondReason == secondReason
                                                                && p.ThirdReason == thirdReason
                                                                && p.FourthReason == fourthReason
                                                                && p.FifthReason == fifthReason).FirstOrDefault();

            return experience;
        }

        /// <summary>
        /// 通主键查询一条改善经验库记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual Experience GetExperienceById(double id)
        {
            // Returns null when no record has this id.
            Experience experiences = Query<Experience>().Where(p => p.Id == id).FirstOrDefault();
            return experiences;
        }

        /// <summary>
        /// 根据名称获取质量小类
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual QualityCategory GetItemCategorys(string name)
        {
            // Exact name match; if several categories share the name, only the first is returned,
            // and null when none exists.
            QualityCategory itemCategory = Query<QualityCategory>().Where(p => p.Name == name).FirstOrDefault();
            return itemCategory;
        }

        /// <summary>
        /// 按给定分类的名称查询质量分类
        /// </summary>
        public virtual EntityList<QualityCategory> GetItemCategorys(QualityCategory category)
        {
            // A null category passes a null name into the filter instead of throwing; the result
            // lists every category whose name equals it.
            var name = category?.Name;
            return Query<QualityCategory>().Where(p => p.Name == name).ToList();
        }



        /// <summary>
        /// 根据描述获取缺陷描述
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public virtual Defect GetDefectDescription(string description)
        {
            // Exact description match, first hit or null; ExperienceDataValid uses it to turn
            // import text into a defect id.
            Defect defect = Query<Defect>().Where(p => p.Description == description).FirstOrDefault();
            return defect;
        }

        /// <summary>
        /// 根据经验库获取改善对策
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<Measures> GetMeasures(double id)
        {
            // All measures owned by the experience with this id, unpaged; an unknown id yields an
            // empty list.
            return Query<Measures>().Where(p => p.ExperienceId == id).ToList();
        }

        /// <summary>
        /// 根据经验库id和质量小类id判断质量小类是否存在
        /// </summary>
        /// <param name="experienceId"></param>
        /// <param name="qualityCategoryId"></param>
        /// <returns></returns>
        public virtual ExpQualityCategory GetExpQualityCategorys(double experienceId, double qualityCategoryId)
        {
            // Returns the link row for this experience and category pair, or null when the pair is
            // not linked.
            ExpQualityCategory expQua = Query<ExpQualityCategory>().Where(p => p.ExperienceId == experienceId && p.QualityCategoryId == qualityCategoryId).FirstOrDefault();
            return expQua;
        }

        /// <summary>
        /// 通过缺陷描述和质量类型加载经验库（有用于良品率导入）
        /// </summary>
        /// <param name="defectId"></param>
        /// <param name="qualityType"></param>
        /// <returns></returns>
        public virtual EntityList<Experience> GetExperienceByReason(double defectId, QualityType qualityType)
        {
            // Filters by defect id and quality type together and returns every match without
            // paging.
            IEntityQueryer<Experience> query = DB.Query<Experience>();

            return query.Where(p => p.DefectId == defectId && p.QualityType == qualityType).ToList();
        }

        /// <summary>
        /// 获取缺陷描述
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <param name="qualityType"></param>
        public virtual EntityList<Defect> GetDefects(PagingInfo pagingInfo, string keyword, QualityType qualityType)
        {
            // The quality type always filters the defects. A non-empty keyword also matches the
            // code or the description.
            IEntityQueryer<Defect> query = Query<Defect>();
            query.Where(p => p.QualityType == qualityType);
            if (keyword.IsNotEmpty()) query.Where(p => p.Code.Contains(keyword) || p.Description.Contains(keyword));
            // Results are paged by pagingInfo, and view properties are loaded eagerly.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Loads every quality category with no filter and no paging.
        /// </summary>
        public virtual EntityList<QualityCategory> GetAllQualityCategory()
        {
            return Query<QualityCategory>().ToList();
        }
    }
}
