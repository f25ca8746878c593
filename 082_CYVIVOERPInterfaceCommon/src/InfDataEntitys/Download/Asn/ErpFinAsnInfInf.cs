using System;
using CYVIVO.Core;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.PO;
using CYVIVO.WMS;
using CYVIVO.Warehouses;
using CYVIVO.Tech;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    /// <summary>
    /// 工单入库ASN下载中间表
    /// </summary> 

    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工单入库ASN下载中间表")]
    public class ErpFinAsnInfInf : ErpAsnInf
	{ 	
	}
}
