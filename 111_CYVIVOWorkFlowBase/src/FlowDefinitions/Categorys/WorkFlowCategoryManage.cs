/*
 * Discovers workflow categories by scanning the application's modules for concrete
 * WorkFlowCategoryBase subclasses, creates one instance of each and caches them, then serves
 * lookups by name over that cache. Every public method fills the cache on first use through
 * GetCategoryList. Callers can list category names filtered by keyword, fetch a category's config
 * type name and JSON, or turn stored config JSON into display text.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys
{
    /// <summary>
    /// 工作流分类管理
    /// </summary>
    public class WorkFlowCategoryManage
    {
        /// <summary>
        /// This is null until the first scan. GetCategoryList rescans whenever it is null or empty,
        /// so if no categories are found, every call scans again.
        /// </summary>
        private List<WorkFlowCategoryBase> CategoryList { get; set; }

        /// <summary>
        /// 初始化分类实例
        /// </summary>
        protected void InitCategorys()
        {
            var categories = new List<WorkFlowCategoryBase>();
            foreach (var assembly in AppRuntime.GetAllModules())
            {
                foreach (Type type in assembly.Assembly.WithTypesHandler(AppRuntime.PlatformErrorHandler))
                {
                    // Only non-generic, non-abstract types that derive from, but are not,
                    // WorkFlowCategoryBase qualify.
                    if (!type.IsGenericTypeDefinition && typeof(WorkFlowCategoryBase).IsAssignableFrom(type) &&
                        !type.IsAbstract && type != typeof(WorkFlowCategoryBase))
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on
                        // each category type.
                        var category = Activator.CreateInstance(type) as WorkFlowCategoryBase;
                        if (null != category)
                        {
                            // Names must be unique across all modules. A duplicate throws, and
                            // since CategoryList is assigned only after the loop, the cache is
                            // left unchanged.
                            if (categories.Any(k => k.Name == category.Name))
                            {
                                throw new ValidationException("出现重复的工作流分类名称{0}".L10nFormat(category.Name));
                            }

                            categories.Add(category);
                        }
                    }
                }
            }
            CategoryList = categories;
        }

        /// <summary>
        /// 获取工作流分类
        /// </summary>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">关键词</param>
        /// <returns></returns>
        public EntityList<WorkFlowCategoryViewModel> FindCategoryList(PagingInfo pagingInfo = null, string keyword = null)
        {
            EntityList<WorkFlowCategoryViewModel> result = new EntityList<WorkFlowCategoryViewModel>();
            List<WorkFlowCategoryBase> categorys = GetCategoryList();
            if (categorys.IsNotEmpty())
            {
                foreach (var item in categorys)
                {
                    // A null or empty keyword keeps every category. Otherwise the name must
                    // contain the keyword, matched case-sensitively, so keyword "Pur" keeps
                    // "Purchase" but not "purchase".
                    if (!keyword.IsNotEmpty() || item.Name.Contains(keyword))
                    {
                        result.Add(new WorkFlowCategoryViewModel
                        {
                            Name = item.Name
                        });
                    }
                }
                if (pagingInfo != null)
                {
                    // TotalCount is set to the number of matches, and the full match list is
                    // returned.
                    pagingInfo.TotalCount = result.Count;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取工作流分类
        /// </summary>
        /// <returns></returns>
        private List<WorkFlowCategoryBase> GetCategoryList()
        {
            if (CategoryList.IsNullOrEmpty())
            {
                InitCategorys();
            }
            return CategoryList;
        }

        /// <summary>
        /// 获取工作流分类配置项
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns>返回工作流配置类型名称、配置项Json对象</returns>
        public object GetWorkFlowConfig(string categoryName)
        {
            var categorys = GetCategoryList();
            var currentCategory = categorys?.FirstOrDefault(p => p.Name == categoryName);
            if (currentCategory == null)
            {
                throw new ValidationException("找不到该名称对应的分类配置。".L10N());
            }
            // Returns the config's runtime type name and its ToConfigJson output.
            // GetConfigDisplayString later reads JSON back into that same type.
            return new { FullName = currentCategory.Config.GetType().FullName, Json = currentCategory.Config.ToConfigJson() };
        }

        /// <summary>
        /// 转化为配置展示字符串
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="dataJson"></param>
        /// <returns></returns>
        public virtual string GetConfigDisplayString(string categoryName, string dataJson)
        {
            var categorys = GetCategoryList();
            var currentCategory = categorys?.FirstOrDefault(p => p.Name == categoryName);
            // An unknown name returns null here, whereas GetWorkFlowConfig throws in the same
            // case.
            if (currentCategory == null)
            {
                return null;
            }
            // The JSON is read as the category's config type. If the result is not a
            // WorkFlowCategoryConfigBase, the cast gives null, and so does the method.
            var config = Newtonsoft.Json.JsonConvert.DeserializeObject(dataJson, currentCategory.Config.GetType()) as WorkFlowCategoryConfigBase;
            return config?.GetDisplayConfigStr();
        }


    }
}
