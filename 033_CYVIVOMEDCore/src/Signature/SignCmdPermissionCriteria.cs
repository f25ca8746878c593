/*
 * Holds the two text filters, Module and Command, for the signature configuration screen. Fetch
 * resolves SignCmdPermissionController and passes this object to it. These filters, plus the
 * inherited ordering and paging info, decide which rows come back; an empty Module or Command adds
 * no filter.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.MED.Core.Signature
{
    [Serializable]
    [QueryEntity]
    [Label("签名配置项查询")]
    public class SignCmdPermissionCriteria : Criteria
    {
        #region 查询属性
        [Label("功能")]
        public static readonly Property<string> ModuleProperty =
            P<SignCmdPermissionCriteria>.Register(e => e.Module);
        public string Module
        {
            get { return GetProperty(ModuleProperty); }
            set { SetProperty(ModuleProperty, value); }
        }

        [Label("命令")]
        public static readonly Property<string> CommandProperty =
            P<SignCmdPermissionCriteria>.Register(e => e.Command);
        public string Command
        {
            get { return GetProperty(CommandProperty); }
            set { SetProperty(CommandProperty, value); }
        }

        #endregion

        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SignCmdPermissionController>().GetSignCmdPermissionModel(this);
        }

    }

}
