/*
 * Defines the filter object for looking up anti-counterfeit records by host code, handle code,
 * second handle code and hidden label code, four fields that mirror ones on WOSecurity. Each
 * filter is held in a registered framework property rather than a backing field. Fetch resolves
 * WOSecurityController from the service container and passes this whole object to QueryDatas, so
 * the controller decides how empty or null filters are treated.
 */
using CYVIVO.MES.WOSecuritys;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using System;
using System.Security;
using CYVIVO.Domain;

namespace CYVIVO.MES.Securitys
{
    [Serializable]
    [QueryEntity]//设置为查询条件实体
    [Label("防伪信息查询")]
    public  class WOSecurityCriteria : Criteria
    {
        /// <summary>
        /// 主机号
        /// </summary>
        [Label("主机号")]
        public static readonly Property<string> HostCodeStrProperty = P<WOSecurityCriteria>.Register(e => e.HostCodeStr);
        public string HostCodeStr
        {
            get { return GetProperty(HostCodeStrProperty); }
            set { SetProperty(HostCodeStrProperty, value); }
        }

        /// <summary>
        /// 手柄号
        /// </summary>
        [Label("手柄号")]
        public static readonly Property<string> HandleCodeStrProperty = P<WOSecurityCriteria>.Register(e => e.HandleCodeStr);
        public string HandleCodeStr
        {
            get { return GetProperty(HandleCodeStrProperty); }
            set { SetProperty(HandleCodeStrProperty, value); }
        }

        /// <summary>
        /// 双手柄号
        /// </summary>
        [Label("双手柄号")]
        public static readonly Property<string> HandleCodeStrBProperty = P<WOSecurityCriteria>.Register(e => e.HandleCodeStrB);
        public string HandleCodeStrB
        {
            get { return GetProperty(HandleCodeStrBProperty); }
            set { SetProperty(HandleCodeStrBProperty, value); }
        }

        /// <summary>
        /// 内置标签码
        /// </summary>
        [Label("内置标签码")]
        public static readonly Property<string> HideCodeProperty = P<WOSecurityCriteria>.Register(e => e.HideCode);
        public string HideCode
        {
            get { return GetProperty(HideCodeProperty); }
            set { SetProperty(HideCodeProperty, value); }
        }

        /// <summary>
        /// The criteria object is the only argument, so a filter property added here affects
        /// results only if QueryDatas reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<WOSecurityController>().QueryDatas(this);
        }
    }
}
