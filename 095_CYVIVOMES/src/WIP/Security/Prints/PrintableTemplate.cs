using System;
using System.ComponentModel;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Utils;
using DBQuery = CYVIVO.Domain.DB;
using CYVIVO.Packages;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.Tech.Stations;

namespace CYVIVO.MES.WIP.Security.Prints
{
    /// <summary>
    /// 防伪标签【底座标签】
    /// </summary>
    [Serializable]
    [DisplayName("底座标签")]
    public class BottomPrintable : LabelPrintable<WOSecurity> { }

    /// <summary>
    /// 防伪标签【外包装标签】
    /// </summary>
    [Serializable]
    [DisplayName("外包装标签")]
    public class OutsidePrintable : LabelPrintable<WOSecurity> { }

    /// <summary>
    /// 防伪标签【保修卡】
    /// </summary>
    [Serializable]
    [DisplayName("保修卡")]
    public class WarrantyCardPrintable : LabelPrintable<WOSecurity> { }
}
