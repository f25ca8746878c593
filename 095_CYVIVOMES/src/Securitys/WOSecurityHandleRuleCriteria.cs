/*
 * Query criteria for anti-counterfeit handle rules that carry Code and Name filter values.
 * Fetching the list passes the whole criteria object to SecurityController.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.Securitys
{
    [RootEntity]
    [Serializable]
    public class WOSecurityHandleRuleCriteria : Criteria
    {

        #region 属性

        /// <summary>编码</summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WOSecurityHandleRuleCriteria>.Register(e => e.Code);
        /// <summary>编码</summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>名称</summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WOSecurityHandleRuleCriteria>.Register(e => e.Name);
        /// <summary>名称</summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        #endregion

        /// <summary>获取数据(列表)。可在派生类里修改重写该方法</summary>
        protected override EntityList Fetch()
        {
            // Resolves SecurityController from the application service container on each fetch and
            // passes this criteria object, so the controller reads the filter values from it. The
            // list that GetHandleRulePager returns is the fetch result.
            return AppRuntime.Service.Resolve<WIP.Security.SecurityController>().GetHandleRulePager(this);
        }

    }
}
