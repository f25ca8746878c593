/*
 * Query object for inventory organizations. Its Code, Name and ExternalId act as filters, and
 * Fetch hands the whole object to InvOrgController.GetList, which applies each filter only when it
 * has a value.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Rbac.Users;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 库存组织查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class InvOrgCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<int?> CodeProperty = P<InvOrgCriteria>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<InvOrgCriteria>.Register(e => e.Name);

        /// <summary>
        /// 外部ID
        /// </summary>
        [Label("外部ID")]
        public static readonly Property<string> ExternalIdProperty = P<InvOrgCriteria>.Register(e => e.ExternalId);

        /// <summary>
        /// 编码
        /// </summary>
        public int? Code
        {
            // Code is nullable so null can mean no code filter; GetList tests it against null
            // before it reads Code.Value.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // GetList ignores a blank or whitespace-only Name; otherwise it matches any
            // organization whose name contains it.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 外部ID
        /// </summary>
        public string ExternalId
        {
            get { return GetProperty(ExternalIdProperty); }
            set { SetProperty(ExternalIdProperty, value); }
        }

        /// <summary>
        /// 获取库存组织列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // The criteria object itself is passed, so its paging and ordering information travels
            // into GetList along with the filters.
            return AppRuntime.Service.Resolve<InvOrgController>().GetList(this);
        }
    }
}
