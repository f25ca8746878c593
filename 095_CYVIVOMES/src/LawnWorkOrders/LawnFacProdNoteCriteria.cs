/*
 * Query entity for lawn factory production notes, which resolves LawnProdNoteController and
 * fetches LawnFacProdNote records.
 */
using System;
using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 计划签单-草坪 查询实体
    /// </summary>
    [Serializable, QueryEntity]
    [Label("计划签单-草坪 查询实体")]
    public class LawnFacProdNoteCriteria : LawnProdNoteCriteria
    {
        protected override EntityList Fetch()
        {
            // Overwrites any caller-set NoteType, so the query always targets LawnFactory.
            NoteType = ProdNoteType.LawnFactory;
            return ((IServiceResolver)AppRuntime.Service).Resolve<LawnProdNoteController>().GetList<LawnFacProdNote>(this);
        }
    }
}
