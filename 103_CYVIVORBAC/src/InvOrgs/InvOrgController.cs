/*
 * Serves inventory organization lookups: search by criteria; lookup by code, by id or by external
 * ID; and joins through UserInInvOrg between users and organizations. Several methods are exposed
 * as API services, and two of them, GetInvOrgUser and GetInvOrgInfos, allow anonymous calls.
 * InitInvOrg picks the organization with the smallest Code, or null when none exist.
 * InvOrgCriteria.Fetch and ExternalIdNotDuplicate both call into this controller.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Security;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Common.InvOrg;
using CYVIVO.Rbac.Roles;
using CYVIVO.Api;

namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 库存组织服务
    /// </summary>
    public partial class InvOrgController : DomainController, IInvOrgCodeService, IInvOrg
    {
        /// <summary>
        /// 初始化时内置的库存组织（编码最小者）
        /// </summary>
        public static InvOrg InitInvOrg => DB.Query<InvOrg>().OrderBy(p => p.Code).FirstOrDefault();

        /// <summary>
        /// 按条件查询库存组织
        /// </summary>
        public virtual EntityList GetList(InvOrgCriteria criteria)
        {
            // Each filter applies only when its criteria value is set. Code is matched by
            // equality, while Name and ExternalId are matched by substring, with blank strings
            // treated as absent. Order and paging come from the criteria.
            var query = Query<InvOrg>();
            query.WhereIf(criteria.Code != null, p => p.Code == criteria.Code.Value);
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.Name), p => p.Name.Contains(criteria.Name));
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.ExternalId), p => p.ExternalId.Contains(criteria.ExternalId));
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList<InvOrg>(criteria.PagingInfo, null);
        }

        /// <summary>
        /// 按库存组织编码取库存组织
        /// </summary>
        public virtual InvOrg GetById(int invOrgCode)
        {
            // Looks up by Code through GetByCode, and returns null when no organization has that
            // code.
            return GetByCode(invOrgCode);
        }

        /// <summary>
        /// 查询用户所属库存组织
        /// </summary>
        public virtual EntityList<InvOrg> GetInvOrgsByUserId(double userId)
        {
            // Joins through UserInInvOrg so only organizations linked to the given user id are
            // returned.
            return Query<InvOrg>().Join<UserInInvOrg>((o, ou) => ou.InvOrgId == o.Id && ou.UserId == userId).ToList();
        }

        /// <summary>
        /// 校验当前用户的所属的所属库存组织
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="invOrg">库存组织标识</param>
        /// <returns></returns>
        public virtual bool CheckUserInOrg(double userId, double invOrg)
        {
            // Matches the link's organization by Code rather than Id, and returns true when at
            // least one such link exists.
            return Query<UserInInvOrg>().Where(p => p.UserId == userId && p.InvOrg.Code == invOrg).Count() > 0;
        }



        /// <summary>
        /// 按照组织编码获取库存组织
        /// </summary>
        public virtual InvOrg GetByCode(int code)
        {
            // Returns null when no organization has this code; since Code is unique, at most one
            // can match.
            return Query<InvOrg>().Where(f => f.Code == code).FirstOrDefault();
        }
        
        /// <summary>
        /// 获取库存组织下的用户
        /// </summary>
        public virtual EntityList<User> GetUserInOrg(double invOrgId)
        {
            // Returns the users linked through UserInInvOrg to the organization with this Id.
            return Query<User>().Join<UserInInvOrg>((u, ou) => ou.UserId == u.Id && ou.InvOrgId == invOrgId).ToList();
        }

        /// <summary>
        /// 按照库存组织ID查询组织内的所有用户
        /// </summary>
        public virtual EntityList<UserInInvOrg> GetInOrgUserListByOrgCode(double invOrgid,
            IList<OrderInfo> sortInfo,
            PagingInfo pagingInfo)
        {
            // Filters the link rows by organization Id and eagerly loads their view properties
            // along with them.
            return Query<UserInInvOrg>().Where(f => f.InvOrgId == invOrgid)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按照用户ID查询用户所在的组织关系
        /// </summary>
        public virtual EntityList<UserInInvOrg> GetInOrgUserListByUserId(double userId,
            IList<OrderInfo> sortInfo,
            PagingInfo pagingInfo)
        {
            return Query<UserInInvOrg>().Where(f => f.UserId == userId)
                .OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询库存组织下的用户
        /// </summary>
        public virtual UserInInvOrg GetInOrgUser(string userCode, int invOrgCode)
        {
            // Both joins must match: the link's user has userCode and its organization has
            // invOrgCode. The result is null when either fails.
            return Query<UserInInvOrg>().Join<User>((x, y) => x.UserId == y.Id && y.Code == userCode)
                .Join<InvOrg>((a, b) => a.InvOrgId == b.Id && b.Code == invOrgCode).FirstOrDefault();
        }



        /// <summary>
        /// 获取用户的库存组织标识列表
        /// </summary>
        /// <returns></returns>
        [ApiService, AllowAnonymous]
        public virtual InvOrgDto[] GetInvOrgUser([ApiParameter("用户ID")] double userId)
        {
            // Projects each of the user's organizations into a DTO, leaving ExternalId unset.
            return GetInvOrgsByUserId(userId).Select(f => new InvOrgDto() { Id = f.Id, Code = f.Code, Name = f.Name }).ToArray();
        }

        /// <summary>
        /// 获取当前库存组织以外的库存组织列表
        /// </summary>
        public virtual EntityList<InvOrg> GetInvOrgs()
        {
            // Compares against AppRuntime.InvOrg, so the result depends on which organization is
            // current when this is called.
            return Query<InvOrg>().Where(p => p.Code != AppRuntime.InvOrg).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取所有库存组织Code集合
        /// </summary>
        public virtual List<int> GetAllInvOrgCode()
        {
            // Loads every organization, then takes the Code values in memory.
            return Query<InvOrg>().ToList(null).Select(p => p.Code).ToList();
        }

        /// <summary>
        /// 获取当前用户所属组织Code集合
        /// </summary>
        public virtual List<int> GetInvOrgCode(double userId)
        {
            // Uses the same user join as GetInvOrgsByUserId, reduced to the codes.
            return GetInvOrgsByUserId(userId).Select(p => p.Code).ToList();
        }

        /// <summary>
        /// 根据库存组织ID获取对应的外部ID
        /// </summary>
        /// <param name="invOrgId">库存组织ID</param>
        /// <returns>外部ID</returns>
        [ApiService("根据库存组织ID获取外部ID")]
        public virtual string GetInvOrgExternalId([ApiParameter("库存组织ID")] double invOrgId)
        {
            // Returns null when no organization has this Id.
            return Query<InvOrg>().Where(p => p.Id == invOrgId).Select(p => p.ExternalId).FirstOrDefault<string>();
        }

        /// <summary>
        /// 根据外部ID获取库存组织ID
        /// </summary>
        /// <param name="externalId">外部ID</param>
        /// <returns>库存组织ID</returns>
        [ApiService("根据外部ID获取库存组织ID")]
        public virtual double GetInvOrgIdByExternalId([ApiParameter("外部ID")] string externalId)
        {
            // Returns 0 when no organization has this external ID; ExternalIdNotDuplicate treats 0
            // as no match.
            return Query<InvOrg>().Where(p => p.ExternalId == externalId).Select(p => p.Id).FirstOrDefault<double>();
        }

        /// <summary>
        /// 直接返回组织下面所有的信息
        /// </summary>
        /// <returns>组织信息：List&lt;InvOrgDto&gt;</returns>
        [ApiService("获取库存组织列表")]
        [AllowAnonymous]
        [return: ApiReturn("库存组织列表 List<InvOrgDto>", SampleValueProvider = typeof(InvOrgDtoValueProvider))]
        public virtual List<InvOrgDto> GetInvOrgInfos()
        {
            // Unlike GetInvOrgUser, the DTOs built here include ExternalId.
            var invOrgs = RF.GetAll<InvOrg>();
            var list = new List<InvOrgDto>();
            invOrgs.ForEach(e =>
            {
                list.Add(new InvOrgDto()
                {
                    Id = e.Id,
                    Code = e.Code,
                    Name = e.Name,
                    ExternalId = e.ExternalId
                });
            });
            return list;
        }
    }

    /// <summary>
    /// 库存组织示例值
    /// </summary>
    internal class InvOrgDtoValueProvider : IApiSampleValueProvider
    {
        public object GetValue()
        {
            // Supplies an empty InvOrgDto as the sample return value in the API description of
            // GetInvOrgInfos.
            return new InvOrgDto();
        }
    }
}
