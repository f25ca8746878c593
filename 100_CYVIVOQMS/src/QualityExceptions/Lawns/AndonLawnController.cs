using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Packages;
using System.Transactions;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 安灯草坪品质异常
    /// </summary>
    public class AndonLawnController : DomainController
    {

    }
}
