/*
 * Query entity for lawn-workshop production notes. Fetch sets NoteType to LawnWorkShop and
 * IsLawnShopProdNote to true, overwriting any values a caller put there. It then passes itself to
 * LawnProdNoteController.GetList, which returns the matching LawnShopProdNote list.
 */
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.LawnWorkOrders
{
    [Serializable]
    /// <summary>
    /// 草坪生产通知单的查询实体
    /// </summary>
    [Label("生产通知单-草坪 查询实体")]
    [QueryEntity]
    public class LawnShopProdNoteCriteria : LawnProdNoteCriteria
    {
        protected override EntityList Fetch()
        {
            NoteType = ProdNoteType.LawnWorkShop;
            IsLawnShopProdNote = true;
            return AppRuntime.Service.Resolve<LawnProdNoteController>().GetList<LawnShopProdNote>(this);
        }

    }
}
