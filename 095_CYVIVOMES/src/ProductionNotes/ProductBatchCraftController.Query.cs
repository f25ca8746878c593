/*
 * Queries for product batch crafts and standard craft cards. GetProductBatCraftList narrows a
 * paged batch-craft query by each criterion that is filled in. The three process-specific card
 * lookups all pass through one shared helper, so they return the same result for the same
 * arguments. That helper returns audited, current-version cards for the note's process, limited to
 * the note's machine when the note has one, newest version first.
 */
using CYVIVO.Domain;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.MES.StandardCraftCards.Enum;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductBatchCraftController
    {
        /// <summary>
        /// 按查询条件分页查询产品批次工艺；不含历史版本时只查当前版本
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<ProductBatCraft> GetProductBatCraftList(ProductBatCraftCriteria criteria)
        {
            var query = Query<ProductBatCraft>();
            // The note number and the card name match as substrings, while the machine and card
            // ids must match exactly.
            if (criteria.ProductionNoteNo.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.MachineId.HasValue) query.Where(p => p.MachineId == criteria.MachineId.Value);
            if (criteria.StCraftCardId.HasValue) query.Where(p => p.StCraftCardId == criteria.StCraftCardId.Value);
            if (criteria.StCraftCardName.IsNotEmpty()) query.Where(p => p.StCraftCard.Name.Contains(criteria.StCraftCardName));
            // Any value other than YesNo.Yes drops history versions, so only current versions come
            // back unless history is asked for explicitly.
            if (criteria.IsContainHistoryVer != YesNo.Yes) query.Where(p => p.IsHistoryVer == false);
            query.OrderBy(criteria.OrderInfoList);
            // PagingInfo from the criteria picks the page after the caller's sort order is
            // applied, and view properties are loaded eagerly.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
            /// <summary>
        /// 色母工序：按通知单工序（及机台）查询已审核的当前版本工艺卡
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardsByColorMaster(ProductionNote productionNote, PagingInfo info, string keyword)
        {
            // Color-master, wire-draw and adhesive-back lookups share this helper, so changing it
            // changes all three.
            return QueryStandardCraftCardsOfNote(productionNote, info, keyword);
        }

        /// <summary>
        /// 拉丝工序：按通知单工序（及机台）查询已审核的当前版本工艺卡
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardsByWireDraw(ProductionNote productionNote, PagingInfo info, string keyword)
        {
            return QueryStandardCraftCardsOfNote(productionNote, info, keyword);
        }

        /// <summary>
        /// 背胶工序：按通知单工序（及机台）查询已审核的当前版本工艺卡
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardsByAdhesiveBack(ProductionNote productionNote, PagingInfo info, string keyword)
        {
            return QueryStandardCraftCardsOfNote(productionNote, info, keyword);
        }

        private EntityList<StandardCraftCard> QueryStandardCraftCardsOfNote(ProductionNote productionNote, PagingInfo info, string keyword)
        {
            // A note without a process gets an empty list and no query is run.
            if (!productionNote.ProcessId.HasValue) return new EntityList<StandardCraftCard>();
            // The keyword filter applies only when a keyword is given; it is wrapped in % and
            // tested against either code or name.
            var query = this.Query<StandardCraftCard>().Where(a => a.IsHistoryVer == false && a.State == CraftCardState.Audited)
                .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));
            query.Where(p => p.ProcessId == productionNote.ProcessId.Value);
            // With no machine on the note, cards for every resource of the process qualify.
            if (productionNote.MachineId.HasValue)
                query.Where(p => p.ResourceId == productionNote.MachineId.Value);
            // Sorting by descending Version puts the newest card first before the page is taken.
            return query.OrderByDescending(p => p.Version).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
