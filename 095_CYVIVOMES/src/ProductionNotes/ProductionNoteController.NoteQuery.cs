/*
 * Serves read-only queries over production notes, their linked volumes and sortie records, plus
 * two configuration lookups that throw a ValidationException when the setting is missing. Each
 * list query starts from a Query<T>() builder and adds conditions step by step: note type, an
 * optional process match through a left join to Process, and optional machine, keyword and
 * contract number filters. It ends with a paged ToList that eager-loads view properties. Some
 * queries keep only notes referenced by ProductNoteVolume rows; those rows are loaded into memory
 * first and reduced to distinct note ids. Single-note lookups return null through FirstOrDefault
 * when nothing matches.
 */
namespace CYVIVO.MES.ProductionNotes {
    using CYVIVO.MES.SilkWorkOrders.Configs;
    using CYVIVO.Domain.Validation;
    using System;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Domain;
    using CYVIVO.MES.ProductionVolumes;
    using System.Collections.Generic;
    using CYVIVO.MES.ProductionNotes.Enum;
    using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
    using CYVIVO.MES.ProductionNotes.Configs;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Prints;
    using CYVIVO.Core.Lib.Extent;
    using System.Linq;
    using CYVIVO.Core.Processs.Enums;
    using CYVIVO.MES.ProductionVolumes.Enums;
    public partial class ProductionNoteController : DomainController {


        public virtual SingleGroupWeightConfigValue GetSingleGroupWeightConfigValue() {
            // The setting is read under the SilkWOProdNote type, not ProductionNote, so it must be
            // configured there; a null result stops the caller with a validation error instead of
            // returning null.
            var val = ConfigService.GetConfig(new SingleGroupWeightConfig(), typeof(SilkWorkOrders.SilkWOProdNote));
            if (val == null)
                throw new ValidationException("没有配置生产通知单的[曲丝团重上限(KG)],请检查草丝生产通知单的配置项".L10N());
            return val;
        }

        /// <summary>
        /// 获取生产通知单的打印模板
        /// </summary>
        /// <returns>返回生产通知单的打印模板</returns>
        public virtual PrintTemplate GetProductionNotePrintTemplate() {
            // Both a missing config and a config without a PrintTemplate raise the same validation
            // error, so callers never receive a null template.
            var val = ConfigService.GetConfig(new ProductionNoteNoConfig(), typeof(ProductionNote));
            if (val == null || val.PrintTemplate == null)
                throw new ValidationException("未找到生产通知单的打印模板,请检查生产通知单的配置项".L10N());
            return val.PrintTemplate;
        }

        /// <summary>
        /// 根据草丝类型获取生产通知单
        /// </summary>
        /// <param name="nodeType">生产通知单类型</param>
        /// <returns>返回指定的生产通知单数据</returns>
        public virtual EntityList<ProductionNote> GetProductionNotes(ProdNoteType nodeType, ProcessNameEnum? primaryName, PagingInfo pagingInfo, string keyword) {
            var lambda = this.Query<ProductionNote>().Where(p => p.NoteType == nodeType);
            if (primaryName.HasValue) {
                // The joined Process matches if its PrimaryName equals the enum, or if its Code or
                // Name contains the enum's label in fuzzy-query form, so processes without
                // PrimaryName set can still be found by text.
                lambda.LeftJoin<Process>((i, f) => i.ProcessId == f.Id)
                      .Where<Process>((i, f) => f.PrimaryName == primaryName || f.Code.Contains(primaryName.ToLabel().ToFuzzyQuery()) || f.Name.Contains(primaryName.ToLabel().ToFuzzyQuery()));
            }
            // An empty keyword adds no condition; otherwise the note number must contain the
            // keyword as a substring.
            if (keyword.IsNotEmpty())
                lambda.Where(p => p.No.Contains(keyword));
            // View properties are eager-loaded so each returned note carries its display fields
            // without further queries per row.
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            // Paging is applied by the query itself, so only one page of notes is fetched.
            return lambda.ToList(pagingInfo, eagerLoading);
        }

        /// <summary>
        /// 根据工序类型获取生产通知单
        /// </summary>
        /// <param name="nodeType">生产通知单类型</param>
        /// <returns>返回指定的生产通知单数据</returns>
        public virtual EntityList<ProductionNote> GetProductionNotesByEnums(ProdNoteType nodeType, List<ProcessNameEnum> processNameEnums, PagingInfo pagingInfo, string keyword) {
            var lambda = this.Query<ProductionNote>().Where(p => p.NoteType == nodeType);
            // Unlike the single-enum overload, only an exact PrimaryName match counts here; there
            // is no code or name text match.
            lambda.LeftJoin<Process>((i, f) => i.ProcessId == f.Id)
                    .Where<Process>((i, f) => processNameEnums.Contains(f.PrimaryName));
            if (keyword.IsNotEmpty())
                lambda.Where(p => p.No.Contains(keyword));
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return lambda.ToList(pagingInfo, eagerLoading);
        }

        /// <summary>
        /// 获取指定机台生产中或准备投产的 、加工类型的生产通知单集合
        /// </summary>
        /// <param name="nodeType">生产通知单类型</param>
        /// <param name="processId">工序Id</param>
        /// <returns>返回生产通知单集合</returns>
        public virtual EntityList<ProductionNote> GetProductionNotes(ProdNoteType nodeType, double processId, PagingInfo pagingInfo, double machineId) {
            // All three ids must match exactly and no state condition is applied, so notes in any
            // state on that machine and process are returned.
            return this.Query<ProductionNote>()
                .Where(
                        p => p.NoteType == nodeType &&
                        p.MachineId == machineId &&
                        p.ProcessId == processId
                ).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取指定机台生产中或准备投产的 、加工类型的生产通知单集合
        /// </summary>
        /// <param name="nodeType">生产通知单类型</param>
        /// <returns>返回生产通知单集合</returns>
        public virtual EntityList<ProductionNote> GetProductionNotes(ProdNoteType nodeType, double? machineId, ProcessNameEnum? primaryName, PagingInfo pagingInfo, string keyword) {
            var lambda = this.Query<ProductionNote>().Where(p => p.NoteType == nodeType);
            if (machineId.HasValue) {
                // With a machine given, material-purchase notes are filtered by machine alone,
                // while every other case (including no primaryName) also requires the Producing
                // state.
                if (primaryName.HasValue && primaryName == ProcessNameEnum.MaterialPurchase)
                    lambda.Where(p => p.MachineId == machineId);
                else
                    lambda.Where(p => p.State == ProdNoteState.Producing && p.MachineId == machineId);
            }

            // This process filter is independent of the machine filter above, so both can narrow
            // the same query.
            if (primaryName.HasValue) {
                lambda.LeftJoin<Process>((i, f) => i.ProcessId == f.Id)
                      .Where<Process>((i, f) => f.PrimaryName == primaryName || f.Code.Contains(primaryName.ToLabel().ToFuzzyQuery()) || f.Name.Contains(primaryName.ToLabel().ToFuzzyQuery()));
            }

            if (keyword.IsNotEmpty())
                lambda.Where(p => p.No.Contains(keyword));
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return lambda.ToList(pagingInfo, eagerLoading);

        }

        /// <summary>
        /// Returns only notes that have at least one ProductNoteVolume link, optionally narrowed by
        /// number substring and exact contract number; the empty-string default leaves the contract
        /// filter off.
        /// </summary>
        public virtual EntityList<ProductionNote> GetProductionNotes(PagingInfo pagingInfo, string keyword, string contractNo = "") {

            // Every link row is loaded into memory; for links with note ids 1, 1 and 3, the
            // distinct ids become {1, 3} and only notes 1 and 3 can be returned.
            var prodNoteVolumes = this.Query<ProductNoteVolume>().ToList();

            var ids = prodNoteVolumes
                .Select(p => p.ProdNoteId)
                .Distinct();

            var lambda = this.Query<ProductionNote>();
            // The in-memory id set is passed into the query, so its size grows with the number of
            // distinct linked notes.
            lambda.Where(p => ids.Contains(p.Id));
            if (keyword.IsNotEmpty()) {
                lambda.Where(p => p.No.Contains(keyword));
            }

            // Contract number is compared for equality, not substring, unlike the keyword.
            if (!contractNo.IsNullOrEmpty())
            {
                lambda.Where(p => p.ContractNo == contractNo);
            }

            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return lambda.ToList(pagingInfo, eagerLoading);
        }

        /// <summary>
        /// 品检获取背胶生产工单的数据
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionNote> GetProductionNotesBackGlue(PagingInfo pagingInfo, string keyword, string contractNo = "") {

            // Finding no back-glue process at all is treated as a configuration error rather than
            // an empty result.
            var processList = this.Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.BackGlue).ToList();
            if (processList.Count == 0) {
                throw new ValidationException("在工序菜单中没有找到[工序名字标识]是[背胶]的工序".L10N());
            }
            var processIds = processList.Select(p => p.Id).ToList();
            // The ids are copied into a list of double? so the Contains call below can be written
            // against ProcessId.
            var processIdList = new List<double?>();
            foreach (var item in processIds) {
                processIdList.Add(item);
            }

            // As in the paging overload above, notes without any volume link are excluded.
            var prodNoteVolumes = this.Query<ProductNoteVolume>().ToList();
            var ids = prodNoteVolumes
                .Select(p => p.ProdNoteId)
                .Distinct();

            // Only LawnWorkShop notes whose process is one of the back-glue processes qualify.
            var lambda = this.Query<ProductionNote>().Where(p => p.NoteType == ProdNoteType.LawnWorkShop &&
                processIdList.Contains(p.ProcessId));
            lambda.Where(p => ids.Contains(p.Id));
            if (keyword.IsNotEmpty()) {
                lambda.Where(p => p.No.Contains(keyword));
            }

            if (!contractNo.IsNullOrEmpty())
            {
                lambda.Where(p => p.ContractNo == contractNo);
            }
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            var data = lambda.ToList(pagingInfo, eagerLoading);
            return data;
        }

        /// <summary>
        /// 品检获取背胶生产工单的数据
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionNote> GetProductionNotesBackGlueMarket(PagingInfo pagingInfo, string keyword, string contractNo = "") {

            // Paper-tube processes are accepted alongside back-glue ones; the error still fires
            // only when neither kind exists.
            var processList = this.Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.BackGlue || p.PrimaryName == ProcessNameEnum.PaperTube).ToList();
            if (processList.Count == 0) {
                throw new ValidationException("在工序菜单中没有找到[工序名字标识]是[背胶]的工序".L10N());
            }
            var processIds = processList.Select(p => p.Id).ToList();
            var processIdList = new List<double?>();
            foreach (var item in processIds) {
                processIdList.Add(item);
            }

            // This variant has no volume-link condition, so notes without linked volumes are
            // returned too.
            var lambda = this.Query<ProductionNote>().Where(p => p.NoteType == ProdNoteType.LawnWorkShop &&
                processIdList.Contains(p.ProcessId));
            if (keyword.IsNotEmpty()) {
                lambda.Where(p => p.No.Contains(keyword));
            }

            if (!contractNo.IsNullOrEmpty())
            {
                lambda.Where(p => p.ContractNo == contractNo);
            }
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            var data = lambda.ToList(pagingInfo, eagerLoading);
            return data;
        }

        /// <summary>
        /// 获取生产通知单里的卷烟
        /// </summary>
        /// <param name="noteId">生产通知单Id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">卷烟号关键字</param>
        /// <returns>返回指定的生产通知单的卷烟数据</returns>
        public virtual EntityList<ProductionVolume> GetProductionVolumes(double noteId, PagingInfo pagingInfo, string keyword) {
            // The inner join keeps only volumes linked to the given note through
            // ProductNoteVolume; volumes with no link row for that note are dropped.
            var lambda = this.Query<ProductionVolume>().Join<ProductNoteVolume>((v, n) => v.Id == n.ProductionVolumeId)
                                .Where<ProductNoteVolume>((v, n) => n.ProdNoteId == noteId);
            // The keyword is matched against the volume number, not the note number.
            if (keyword.IsNotEmpty())
                lambda.Where(p => p.VolumeNo.Contains(keyword));
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return lambda.ToList(pagingInfo, eagerLoading);
        }


        /// <summary>
        /// 获取生产通知单里是否有烧毁分挡出条项
        /// </summary>
        /// <param name="noteId">生产通知单Id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">卷烟号关键字</param>
        /// <returns>返回指定的生产通知单的卷烟数据</returns>
        public virtual EntityList<VolumeNoSortie> GetProductionVolumeSorties(double noteId, PagingInfo pagingInfo, string keyword, List<VolumeSortieMergeType> mergeTypes = null) {
            // Sortie records are selected by their own ProductionNoteId field, not through the
            // volume link table.
            var lambda = Query<VolumeNoSortie>().Where(p => p.ProductionNoteId == noteId);
            // A null mergeTypes list means no merge-type filter; a non-null list keeps only
            // records whose MergeType is in it.
            if (mergeTypes != null)
                lambda.Where(p => mergeTypes.Contains(p.MergeType));
            // A keyword hit in either the record number or the box number is enough.
            if (keyword.IsNotEmpty())
                lambda.Where(p => p.No.Contains(keyword) || p.BoxNo.Contains(keyword));
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return lambda.ToList(pagingInfo, eagerLoading);
        }

        /// <summary>
        /// 批量获取生产通知单
        /// </summary>
        /// <param name="ids">多个生产通知单的Id集合</param>
        /// <returns>返回多个生产通知单</returns>
        public virtual EntityList<ProductionNote> GetProductionNoteList(List<double> ids) {
            // No paging is applied, so every note whose id is in the list is returned in one call;
            // ids with no matching note are simply absent.
            return this.Query<ProductionNote>()
                       .Where(p => ids.Contains(p.Id))
                       .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual ProductionNote GetProductionNote(double id) {
            // Returns null when no note has this id.
            return this.Query<ProductionNote>()
                       .Where(p => p.Id == id)
                       .FirstOrDefault(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual ProductionNote GetProductionNoteByBjNo(string no) {
            // Double quotes are stripped first, so an input such as "ABC" with quotes is looked up
            // as ABC.
            no = no.Replace("\"", "");
            // Besides the number, the note's process name must equal the fixed name literal; the
            // same number under another process gives null.
            return this.Query<ProductionNote>()
                .Where(p => p.No == no && p.Process.Name == "背胶")
                .FirstOrDefault(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual ProductionNote GetProductionNote(string no) {
            // Exact number match; if several notes share the number, only the first returned by
            // the query is used.
            var lambda = this.Query<ProductionNote>().Where(p => p.No == no);

            return lambda
               .FirstOrDefault(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产通知单的生产批次
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns>返回生产通知单的生产批次</returns>
        public virtual string GetProductBatch(double id) {
            // Only the id and batch are projected, so the whole note and its view properties are
            // not loaded.
            var note = this.Query<ProductionNote>()
                            .Where(p => p.Id == id)
                            .Select(p => new { Id = p.Id, Product_Batch = p.ProductBatch })
                            .FirstOrDefault();
            // A missing note yields null rather than an exception.
            return note?.ProductBatch;
        }

        /// <summary>
        /// 获取卷烟
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>返回卷烟</returns>
        public virtual ProductionVolume GetProductionVolume(double id) {
            // Direct lookup by primary key through the controller's GetById helper.
            return this.GetById<ProductionVolume>(id);
        }

        /// <summary>
        /// 获取生产通知单卷烟关系
        /// </summary>
        /// <param name="id">生产通知单卷烟关系Id</param>
        /// <returns>返回生产通知单卷烟关系</returns>
        public virtual ProductNoteVolume GetProductNoteVolume(double id) {
            // Fetches a single note-volume link row by its own id, not by note or volume id.
            return this.GetById<ProductNoteVolume>(id);
        }
    }
}
