using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES.WOSecuritys.Configs;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.Securitys
{
    /// <summary>防伪信息(新)</summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("防伪信息(新)")]
    [Serializable]
    [EntityWithConfig(typeof(ReportProcessConfig))]
    [EntityWithConfig(typeof(ReportWorkShopConfig))]
    [EntityWithConfig(typeof(ReportPhotoConfig))]
    [ConditionQueryType(typeof(WOSecurityCriteria))]
    public class WOSecurityNew : WOSecuritys.WOSecurity
    {
    }
}
