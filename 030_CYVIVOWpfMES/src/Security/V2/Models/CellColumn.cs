/*
 * Defines ten named cell columns with explicit values 0 to 9, so any stored or compared numeric
 * value stays stable even if members are reordered.
 */
using CYVIVO.MES;
using CYVIVO.Util;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace CYVIVO.Wpf.MES.Security.V2.Models
{
    /// <summary>
    /// 权限单元格列类型枚举
    /// </summary>
    public enum CellColumn
    {
        PipePrint = 0,
        HostCode = 1,
        Handle1 = 2,
        Handle2 = 3,
        BendMachine = 4,
        Motor = 5,
        InnerCode = 6,
        SecurityCode = 7,
        Accessories = 8,
        /// <summary>
        /// ReportResult is the last and highest value at 9.
        /// </summary>
        ReportResult = 9
    }
}
