/*
 * Declares the root entity for PDA Bluetooth command print configuration. It adds no members and
 * takes everything from the Warehouses base class of the same name. Its attributes tie queries to
 * BtCmdPrintCriteria and display rows by Code.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.Warehouses.BtCmdPrints;

namespace CYVIVO.WMS.BtCmdPrints
{
    [Serializable, CYVIVO.RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(BtCmdPrintCriteria))]
    [DisplayMember("Code")]
    [Label("PDA蓝牙指令打印配置")]
    public class BtCmdPrint : CYVIVO.Warehouses.BtCmdPrints.BtCmdPrint
    {
        
    }
}
