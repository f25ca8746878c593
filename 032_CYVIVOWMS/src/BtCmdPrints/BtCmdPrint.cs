using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Query;
using CYVIVO.MetaModel;
using CYVIVO.Common.DataSources;
using CYVIVO.Common.DataSources.SqlQueryer;
using CYVIVO.Common.Orgs;
using CYVIVO.Common.DataBizRights;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.ResourceModels;
using CYVIVO.Common.LanguageDictionaries;
using CYVIVO.Currencies;
using CYVIVO.Warehouses.BtCmdPrints;
using CYVIVO.Common.Csm.Caught;

namespace CYVIVO.WMS.BtCmdPrints
{
    /// <summary>
    /// All fields come from the base BtCmdPrint. This subclass only adds the criteria type for
    /// queries, the display member and the label.
    /// </summary>
    [Serializable, CYVIVO.RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(BtCmdPrintCriteria))]
    [DisplayMember("Code")]
    [Label("PDA蓝牙指令打印配置")]
    public class BtCmdPrint : CYVIVO.Warehouses.BtCmdPrints.BtCmdPrint
    {
        
    }
}
