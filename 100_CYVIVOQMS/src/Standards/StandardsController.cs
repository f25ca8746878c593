/*
 * Query and lookup operations for inspection standards: item standards, template (Model)
 * standards, quality-category standards, their detail rows and standard documents. Several lookups
 * first search for a given customer's enabled standards and, when Count finds none, rebuild the
 * query for standards without a customer. Highest-version lookups load the candidates and pick the
 * top one in memory by Version.getVersion(). The API entry points map an item to its quality
 * category through ItemController before calling the category queries. The import helpers match
 * imported rows to stored standards by key fields and key the results by the import StandardId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.StandardDocuments;
using CYVIVO.Tech.Processs;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Core.Processs;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Standards.Imports;
using Process = CYVIVO.Tech.Processs.Process;
using TechDataStatus = CYVIVO.Domain.State;

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Core.Inspections;
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using CYVIVO.EventMessages.QMS.InspectionStandards;
using CYVIVO.Event;
using CYVIVO.Core.Common;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// Holds no fields, so each method builds and runs its own queries and the methods can be
    /// called in any order.
    /// </summary>
    public class StandardsController : DomainController, IModelInspectionStandard
    {
        /// <summary>
        /// 查询物料检验标准
        /// </summary>
        /// <param name="queryInfo">查询InspStandardQueryInfo</param>
        /// <returns>返回集合</returns>
        [ApiService("查询物料检验标准")]
        [return: ApiReturn("返回物料检验标准信息集合. 参数类型: InspStandardInfoList")]
        public virtual InspStandardInfoList GetItemInspStandard(InspStandardQueryInfo queryInfo)
        {
            var result = new InspStandardInfoList();
            // A null version means every enabled, non-template version of the item's standard for
            // the requested type is returned, ordered by the stored Version string, highest first.
            var list = this.GetItemInspStandards(queryInfo.InspType, queryInfo.ItemId, null);
            var infoList = new List<InspStandardInfo>();
            // Only Id, Name and Version are copied into the API model; an item with no matching
            // standard gives an empty list, not an error.
            foreach (var item in list)
            {
                var info = new InspStandardInfo
                {
                    Id = item.Id,
                    Name = item.Name,
                    Version = item.Version
                };
                infoList.Add(info);
            }
            result.InspStandardList = infoList;
            return result;
        }

        /// <summary>
        /// 查询分类检验标准
        /// </summary>
        /// <param name="queryInfo">查询InspStandardQueryInfo</param>
        /// <returns>返回集合</returns>
        [ApiService("查询分类检验标准")]
        [return: ApiReturn("返回分类检验标准信息集合. 参数类型: InspStandardInfoList")]
        public virtual InspStandardInfoList GetCategoryInspStandard(InspStandardQueryInfo queryInfo)
        {
            var result = new InspStandardInfoList();

            EntityList<CategoryInspectionStandard> list = null;
            var serviceResolver = AppRuntime.Service;
            // Category standards belong to quality categories rather than items, so the item is
            // first mapped to its quality category through ItemController.
            var qualityCategory = serviceResolver.Resolve<CYVIVO.Items.ItemController>().GetQualityCategory(queryInfo.ItemId, CategoryType.QualityCategory);
            // When the item has no quality category the call stops with a validation exception
            // instead of returning an empty list; ItemCategoryId.Value requires the found category
            // to carry an id.
            if (qualityCategory != null)
                list = this.GetCategoryInspStandards(qualityCategory.ItemCategoryId.Value, queryInfo.InspType);
            else
            {
                throw new CYVIVO.Domain.Validation.ValidationException("该物料未维护质量分类。");
            }

            var infoList = new List<InspStandardInfo>();
            // As with item standards, only Id, Name and Version reach the caller.
            foreach (var item in list)
            {
                var info = new InspStandardInfo
                {
                    Id = item.Id,
                    Name = item.Name,
                    Version = item.Version
                };
                infoList.Add(info);
            }
            result.InspStandardList = infoList;
            return result;
        }

        /// <summary>
        /// 查询分类检验标准
        /// </summary>
        /// <param name="type">检验类型</param>
        /// <param name="categoryId">质量分类Id</param>
        /// <param name="version">版本</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>返回单个对象</returns>
        public virtual EntityList<CategoryInspectionStandard> GetCategoryInspStandards(double categoryId, InspectionType? type = null, string version = null, PagingInfo pagingInfo = null)
        {
            // The category id is the only required filter; inspection type and version are added
            // only when supplied, and then enabled state and descending version order are set on
            // q.
            var q = this.Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == categoryId);
            if (type.HasValue)
                q.Where(p => (int?)p.InspectionType == (int?)type);
            if (!version.IsNullOrEmpty())
                q.Where(p => p.Version == version);
            q.Where(p => (int)p.State == (int)TechDataStatus.Enabled).OrderByDescending(p => p.Version);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return q.ToList(null, loadOptions);
        }

        /// <summary>
        /// 根据客户查询分类检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="qualityCategoryId">质量分类Id</param>
        /// <param name="version">版本</param>
        /// <param name="customerId">客户Id</param>
        /// <returns></returns>
        public virtual EntityList<CategoryInspectionStandard> GetCategoryStandardsByCustomer(InspectionType inspectionType, double qualityCategoryId, string version, double? customerId)
        {
            // First attempt: enabled standards of this type and category whose CustomerId equals
            // customerId.
            var q = Query<CategoryInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.QualityCategoryId == qualityCategoryId
                                                     && p.State == TechDataStatus.Enabled && p.CustomerId == customerId);
            // Fallback when a customer was given and matched nothing, e.g. customer 7 has no
            // enabled IQC standard for category 3: the query is rebuilt for standards with
            // CustomerId null. Count costs one extra database query.
            if (customerId.HasValue && this.Count(q) <= 0)
            {
                q = Query<CategoryInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.QualityCategoryId == qualityCategoryId
                                                      && p.State == TechDataStatus.Enabled && p.CustomerId == null);
            }
            // The version filter is added only for a non-empty version, on top of whichever query
            // survived the fallback.
            if (version.IsNotEmpty())
                q.Where(p => p.Version == version).OrderByDescending(p => p.Version);
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return q.ToList(null, loadOptions);
        }

        /// <summary>
        /// 获取物料的质量分类
        /// </summary>
        /// <param name="standard"></param>
        /// <returns></returns>
        public virtual CategoryInspectionStandard GetQualityCategory(ItemInspectionStandard standard)
        {
            if (standard == null)
                return null;
            // Reloads the standard by Id, so ItemId and InspectionType come from stored data and
            // not from the passed instance; InspectionType.Value later requires the type to be
            // set.
            var result = RF.GetById<ItemInspectionStandard>(standard.Id);
            if (result.ItemId == null)
                return null;
            var qualityCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(result.ItemId.Value, CategoryType.QualityCategory);
            // A standard without an item, an item without a quality category, or a category
            // without its ItemCategory reference all give null rather than an error.
            if (qualityCategory == null || qualityCategory.ItemCategory == null)
                return null;
            var doc = this.GetHighestCategoryVersionDoc(qualityCategory.ItemCategoryId.Value, result.InspectionType.Value);
            return doc;
        }

        /// <summary>
        /// 获取最高版本的分类检验标准
        /// </summary>
        /// <param name="qualityCategoryId">质量分类Id</param>
        /// <param name="inspectionType">检验类型</param>
        /// <returns>分类检验标准</returns>
        public virtual CategoryInspectionStandard GetHighestCategoryVersionDoc(double qualityCategoryId, InspectionType inspectionType, double? customerId = null)
        {
            // Same customer-first lookup as GetCategoryStandardsByCustomer, but it returns only
            // the single highest version.
            var q = this.Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == qualityCategoryId && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled
                                                     && p.CustomerId == customerId);
            if (customerId.HasValue && this.Count(q) <= 0)
            {
                q = this.Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == qualityCategoryId && p.InspectionType == inspectionType
                                                          && p.State == TechDataStatus.Enabled && p.CustomerId == null);
            }
            // Candidates are loaded, then sorted in memory by getVersion() of the Version string,
            // so the order comes from getVersion and not from the database's string comparison;
            // with no candidates the result is null.
            var list = q.ToList(null).OrderByDescending(p => p.Version.getVersion());
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 获取物料所属品类的检验标准最高版本
        /// </summary>
        public virtual CategoryInspectionStandard ItemGetHighestCategoryVersionDoc(double qualityCategoryId, InspectionType inspectionType, Item item, double? customerId = null, bool isFinInsp = false)
        {
            // Only the category, type and customer are passed on, so item and isFinInsp do not
            // change the result.
            return this.GetHighestCategoryVersionDoc(qualityCategoryId, inspectionType, customerId);
        }

        /// <summary>
        /// 分类检验标准使用验证
        /// </summary>
        /// <param name="qualityId">质量分类ID</param>
        /// <returns>EntityList<CategoryInspectionStandard></returns>
        public virtual EntityList<CategoryInspectionStandard> CategoryInspectionStandardHasQuality(double qualityId)
        {
            // Matches on category alone, with no state or type filter; a non-empty result means at
            // least one standard refers to the category.
            return Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == qualityId).ToList();
        }

        /// <summary>
        /// 获取分类检验明细
        /// </summary>
        /// <param name="samplingStepId">取样规则id</param>
        /// <returns>分类检验明细</returns>
        public virtual EntityList<CategoryInspectionDetail> GetCategoryInspectionDetails(double samplingStepId)
        {
            var details = Query<CategoryInspectionDetail>().Where(p => p.SamplingStepId == samplingStepId).ToList();
            return details;
        }


        /// <summary>
        /// 是否存在相同物料检验标准项目
        /// </summary>
        /// <param name="detail">检验标准明细</param>
        /// <returns>是否存在bool</returns>
        public virtual bool HasSameItem(ItemInspectionStandardDetail detail)
        {
            // A detail counts as a duplicate when another detail (a different Id) of the same
            // standard has the same Category, ProcessId, InspectionModeId, Name and IsAustralia.
            // Excluding its own Id lets a saved detail be checked again without finding itself.
            var q = this.Query<ItemInspectionStandardDetail>()
                       .Where(p => p.Id != detail.Id && p.ItemInspectionId == detail.ItemInspectionId && p.Category == detail.Category && p.ProcessId == detail.ProcessId
                                && p.InspectionModeId == detail.InspectionModeId && p.Name == detail.Name && p.IsAustralia == detail.IsAustralia);
            // UacCustomer splits the details into two groups: true matches only true, while false
            // and null count as the same group. Example: a detail with UacCustomer null is a
            // duplicate of an otherwise equal detail with false, but not of one with true.
            if (detail.UacCustomer == true)
            {
                q.Where(p => p.UacCustomer == true);
            }
            else
            {
                q.Where(p => p.UacCustomer == false || p.UacCustomer == null);
            }

            return q.Count() > 0;
        }

        /// <summary>
        /// 是否存在相同模板检验标准项目
        /// </summary>
        /// <param name="detail">检验标准明细</param>
        /// <returns>是否存在bool</returns>
        public virtual bool HasSameItem(ModelInspectionStandardDetail detail)
        {
            // Same duplicate rule as the item overload, applied to template standard details.
            var q = this.Query<ModelInspectionStandardDetail>()
                       .Where(p => p.Id != detail.Id && p.ItemInspectionId == detail.ItemInspectionId && p.Category == detail.Category && p.ProcessId == detail.ProcessId
                                && p.InspectionModeId == detail.InspectionModeId && p.Name == detail.Name && p.IsAustralia == detail.IsAustralia);
            if (detail.UacCustomer == true)
            {
                q.Where(p => p.UacCustomer == true);
            }
            else
            {
                q.Where(p => p.UacCustomer == false || p.UacCustomer == null);
            }

            return q.Count() > 0;
        }

        /// <summary>
        /// 物料检验标准项目名称在分类检验标准中是否存在
        /// </summary>
        /// <param name="standardDeatail">检验标准明细</param>
        /// <returns>是否存在bool</returns>
        public virtual bool HasSameInspItemName(ItemInspectionStandardDetail standardDeatail)
        {
            if (standardDeatail == null)
            {
                // A null detail is a caller error; a detail without a header, item or quality
                // category is simply reported as not existing.
                throw new ArgumentException("参数：物料检验标准项目不能为空");
            }
            if (standardDeatail.ItemInspection == null)
                return false;
            if (standardDeatail.ItemInspection.ItemId == null)
                return false;
            var qualityCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(standardDeatail.ItemInspection.ItemId.Value, CategoryType.QualityCategory);
            if (qualityCategory == null || qualityCategory.ItemCategory == null)
                return false;
            // Passes a null version, so a name found in any enabled category standard of the
            // item's quality category and inspection type counts as existing.
            bool isExist = this.ExistDetailNameInCategoryStandards(standardDeatail.ItemInspection.InspectionType.Value, qualityCategory.ItemCategoryId.Value, null, standardDeatail.Name);
            return isExist;
        }

        /// <summary>
        /// 质量分类下，是否存在指定版本、项目名称的检验项目
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="qualityCategoryId">质量分类ID</param>
        /// <param name="version">检验标准版本</param>
        /// <param name="detailName">检验项目名称</param>
        /// <returns>是否存在</returns>
        public virtual bool ExistDetailNameInCategoryStandards(InspectionType inspectionType, double qualityCategoryId, string version, string detailName)
        {
            // The detail name sits in the join condition, so a standard matches only when one of
            // its CategoryInspectionDetail rows has exactly detailName; the state, category and
            // type filters apply to the standard.
            var query = this.Query<CategoryInspectionStandard>()
                                .Join<CategoryInspectionDetail>((s, d) => s.Id == d.CategoryInspectionId && d.Name == detailName)
                                .Where(p => p.QualityCategoryId == qualityCategoryId
                                        && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled);

            if (version.IsNotEmpty())
                query.Where(p => p.Version == version).OrderByDescending(p => p.Version);
            // The result only needs to know whether a match exists, so Count > 0 is used instead
            // of loading rows.
            return query.Count() > 0;
        }

        /// <summary>
        /// 根据客户查询分类检验标准
        /// </summary>
        /// <param name="type">检验类型</param>
        /// <param name="categoryId">质量分类Id</param>
        /// <param name="version">检验版本</param>
        /// <param name="customId">客户Id</param>
        /// <param name="cisid">排除的分类检验标准Id</param>
        /// <returns>分类检验标准</returns>
        public virtual CategoryInspectionStandard GetCategoryInspStandardByCustomerId(InspectionType type, double categoryId, string version, double? customId = null, double cisid = 0d)
        {
            // Matches an exact version and leaves out the standard whose Id is cisid, so an edited
            // standard does not match itself.
            var q = Query<CategoryInspectionStandard>().Where(p => p.InspectionType == type && p.QualityCategoryId == categoryId
                                                     && p.Version == version && p.Id != cisid && p.State == TechDataStatus.Enabled);
            var list = q.ToList(null);
            // The customer's own standard is preferred, and otherwise the one without a customer.
            // Example: rows for customer 5 and for no customer, customId 7: nothing matches 7, so
            // the customer-less row is returned; with customId 5 the customer 5 row wins.
            if (list.Any(p => p.CustomerId == customId))
            {
                return list.FirstOrDefault(p => p.CustomerId == customId);
            }
            else
            {
                return list.FirstOrDefault(p => p.CustomerId == null);
            }
        }

        /// <summary>
        /// 根据分类检验标准名称查询标准
        /// </summary>
        /// <param name="nameList">名称集合</param>
        /// <returns>分类检验标准</returns>
        public virtual List<CategoryInspectionStandard> GetCategoryInspectionStandardsByNames(List<string> nameList)
        {
            // SplitContains hands the callback a names list; each call loads standards whose Name
            // is in it, and the combined result becomes one List.
            return nameList.SplitContains(names =>
            {
                var q = this.Query<CategoryInspectionStandard>().Where(p => names.Contains(p.Name));
                return q.ToList(null);
            }).ToList();
        }

        /// <summary>
        /// 获取检验标准明细
        /// </summary>
        /// <param name="samplingStepId">取样规则id</param>
        /// <returns>检验标准明细</returns>
        public virtual EntityList<ItemInspectionStandardDetail> GetInspectionStandardDetails(double samplingStepId)
        {
            var details = Query<ItemInspectionStandardDetail>().Where(p => p.SamplingStepId == samplingStepId).ToList();
            return details;
        }

        /// <summary>
        /// 获取检验标准明细
        /// </summary>
        /// <returns>检验标准明细</returns>
        public virtual EntityList<ItemInspectionStandardDetail> GetItemInspectionStandardDetails(PagingInfo paging, double inspectionId)
        {
            // All detail rows of one standard; when paging is set, ToList returns only the
            // requested page.
            var q = this.Query<ItemInspectionStandardDetail>()
                        .Where(p => p.ItemInspectionId == inspectionId);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return q.ToList(paging, loadOptions);
        }

        /// <summary>
        /// 根据物料、工艺、检验类、模板获取检验标准项目
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="modelName">模板名称</param>
        /// <param name="processId">工艺ID</param>
        /// <param name="inspectionType">检验类型</param>
        /// <returns>检验标准明细</returns>
        public virtual EntityList<ItemInspectionStandardDetail> GetItemInspectionStandardDetails(double itemId, string modelName, double processId, InspectionType inspectionType)
        {
            // Filters through navigation properties: the header's item and inspection type, the
            // inspection mode's Name equal to modelName, and the detail's own ProcessId. There is
            // no State filter, so details of disabled standards are included.
            var query = this.Query<ItemInspectionStandardDetail>()
                            .Where(p => p.ItemInspection.ItemId == itemId)
                            .Where(p => p.ItemInspection.InspectionType == inspectionType)
                            .Where(p => p.InspectionMode.Name == modelName)
                            .Where(p => p.ProcessId == processId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 物料检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="version">检验版本</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>检验标准</returns>
        public virtual EntityList<ItemInspectionStandard> GetItemInspStandards(InspectionType inspectionType, double itemId, string version, PagingInfo pagingInfo = null)
        {
            // Model == null picks item standards, as opposed to template standards stored in the
            // same entity with a Model value.
            var q = this.Query<ItemInspectionStandard>()
                        .Where(p => p.InspectionType == inspectionType && p.ItemId == itemId && p.State == TechDataStatus.Enabled && p.Model == null);
            if (!version.IsNullOrEmpty())
                q.Where(p => p.Version == version);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();

            // Sorted on the stored Version string, not by getVersion; pagingInfo limits the page
            // when given.
            return q.OrderByDescending(p => p.Version).ToList(pagingInfo, loadOptions);
        }

        /// <summary>
        /// 模板检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="model">模板</param>
        /// <param name="version">检验版本</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>检验标准</returns>
        public virtual EntityList<ItemInspectionStandard> GetItemInspStandards(InspectionType inspectionType, string model, string version, PagingInfo pagingInfo = null)
        {
            // Model != null restricts the query to template standards; an empty model argument
            // leaves every template of the type in the result.
            var q = this.Query<ItemInspectionStandard>()
                        .Where(p => p.InspectionType == inspectionType && p.Model != null && p.State == TechDataStatus.Enabled);
            if (model.IsNotEmpty())
                q.Where(p => p.Model == model);
            if (!version.IsNullOrEmpty())
                q.Where(p => p.Version == version);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();

            return q.OrderByDescending(p => p.Version).ToList(pagingInfo, loadOptions);
        }

        /// <summary>
        /// 根据客户查询物料检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="customerId">客户Id</param>
        /// <param name="pagingInfo">分页</param>
        /// <param name="version">检验标准版本</param>
        /// <param name="model">模板</param>
        /// <returns>物料检验标准</returns>
        public virtual EntityList<ItemInspectionStandard> GetItemStandardsByCustomer(InspectionType inspectionType, double? itemId, double? customerId, PagingInfo pagingInfo, string version = null, string model = null)
        {
            // itemId and model are compared as given, so a null model selects standards with no
            // model; the customer-first rule is the same as for category standards.
            var q = Query<ItemInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.ItemId == itemId && p.State == TechDataStatus.Enabled
                                                     && p.CustomerId == customerId && p.Model == model);
            // Example: customer 12 has no enabled standard for this item and type, so the shared
            // standards with CustomerId null are queried instead.
            if (customerId.HasValue && this.Count(q) <= 0)
            {
                q = Query<ItemInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.ItemId == itemId
                                                      && p.State == TechDataStatus.Enabled && p.CustomerId == null && p.Model == model);
            }
            if (version.IsNotEmpty())
                q.Where(p => p.Version == version);
            // Descending order by the stored Version string is set after the optional version
            // filter and before paging.
            q.OrderByDescending(p => p.Version);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return q.ToList(pagingInfo, loadOptions);
        }

        /// <summary>
        /// 获取最新的物料检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="customerId">客户ID</param>
        /// <param name="model">模板</param>
        /// <returns>物料检验标准</returns>
        public virtual ItemInspectionStandard GetLastestItemInspStandard(InspectionType inspectionType, double? itemId, double? customerId, string model = null)
        {
            // No State filter, unlike the highest-version lookups, so disabled standards also
            // count when the latest version is chosen with getVersion.
            var q = Query<ItemInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.ItemId == itemId
                                                     && p.CustomerId == customerId && p.Model == model);
            var list = q.ToList(null).OrderByDescending(p => p.Version.getVersion());
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 获取最新的物料模板检验标准
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="model">模板</param>
        /// <returns>物料模板检验标准</returns>
        public virtual ModelInspectionStandard GetLastestModelInspStandard(InspectionType inspectionType, string model)
        {
            // Like the item overload: latest template standard for the type and model, whatever
            // its state or customer.
            var q = Query<ModelInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.Model == model);
            var list = q.ToList(null).OrderByDescending(p => p.Version.getVersion());
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 验证物料检验标准使用情况
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>物料检验标准</returns>
        public virtual EntityList<ItemInspectionStandard> ItemInspectionStandardHasItem(double itemId)
        {
            // All standards of the item in any state; a non-empty result means the item is
            // referenced by a standard.
            return Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// 获取物料检验标准的最高版本（成品检验调用；按物料、检验类型、客户取）
        /// </summary>
        public virtual ItemInspectionStandard GetHighestVersionDoc(double itemId, InspectionType inspectionType, double? customerId, bool isFinInsp)
        {
            // The string cast makes the call bind to the six-parameter overload, with uacCustomer
            // false and isAustralia false.
            return this.GetHighestVersionDoc(itemId, inspectionType, customerId, (string)null);
        }

        /// <summary>
        /// 获取物料检验标准文件单据的最高版本
        /// </summary>
        /// <param name="itemId">料Id</param>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="customerId">客户Id</param>
        /// <param name="model">检验模板</param>
        /// <returns>返回最高版本</returns>
        public virtual ItemInspectionStandard GetHighestVersionDoc(double itemId, InspectionType inspectionType, double? customerId = null, string model = null, bool? uacCustomer = false, bool isAustralia = false)
        {
            // Step one: enabled, non-template standards of the item, type and exact customer.
            var q = Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId && p.Model == null && p.InspectionType == inspectionType
                                                     && p.State == TechDataStatus.Enabled && p.CustomerId == customerId);
            // When uacCustomer is true, only standards with at least one UacCustomer detail
            // qualify in step one; otherwise, when isAustralia is true, only those with an
            // IsAustralia detail. These detail conditions apply only to this first query.
            if (uacCustomer != null && uacCustomer == true)
            {
                q.LeftJoin<ItemInspectionStandardDetail>((x, y) => x.Id == y.ItemInspectionId).Where<ItemInspectionStandardDetail>((x, y) => y.UacCustomer == true);
            }
            else if (isAustralia)
            {
                q.LeftJoin<ItemInspectionStandardDetail>((x, y) => x.Id == y.ItemInspectionId).Where<ItemInspectionStandardDetail>((x, y) => y.IsAustralia == true);
            }
            // Step two, when a customer was given and step one found nothing: standards without a
            // customer. For IQC the Model == null condition is dropped, so customer-less template
            // rows of the type can qualify too.
            if (customerId.HasValue && this.Count(q) <= 0)
            {
                if (inspectionType != InspectionType.IQC)
                {
                    q = Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId && p.Model == null && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled && p.CustomerId == null);
                }
                else
                {
                    q = Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled && p.CustomerId == null);
                }
            }
            // Step three, when the current query still finds nothing: any enabled non-template
            // standard of the item and type, whatever its customer. Example: item 10, customer 5,
            // FQC, and the only standard belongs to customer 8: steps one and two find nothing,
            // and customer 8's standard is returned.
            if (this.Count(q) <= 0)
            {
                q = Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId && p.Model == null && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled);
            }
            // The highest getVersion among the surviving candidates wins; null when even step
            // three is empty.
            var list = q.ToList(null).OrderByDescending(p => p.Version.getVersion());
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 获取模板检验标准文件单据的最高版本
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="model">检验模板</param>
        /// <param name="customerId">客户Id</param>
        /// <returns>返回最高版本</returns>
        public virtual ModelInspectionStandard GetModelVersionDoc(InspectionType inspectionType, double? customerId = null, string model = null, bool? uacCustomer = false, bool isAustralia = false)
        {
            // Unlike the item lookup, model and customer filters are optional: an empty model or
            // null customer leaves them out.
            var q = Query<ModelInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled);

            if (model.IsNotEmpty())
                q = q.Where(p => p.Model == model);
            if (customerId.HasValue)
            {
                q = q.Where(p => p.CustomerId == customerId);
            }
            // The detail filters on UacCustomer or IsAustralia are added only to this first query,
            // with uacCustomer taking precedence.
            if (uacCustomer != null && uacCustomer == true)
            {
                q.LeftJoin<ModelInspectionStandardDetail>((x, y) => x.Id == y.ItemInspectionId).Where<ModelInspectionStandardDetail>((x, y) => y.UacCustomer == true);
            }
            else if (isAustralia)
            {
                q.LeftJoin<ModelInspectionStandardDetail>((x, y) => x.Id == y.ItemInspectionId).Where<ModelInspectionStandardDetail>((x, y) => y.IsAustralia == true);
            }
            // Customer fallback: for types other than FQC only customer-less templates of the
            // model qualify, while FQC accepts any customer. Here Model == model is applied even
            // when model is empty.
            if (customerId.HasValue && this.Count(q) <= 0)
            {
                if (inspectionType != InspectionType.FQC)
                {
                    q = Query<ModelInspectionStandard>().Where(p => p.Model == model && p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled
                                                         && p.CustomerId == null);
                }
                else
                {
                    q = Query<ModelInspectionStandard>().Where(p => p.Model == model && p.InspectionType == inspectionType
                                                         && p.State == TechDataStatus.Enabled);
                }
            }
            // Final fallback: every enabled template of the type, narrowed to the model only when
            // one was given.
            if (this.Count(q) <= 0)
            {
                q = Query<ModelInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.State == TechDataStatus.Enabled);
                if (model.IsNotEmpty())
                    q = q.Where(p => p.Model == model);
            }
            // Loaded and sorted in memory by getVersion(); null when nothing matched.
            var modelStandards = q.ToList(null);
            return modelStandards.OrderByDescending(p => p.Version.getVersion()).FirstOrDefault();
        }

        /// <summary>
        /// 统计是否有相同的物料检验标准
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="version">检验标准版本</param>
        /// <param name="customId">客户ID</param>
        /// <returns>物料检验标准</returns>
        public virtual ItemInspectionStandard CountStandard(InspectionType inspectionType, double itemId, string version, double? customId = null)
        {
            // Exact version of one item and type among enabled standards, in any Model state.
            var q = Query<ItemInspectionStandard>().Where(p => p.InspectionType == inspectionType && p.ItemId == itemId
                                                     && p.Version == version && p.State == TechDataStatus.Enabled);
            var list = q.ToList(null);
            // Prefers the requested customer's standard, and otherwise the customer-less one; null
            // when neither exists.
            if (list.Any(p => p.CustomerId == customId))
            {
                return list.FirstOrDefault(p => p.CustomerId == customId);
            }
            else
            {
                return list.FirstOrDefault(p => p.CustomerId == null);
            }
        }

        /// <summary>
        /// 物料检验查询
        /// </summary>
        /// <param name="nameList">名称集合</param>
        /// <returns>物料检验标准</returns>
        public virtual List<ItemInspectionStandard> GetItemInspectionStandardsByNames(List<string> nameList)
        {
            // Same batched name lookup as for category standards, here for item standards in any
            // state.
            return nameList.SplitContains(names =>
            {
                var q = this.Query<ItemInspectionStandard>().Where(p => names.Contains(p.Name));
                return q.ToList(null);
            }).ToList();
        }


        /// <summary>
        /// 查询物料检验标准
        /// </summary>
        /// <param name="criteria">物料检验标准没和查询条件</param>
        /// <returns>返回单个对象</returns>
        public virtual EntityList<ItemInspectionStandard> GetItemInspectionStandards(ItemInspectionStandardCriteria criteria)
        {
            // Base filter: item standards only (no Model) with a positive ItemId; each criterion
            // below is added only when set, and name, model and item code match as substrings.
            var q = this.Query<ItemInspectionStandard>().Where(p => p.Model == null && p.ItemId > 0);
            if (criteria.Name.IsNotEmpty())
                q.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.CustomerId != null)
                q.Where(p => p.CustomerId == criteria.CustomerId);
            if (criteria.Model.IsNotEmpty())
                q.Where(p => p.Model.Contains(criteria.Model));
            if (criteria.InspectionType != null)
                q.Where(p => (int?)p.InspectionType == (int?)criteria.InspectionType);
            if (criteria.State != null)
                q.Where(p => p.State == criteria.State);
            if (criteria.ItemCode.IsNotEmpty())
                q.Where(p => p.Item.Code.Contains(criteria.ItemCode));

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Paging comes from the criteria, so callers control page size and number.
            return q.ToList(criteria.PagingInfo, loadOptions);
        }

        /// <summary>
        /// 查询物料检验模板标准
        /// </summary>
        /// <param name="criteria">物料检验模板标准没和查询条件</param>
        /// <returns>返回单个对象</returns>
        public virtual EntityList<ModelInspectionStandard> GetModelInspectionStandards(ModelInspectionStandardCriteria criteria)
        {
            // Template standards only; the optional filters work as in the item criteria query.
            var q = this.Query<ModelInspectionStandard>().Where(p => p.Model != null);
            if (criteria.Name.IsNotEmpty())
                q.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.CustomerId != null)
                q.Where(p => p.CustomerId == criteria.CustomerId);
            if (criteria.Model.IsNotEmpty())
                q.Where(p => p.Model.Contains(criteria.Model));
            if (criteria.InspectionType != null)
                q.Where(p => (int?)p.InspectionType == (int?)criteria.InspectionType);
            if (criteria.State != null)
                q.Where(p => p.State == criteria.State);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return q.ToList(criteria.PagingInfo, loadOptions);
        }

        /// <summary>
        /// 通过模板获取存在关系的
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public List<ModelInspStdModel> GetIsModelInspStdExist(List<string> models)
        {
            // Table and column names come from the entity metadata instead of literals, so the SQL
            // text follows the mapping of ModelInspectionStandardDetail and Process.
            var modelMeta = ((RepositoryBase)RepositoryFactory.Find<ModelInspectionStandardDetail>()).EntityMeta;
            var processMeta = ((RepositoryBase)RepositoryFactory.Find<Process>()).EntityMeta;
            var itemInspectionIdColumn = modelMeta.Property(ModelInspectionStandardDetail.ItemInspectionIdProperty).ColumnMeta.ColumnName;
            var processIdColumn = modelMeta.Property(ModelInspectionStandardDetail.ProcessIdProperty).ColumnMeta.ColumnName;
            var processPrimaryNameColumn = processMeta.Property(Process.PrimaryNameProperty).ColumnMeta.ColumnName;
            // The fragment is an EXISTS test for a template row m: some detail of m with a
            // non-null process, joined to a process whose primary-name column equals 0, with both
            // rows in the current inventory organization and not phantom.
            var existsSql = new FormattedSql(string.Format(@"EXISTS (SELECT 1 
                                                                FROM {0} AS d
                                                          INNER JOIN {1} AS p ON d.{2} = p.ID AND p.INV_ORG_ID = {3} AND p.IS_PHANTOM = 0
                                                               WHERE d.{4} = m.ID AND d.{5} IS NOT NULL 
                                                                 AND p.{6} = {7} 
                                                                 AND d.INV_ORG_ID = {8} AND d.IS_PHANTOM = 0)",
                                                              modelMeta.TableMeta.TableName,
                                                              processMeta.TableMeta.TableName, processIdColumn,
                                                              AppRuntime.InvOrg, itemInspectionIdColumn, processIdColumn,
                                                              processPrimaryNameColumn, 0, AppRuntime.InvOrg));

            // Loads every ModelInspectionStandard, in any state, whose Model is among the
            // requested models, gathered through SplitContains.
            var entityList = models.SplitContains(matchedModels => Query<ModelInspectionStandard>()
                  .Where(p => matchedModels.Contains(p.Model))
                  .ToList());
            var result = new List<ModelInspStdModel>();
            // One result per input model in input order, so duplicate inputs give duplicate
            // entries; IsExist is true when any loaded standard has exactly that Model.
            foreach (var model in models)
            {
                result.Add(new ModelInspStdModel
                {
                    Model = model,
                    IsExist = entityList.FirstOrDefault(p => p.Model == model) != null
                });
            }
            return result;
        }

        /// <summary>
        /// Maps each imported item standard row to an existing stored standard, keyed by the row's
        /// StandardId; rows without a match are left out.
        /// </summary>
        public virtual Dictionary<string, ItemInspectionStandard> GetItemInspStandardDic(List<ImportInspStandardModel> stdList)
        {
            var dic = new Dictionary<string, ItemInspectionStandard>();
            if (stdList.IsNullOrEmpty())
                return dic;
            var itemInspStdList = stdList.SplitContains(istdList =>
            {
                // Null rows and rows without an inspection type are skipped for the type filter;
                // the remaining filter lists are distinct values from the batch.
                var inspectionTypes = istdList.Where(p => p != null).Select(t => t?.InspectionType).ToList();
                if (inspectionTypes.Count > 0)
                    inspectionTypes = inspectionTypes.Where(p => p.HasValue).Distinct().ToList();
                var itemIds = istdList.Where(p => p.ItemId > 0).Select(t => t.ItemId).Distinct().ToList();
                var names = istdList.Select(t => t.Name).Distinct().ToList();
                var versions = istdList.Select(t => t.Version).Distinct().ToList();
                var models = istdList.Where(p => !p.Model.IsNullOrEmpty()).Select(t => t.Model).Distinct().ToList();
                var customerIds = istdList.Where(p => p.CustomerId > 0).Select(t => t.CustomerId).Distinct().ToList();
                // Each WhereIf adds its filter only when its list is non-empty. The item, model
                // and customer filters also need every row in the batch to carry that value,
                // because a Contains filter would drop stored rows without one. Example: rows with
                // Model "A" and with no model leave the model filter out.
                return Query<ItemInspectionStandard>()
                                .WhereIf(inspectionTypes.Any(), p => inspectionTypes.Contains(p.InspectionType))
                                .WhereIf(itemIds.Count > 0 && istdList.All(t => t.ItemId > 0), p => itemIds.Contains(p.ItemId))
                                .WhereIf(names.Count > 0, p => names.Contains(p.Name))
                                .WhereIf(versions.Count > 0, p => versions.Contains(p.Version))
                                .WhereIf(models.Count > 0 && istdList.All(t => !t.Model.IsNullOrEmpty()), p => models.Contains(p.Model))
                                .WhereIf(customerIds.Count > 0 && istdList.All(t => t.CustomerId > 0), p => customerIds.Contains(p.CustomerId)).ToList();
            });

            foreach (var std in stdList)
            {
                // The database query only narrows the candidates; the exact match on type, item,
                // model, name, version and customer is done here in memory.
                var entity = itemInspStdList.FirstOrDefault(p => p.InspectionType == std.InspectionType && p.ItemId == std.ItemId && p.Model == std.Model && p.Name == std.Name
                    && p.Version == std.Version && p.CustomerId == std.CustomerId);
                if (entity != null)
                {
                    // Dictionary.Add throws ArgumentException when two imported rows share a
                    // StandardId and both match.
                    dic.Add(std.StandardId, entity);
                }
            }
            return dic;
        }

        public virtual Dictionary<string, CategoryInspectionStandard> GetCategoryInspStandardDic(List<ImportCategoryInspStandardModel> stdList)
        {
            var dic = new Dictionary<string, CategoryInspectionStandard>();
            if (stdList.IsNullOrEmpty())
                return dic;
            // Loads all category standards once with RF.GetAll and matches the imported rows
            // against that list in memory.
            var cateInspStdList = RF.GetAll<CategoryInspectionStandard>();
            foreach (var std in stdList)
            {
                // A stored standard matches on inspection type, quality category, version and
                // customer; the name is not part of the match.
                var entity = cateInspStdList.FirstOrDefault(p => p.InspectionType == std.InspectionType && p.QualityCategoryId == std.CategoryId && p.Version == std.Version && p.CustomerId == std.CustomerId);
                if (entity != null)
                {
                    // A match with a different name means the same category and version already
                    // exist under another name, so the import stops with a validation exception.
                    if (std.Name != entity.Name)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("主表中存在质量分类编码、检验标准版本一致的分类检验标准");
                    }
                    dic.Add(std.StandardId, entity);
                }
            }
            return dic;
        }

        /// <summary>
        /// SOP信息重复校验
        /// </summary>
        /// <param name="inspectionType">检验类型,为空则不做校验</param>
        /// <param name="qualityCategoryId">质量分类Id,为空则不做校验</param>
        /// <param name="version">版本</param>
        /// <param name="id">SOP文件Id</param>
        /// <returns>SOP信息</returns>
        public virtual EntityList<StandardDocument> SopDocumentJointVerificaUnique(InspectionType? inspectionType, double? qualityCategoryId, string version, double id)
        {
            // Returns other SOP documents (Id differs from id) with the same inspection type,
            // quality category and version; an empty result means the combination is unique.
            return Query<StandardDocument>().Where(p => p.InspectionType == inspectionType && p.QualityCategoryId == qualityCategoryId
                                                       && p.Version == version && p.Id != id).ToList();
        }

        /// <summary>
        /// 文件发行信息重复校验
        /// </summary>
        /// <param name="docType">文件类型,为空则不做校验</param>
        /// <param name="inspectionType">检验类型,为空则不做校验</param>
        /// <param name="itemId">物料id,为空则不做校验</param>
        /// <param name="version">版本</param>
        /// <param name="id">文件发行Id</param>
        /// <returns>文件发行信息</returns>
        public virtual EntityList<StandardDocument> DocumentJointVerificaUnique(StandardDocumentType? docType, InspectionType? inspectionType, double? itemId, string version, double id)
        {
            // Same uniqueness check for issued documents: document type, inspection type, item and
            // version, excluding the document with Id equal to id.
            return Query<StandardDocument>().Where(p => p.DocType == docType && p.InspectionType == inspectionType
                                                       && p.ItemId == itemId && p.Version == version && p.Id != id).ToList();
        }
    }
}
