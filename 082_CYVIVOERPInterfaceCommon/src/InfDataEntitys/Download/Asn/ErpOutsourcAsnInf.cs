/*
 * Outsourcing-return staging entity that adds nothing to ErpAsnInf; its config tells its rows
 * apart within the shared Asn table by a discriminator.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    /// <summary>
    /// 委外退货下载中间表 
    /// 与Asn共用物理表
    /// </summary>
    [Serializable]
    [LabelAttribute("委外退货下载中间表")]
    [CYVIVO.Domain.RootEntity]
    [CYVIVO.Domain.CriteriaQuery]
    public class ErpOutsourcAsnInf : ErpAsnInf
    {
        #region 构造函数
        public ErpOutsourcAsnInf()
        { }
        #endregion
    }
}
