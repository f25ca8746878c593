/*
 * Extension helpers that look up an inventory organization or an employee from an id or an entity.
 * When the id is absent, they fall back to the current runtime's organization or identity. They
 * also unwrap Nullable types to their underlying type. The entity overloads hand off to the id
 * overloads, which then query the database or repository.
 */
using CYVIVO.Common.InvOrg;
using CYVIVO.Domain;
using CYVIVO.Common.Employees;
using CYVIVO.Rbac.InvOrgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.Core.Common
{
    public static class CommonExtension
    {
        #region 获取组织信息
        /// <summary>
        /// 获取组织信息
        /// </summary>
        /// <param name="invOrgId">组织Id</param>
        /// <returns>组织信息</returns>
        public static InvOrg GetInvOrgInfo(this int? invOrgId)
        {
            // A null id falls back to the current runtime organization; if that is also null, the
            // result is null and no query runs.
            if (!invOrgId.HasValue)
                invOrgId = AppRuntime.InvOrg;
            if (!invOrgId.HasValue)
                return null;
            // Matches the organization on its Code value and returns null when no row matches.
            return DB.Query<InvOrg>().Where(x => x.Code == invOrgId).FirstOrDefault();
        }

        /// <summary>
        /// 获取组织信息
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>组织信息</returns>
        public static InvOrg GetInvOrgInfo(this DataEntity entity)
        {
            return entity.GetInvOrgId().GetInvOrgInfo();
        }
        #endregion

        #region 获取人员信息
        /// <summary>
        /// 获取人员信息
        /// </summary>
        /// <param name="employeeId">人员ID</param>
        /// <returns>人员信息</returns>
        public static Employee GetEmployeeInfo(this double? employeeId)
        {
            // A null id is replaced by the current identity id before the lookup.
            return employeeId.GetValueOrDefault(AppRuntime.IdentityId).GetEmployeeInfo();
        }

        /// <summary>
        /// 获取人员信息
        /// </summary>
        /// <param name="employeeId">人员ID</param>
        /// <returns>人员信息</returns>
        public static Employee GetEmployeeInfo(this double employeeId)
        {
            return RF.GetById<Employee>(employeeId);
        }
        /// <summary>
        /// 获取人员信息
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>人员信息</returns>
        public static Employee GetEmployeeInfo(this DataEntity entity)
        {
            // Resolves the employee who created the entity, using its CreateBy value.
            return entity.CreateBy.GetEmployeeInfo();
        }
        #endregion

        #region 获取实际类型
        /// <summary>
        /// 获取实际类型  如果是Nullable类型，获取Nullable泛型类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>实际类型</returns>
        public static Type GetRealType(this Type type)
        {
            // Example: int? yields int, while string and int come back unchanged.
            if (type.IsValueType && type.IsGenericType)
            {
                return Nullable.GetUnderlyingType(type);
            }
            else
            {
                return type;
            }
        }
        /// <summary>
        /// 获取实际类型  如果是Nullable类型，获取Nullable泛型类型
        /// </summary>
        /// <param name="property">类型</param>
        /// <returns>实际类型</returns>
        public static Type GetPropertyRealType(this PropertyInfo property)
        {
            return property.PropertyType.GetRealType();
        }
        #endregion
    }



}
