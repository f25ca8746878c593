/*
 * Fitting states, stored as 0 through 5 in order from Normal to Scrapped, each with a display
 * label.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings.Manages
{
    /// <summary>
    /// [自定义]配件状态
    /// </summary>
    public enum FittingState
    {
        [Label("在库")]
        Normal = 0,
        [Label("使用中")]
        Using =1,
        [Label("已拆卸")]
        Dismantled =2,
        [Label("维修中")]
        Repairing =3,
        [Label("待报废")]
        WaitScrap =4,
        [Label("已报废")]
        Scrapped =5
	}  
}
