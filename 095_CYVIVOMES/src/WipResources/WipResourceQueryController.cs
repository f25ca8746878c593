/*
 * Returns a paged list of production resources to a caller that passes a user name and password
 * with each call. The method authenticates those credentials and sets the current principal and
 * inventory organisation from the resulting login. It then queries WipResource rows, optionally
 * only those updated at or after a given time, and maps each row into a WipResourceInfoDto. The
 * scope opened by DataAuths.LoadAll stays open for the query and the mapping.
 */
using CYVIVO.Api;
using CYVIVO.Context;
using AppContext = CYVIVO.Context.AppContext;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.MES.WipResources.Models;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Util.Auth;
using System.Linq;

namespace CYVIVO.MES.WipResources
{
    /// <summary>
    /// 生产资源操作
    /// </summary>
    public class WipResourceQueryController : DomainController
    {
        /// <summary>
        /// 查询生产资源信息
        /// </summary>
        [ApiServiceAttribute("查询生产资源信息")]
        [AllowAnonymousAttribute]
        [return: ApiReturnAttribute("生产资源信息列表")]
        public virtual WipResourceInfoPageResult GetWipResourceInfoList([ApiParameterAttribute("用户名")]string username, [ApiParameterAttribute("密码")]string password,
                    [ApiParameterAttribute("分页大小")]int pageSize, [ApiParameterAttribute("页码")]int pageNumber, [ApiParameterAttribute("更新时间")]System.DateTime? updateTime)
        {
            // The login returned here supplies the name, employee id, id and inventory
            // organisation used below.
            var login = AuthenticateManager.Current.Authenticate(username, password);
            using (DataAuths.LoadAll())
            {
                // A login without an EmployeeId gets 0 through GetValueOrDefault.
                AppContext.CurrentPrincipal = new OutputPrincipal(login.Name, login.EmployeeId.GetValueOrDefault(), login.Id);
                AppRuntime.InvOrg = login.CurInvOrg;
                // IsNeedCount makes the paged list carry TotalCount, which is copied into the
                // result. For example, pageSize 20 with pageNumber 2 asks for the second block of
                // 20 rows.
                PagingInfo page = new PagingInfo() { PageSize = pageSize, PageNumber = pageNumber, IsNeedCount = true };
                // WhereIf adds the UpdateDate filter only when updateTime has a value, so a null
                // updateTime pages through every resource. The WorkShop reference is loaded
                // together with the page.
                var list = this.Query<WipResource>().WhereIf(updateTime.HasValue, t => t.UpdateDate >= updateTime).ToList(page, new EagerLoadOptions().LoadWith(WipResource.WorkShopProperty));
                // PageNumber and PageSize echo the caller's inputs, and ResourceState is turned
                // into its display label.
                return new WipResourceInfoPageResult()
                {
                    TotalCount = list.TotalCount,
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    Data = list.Select(t => new WipResourceInfoDto
                    {
                        Code = t.Code,
                        Name = t.Name,
                        WorkShopName = t.WorkShopName,
                        ResourceState = t.ResourceState.ToLabel(),
                    }).ToList()
                };

            }
        }
    }
}
