/*
 * Serves equipment purchase order screens with three queries scoped to the current inventory
 * organisation. GetDepartInfo resolves a fixed factory enterprise and the order's management and
 * use departments, which are stored as enterprise codes. When the management department has an
 * equipment number rule, it also returns one generated code segment. GetEquipModels pages
 * equipment models of allowed type categories. CriteriaEquipPO is called from
 * EquipPOCriteria.Fetch; it filters, sorts and pages orders, then fills the unmapped department
 * names with a single enterprise query.
 */
using System;
using System.Linq;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipmentCards;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Equipments.EquipModels;
using EquipModel = CYVIVO.Equipments.EquipModels.EquipModel;
using CYVIVO.ObjectModel;
using CYVIVO.EMS.Equipments.Models;
namespace CYVIVO.EMS.EquipPOs
{
    public class EquipPOController : DomainController
    {
        #region 根据设备组织代码获取组织名称
        public virtual EquipPODepartInfo GetDepartInfo(string no)
        {
            // The factory is checked before the order, so a missing factory is reported even when
            // the order number is unknown.
            var factory = this.Query<Enterprise>().Where(p => p.Name == "啄木鸟工厂" && p.InvOrgId == AppRuntime.InvOrg).FirstOrDefault();
            if (factory == null) throw new ValidationException("请先维护企业模型【啄木鸟工厂】".L10N());
            var model = this.Query<EquipPO>().Where(p => p.No == no).FirstOrDefault();
            if (model == null) throw new ValidationException("找不到设备采购订单{0}".L10nFormat(no));
            // The management department is required because both the enterprise lookup and the
            // number rule depend on it; the use department is optional.
            if (model.OaManageDepartment.IsNullOrWhiteSpace()) throw new ValidationException("OA单据管理部门不能为空".L10N());
            var enterprise = this.Query<Enterprise>().Where(p => p.Code == model.OaManageDepartment && p.InvOrgId == AppRuntime.InvOrg).FirstOrDefault();
            if (enterprise == null) throw new ValidationException("请先维护管理部门的企业模型【{0}】".L10nFormat(model.OaManageDepartment));
            // Rules are keyed by the management department's enterprise id; a missing rule is not
            // an error and only leaves Code null.
            var rule = this.Query<EquipNumberRule>().Where(p => p.DepartmentId == enterprise.Id).FirstOrDefault();
            var departInfo = new EquipPODepartInfo();
            // Requests one segment from NumberRuleController and keeps the first, so Code is null
            // if none comes back.
            if (rule != null)
                departInfo.Code = Resolve<NumberRuleController>().GenerateSegment(rule.NumberRuleId, 1, null).FirstOrDefault();
            else
                departInfo.Code = null;

            departInfo.FactoryId = factory.Id;
            departInfo.FactoryName = factory.Name;
            departInfo.OaManageDepartmentId = enterprise.Id;
            departInfo.OaManageDepartment = enterprise.Name;
            // An unknown use department code is skipped, leaving the use fields null while the
            // rest is still returned.
            if (!model.OaUseDepartment.IsNullOrWhiteSpace())
            {
                var enterprise1 = this.Query<Enterprise>().Where(p => p.Code == model.OaUseDepartment && p.InvOrgId == AppRuntime.InvOrg).FirstOrDefault();
                if (enterprise1 != null)
                {
                    departInfo.OaUseDepartmentId = enterprise1.Id;
                    departInfo.OaUseDepartment = enterprise1.Name;
                }
            }
            return departInfo;
        }
        #endregion
        public virtual EntityList<EquipModel> GetEquipModels(PagingInfo page, string key)
        {
            var catalogCodes = Resolve<EquipAccountController>().GetEquipTypeCategorys();
            // Only models whose equipment type category is in the list from EquipAccountController
            // are offered.
            var query = this.Query<EquipModel>().Where(p => catalogCodes.Contains(p.EquipType.TypeCategory));
            // A blank key adds no text condition; otherwise code or name must contain it, e.g. key
            // "01" matches code "A0101".
            if (!key.IsNullOrWhiteSpace())
                query.Where(p => p.Code.Contains(key) || p.Name.Contains(key));
            return query.ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件查询设备采购订单（管理部门、使用部门按企业编码匹配 OA 部门）
        /// </summary>
        public virtual EntityList CriteriaEquipPO(EquipPOCriteria criteria)
        {
            var query = this.Query<EquipPO>();
            // Text criteria are substring matches and are added only when non-empty.
            if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.SupplierCode.IsNotEmpty()) query.Where(p => p.Supplier.Code.Contains(criteria.SupplierCode));
            if (criteria.SupplierName.IsNotEmpty()) query.Where(p => p.Supplier.Name.Contains(criteria.SupplierName));
            if (criteria.State.HasValue) query.Where(p => p.State == criteria.State.Value);
            if (criteria.NoClose) query.Where(p => p.State != CYVIVO.PO.PurchaseOrders.State.Close);
            // Each date range is open-ended: either bound may be missing, and a missing bound adds
            // no condition.
            if (criteria.AduitTime != null)
            {
                if (criteria.AduitTime.BeginValue.HasValue) query.Where(p => p.AuditDate >= criteria.AduitTime.BeginValue);
                if (criteria.AduitTime.EndValue.HasValue) query.Where(p => p.AuditDate <= criteria.AduitTime.EndValue);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.ManageDepartmentId.HasValue)
            {
                // Criteria carry an enterprise id while orders store a code, so the id is turned
                // into its code first; an id with no enterprise yields a null code as the filter
                // value.
                var code = criteria.ManageDepartmentId.Value.GetById<Enterprise>()?.Code;
                query.Where(p => p.OaManageDepartment == code);
            }
            if (criteria.UseDepartmentId.HasValue)
            {
                var code = criteria.UseDepartmentId.Value.GetById<Enterprise>()?.Code;
                query.Where(p => p.OaUseDepartment == code);
            }
            query.OrderBy(criteria.OrderInfoList);
            var list = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // 部门名称无列，按编码回填
            var codes = list.SelectMany(p => new[] { p.OaManageDepartment, p.OaUseDepartment }).Where(p => !p.IsNullOrWhiteSpace()).Distinct().ToList();
            if (codes.Count > 0)
            {
                // Enterprises sharing a code are collapsed to the first one's name, so
                // ToDictionary does not fail on duplicate keys.
                var names = this.Query<Enterprise>().Where(p => codes.Contains(p.Code) && p.InvOrgId == AppRuntime.InvOrg).ToList()
                    .GroupBy(p => p.Code).ToDictionary(p => p.Key, p => p.First().Name);
                foreach (var po in list)
                {
                    // Null codes are skipped before TryGetValue, which throws on a null key; codes
                    // without a match leave the name unset.
                    if (po.OaManageDepartment != null && names.TryGetValue(po.OaManageDepartment, out var manageName)) po.OaManageDepartmentName = manageName;
                    if (po.OaUseDepartment != null && names.TryGetValue(po.OaUseDepartment, out var useName)) po.OaUseDepartmentName = useName;
                }
            }
            return list;
        }
    }
}
