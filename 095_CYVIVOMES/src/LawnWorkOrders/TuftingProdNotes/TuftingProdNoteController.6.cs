using CYVIVO.Domain;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    ///<summary>
    /// 簇绒生产通知单 控制器
    ///</summary>
    public partial class TuftingProdNoteController : DomainController
    {
    }
}
