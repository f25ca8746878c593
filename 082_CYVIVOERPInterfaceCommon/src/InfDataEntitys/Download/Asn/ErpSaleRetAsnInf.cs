/*
 * Sales-return staging entity with no members of its own beyond ErpAsnInf; its config separates
 * its rows in the shared table by a discriminator.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    /// <summary>
    /// ASN下载中间表 
    /// 与ErpAsn共用同一张物理表
    /// </summary>
    [Serializable]
    [LabelAttribute("ASN下载中间表")]
    [CYVIVO.Domain.RootEntity]
    [CYVIVO.Domain.CriteriaQuery]
    public class ErpSaleRetAsnInf : ErpAsnInf
    {
        #region 构造函数
        public ErpSaleRetAsnInf()
        { }
        #endregion
    }
}
