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
        /// <summary>
        /// Looks up the factory and the OA managing and using departments for order no, limited to
        /// the current inventory organization, and issues the next code from the managing
        /// department's number rule.
        /// </summary>
        public virtual EquipPODepartInfo GetDepartInfo(string no)
        {
            // The factory is found by its fixed name; if it is missing, the call fails before the
            // order is even read.
            var factory = this.Query<Enterprise>().Where(p => p.Name == "啄木鸟工厂" && p.InvOrgId == AppRuntime.InvOrg).FirstOrDefault();
            if (factory == null) throw new ValidationException("请先维护企业模型【啄木鸟工厂】".L10N());
            var model = this.Query<EquipPO>().Where(p => p.No == no).FirstOrDefault();
            if (model == null) throw new ValidationException("找不到设备采购订单{0}".L10nFormat(no));
            // The managing department is required and the using department is optional, so only a
            // missing managing department throws.
            if (model.OaManageDepartment.IsNullOrWhiteSpace()) throw new ValidationException("OA单据管理部门不能为空".L10N());
            var enterprise = this.Query<Enterprise>().Where(p => p.Code == model.OaManageDepartment && p.InvOrgId == AppRuntime.InvOrg).FirstOrDefault();
            if (enterprise == null) throw new ValidationException("请先维护管理部门的企业模型【{0}】".L10nFormat(model.OaManageDepartment));
            // With no number rule for the department, Code is left null and the call still
            // succeeds.
            var rule = this.Query<EquipNumberRule>().Where(p => p.DepartmentId == enterprise.Id).FirstOrDefault();
            var departInfo = new EquipPODepartInfo();
            if (rule != null)
                departInfo.Code = Resolve<NumberRuleController>().GenerateSegment(rule.NumberRuleId, 1, null).FirstOrDefault();
            else
                departInfo.Code = null;

            departInfo.FactoryId = factory.Id;
            departInfo.FactoryName = factory.Name;
            departInfo.OaManageDepartmentId = enterprise.Id;
            departInfo.OaManageDepartment = enterprise.Name;
            // If the using department code has no matching enterprise, both using-department
            // fields stay null and no error is raised.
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
        /// <summary>
        /// Equipment models whose type category is one of the account categories, optionally
        /// filtered by code or name, one page at a time.
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModels(PagingInfo page, string key)
        {
            var catalogCodes = Resolve<EquipAccountController>().GetEquipTypeCategorys();
            var query = this.Query<EquipModel>().Where(p => catalogCodes.Contains(p.EquipType.TypeCategory));
            if (!key.IsNullOrWhiteSpace())
                query.Where(p => p.Code.Contains(key) || p.Name.Contains(key));
            return query.ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
