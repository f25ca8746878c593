/*
 * Root entity for a bill's key inspection item, inheriting all members from KeyInspectionItem and
 * displayed by CumulativeQty.
 */
using System;
using CYVIVO.QMS.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.IQC.IqcBills
{
    [Serializable]
    [ObjectModel.DisplayMemberAttribute("CumulativeQty")]
    [RootEntityAttribute]
    public class IqcBillKeyInspItem : KeyInspectionItem
    {

    }
}
