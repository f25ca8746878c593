/*
 * Business type with a single member, InInspection (0), which is also categorized InInspection.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.QMS.PMaterialInspections.Enums
{
    [Label("业务类型")]
    public enum BusinessType
    {
        [Category("InInspection")]
        [Label("入库检验")]
        InInspection = 0
    }
}
