/*
 * Serves the adhesive report-sequence screens with lookups and a save. Production notes are
 * narrowed to those tied to any process whose PrimaryName is Adhesive. Machines are searched by
 * code or name, or by the lines of one process. Saves write back only the remark and work group of
 * existing sequence rows. Each query method pages its results through the given PagingInfo and
 * eager-loads view properties.
 */
namespace CYVIVO.MES.AdhesiveReportSeqs
{
    using MES.ProductionNotes;
    using MES.ProductionNotes.Enum;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Resources.WipResources;
    using Tech.Processs;
    using CYVIVO.Core.Processs.Enums;

    public partial class AdhesiveReportSeqController : DomainController
    {
        /// <summary>
        /// 获取所有背胶生产通知单，简称产量单
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionNote> GetAdhesiveProductionNotes(string keyword, PagingInfo pagingInfo)
        {
            // Several processes may carry the Adhesive name, so all of them are collected rather
            // than only the first.
            EntityList<Process> processList = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.Adhesive).ToList();
            if (processList.Count == 0)
            {
                throw new Domain.Validation.ValidationException("在工序菜单中没有找到[工序名字标识]是[背胶]的工序".L10N());
            }
            // ProductionNote.ProcessId is compared as a nullable value, so the ids are copied into
            // a double? list for the Contains filter below.
            List<double> processIdList = processList.Select(p => p.Id).ToList();
            List<Nullable<double>> finalProcessIdList = new List<double?>();
            foreach (var pId in processIdList)
            {
                finalProcessIdList.Add(pId);
            }
            IEntityQueryer<ProductionNote> query = Query<ProductionNote>()
                .Where(p => p.NoteType == ProdNoteType.LawnWorkShop && finalProcessIdList.Contains(p.ProcessId));
            if (!keyword.IsNullOrEmpty())
            {
                // A keyword such as ab is wrapped into the pattern %ab% before being handed to
                // Contains.
                keyword = "%{0}%".FormatArgs(keyword);
                query.Where(p => p.No.Contains(keyword));
            }

            EntityList<ProductionNote> list = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return list;
        }

        /// <summary>
        /// 按关键字查询机台
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<WipResource> GetWipResources(string keyword,PagingInfo pagingInfo)
        {
            // With a null or empty keyword no filter is added, so every machine is returned page
            // by page.
            IEntityQueryer<WipResource> query = Query<WipResource>();
            if (!keyword.IsNullOrEmpty())
            {
                keyword = "%{0}%".FormatArgs(keyword);
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按工序名标签查询机台
        /// </summary>
        /// <param name="primaryName"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<WipResource> GetWipResourcesByProcess(ProcessNameEnum primaryName, PagingInfo pagingInfo, string keyword)
        {
            EntityList<WipResource> result = new EntityList<WipResource>();
            // Only the first process with the given name is used; when none exists an empty list
            // comes back instead of the validation error raised by the adhesive note lookup.
            Process process = Query<Process>().Where(p => p.PrimaryName == primaryName).FirstOrDefault();
            if (process == null)
            {
                return result;
            }
            double processId = process.Id;
            EntityList<ProcessLine> processLines = Query<ProcessLine>().Where(p => p.ProcessId == processId).ToList();
            if (processLines.Count > 0)
            {
                // Each line id appears once even if several process lines share it; these ids are
                // then matched against WipResource.Id.
                List<double> lineIdList = processLines.Select(p => p.LineId).Distinct().ToList();
                EagerLoadOptions elo = new EagerLoadOptions();
                elo.LoadWithViewProperty();
                // The callback receives splitLineIds and builds its query from them with the same
                // keyword filter, paging and eager-load options.
                result = lineIdList.SplitContains((splitLineIds) =>
                {
                    IEntityQueryer<WipResource> query = Query<WipResource>()
                        .Where(m => splitLineIds.Contains(m.Id))
                        .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));
                    return query.ToList(pagingInfo, elo);
                }); ;
            }

            return result;
        }

        /// <summary>
        /// 按入参对象列表保存顺序信息
        /// </summary>
        /// <param name="List"></param>
        public virtual void SaveAdhesiveReportSeq(EntityList<AdhesiveReportSeq> List)
        {
            // A null list is rejected, while an empty list simply performs no updates.
            if (List == null)
            {
                throw new Domain.Validation.ValidationException("数据异常".L10N());
            }
            foreach (AdhesiveReportSeq item in List)
            {
                // Only Remark and WorkGroupId are written, one statement per item keyed by Id;
                // other columns keep their stored values.
                DB.Update<AdhesiveReportSeq>()
                    .Set(p => p.Remark, item.Remark)
                    .Set(p => p.WorkGroupId, item.WorkGroupId)
                    .Where(p => p.Id == item.Id)
                    .Execute();
            }
        }
    }
}
