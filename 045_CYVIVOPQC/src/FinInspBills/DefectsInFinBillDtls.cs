/*
 * Declares the root entity that links finished-product inspection detail lines to defect codes. It
 * adds nothing to its DefectsInPqcDetails base, and its config class maps it to a table.
 */
using System;

using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.PQC.Common;

namespace CYVIVO.PQC.FinInspBills
{
    /// <summary>
    ///成品检验缺陷关系表 
    /// </summary>
    [LabelAttribute("检验项目明细与缺陷代码关系")]
    [RootEntityAttribute]
    [Serializable]
    public class DefectsInFinBillDtls : DefectsInPqcDetails
    {
    }
}

/// <summary>
///DefectsInFinBillDtls元数据配置类
/// </summary>
namespace CYVIVO.PQC.FinInspBills
{ 
    internal class DefectsInFinBillDtlsConfig: EntityConfig<DefectsInFinBillDtls>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties picks up only inherited properties, since the entity declares none
            // of its own.
            Meta.MapTable("PQC_DEFECT_IN_FIN_BILL_DTL").MapAllProperties();

             Meta.EnablePhantoms();
        }
    }
}
