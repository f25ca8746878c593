using CYVIVO.Base;
using CYVIVO.Domain;
using CYVIVO.Core.Lib;
using CYVIVO.Items;
using CYVIVO.Items.DefectPlanSettings;
using CYVIVO.Items.DefectPlanSettings.Enums;
using CYVIVO.Items.DefectResolutionRules;
using CYVIVO.LES.PackListHdrs;
using CYVIVO.LES.PackListHdrs.Enums;
using CYVIVO.MES.LawnMachines;
using CYVIVO.MES.LawnShopLots;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.Lot;
using CYVIVO.MES.Lot.LotAttributeChange;
using CYVIVO.MES.Lot.LotAttributeChange.Enums;
using CYVIVO.MES.WorkBenchForTradelines;
using CYVIVO.MES.WorkBenchForTradelines.Enums;
using CYVIVO.Packages;
using CYVIVO.QMS.Lib;
using CYVIVO.QMS.QualityExceptions.Packages;
using CYVIVO.QMS.QualityExceptions.Packages.Enums;
using CYVIVO.QMS.QualityExceptions.Socks;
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
