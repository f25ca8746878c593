/*
 * Manages per-item CAD point data (CadDetail) that is versioned through CadImportRecord rows.
 * GetMaxVersion returns the highest recorded version plus one, so readers of the "latest" data
 * query version - 1 and writers save under the next number. SaveImportCad checks the item's
 * product BOM against the CAD points, writes the details and an import record, and rebuilds BOM
 * deck rows. It does this in one "master" transaction, which also stamps the new version on
 * CadManage. MergeCad gathers the saved details of every child product of a combined PCB item,
 * rejects duplicate points, and saves them as the parent's next version through SaveImportCad.
 * GetCadManageDetailData exports one version as a two-sheet table.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Core.Common.Models;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Elec.Core.Items;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Elec.Items;
using CYVIVO.Elec.Items.ProductBoms;
using CYVIVO.Elec.Items.CAD;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Transactions;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD数据维护表
    /// </summary>
    public class CadManageController : DomainController
    {
        #region 查询

        /// <summary>
        /// Loads the CadManage rows for the given item ids. MergeCad uses it to look up each child
        /// product's stored version.
        /// </summary>
        public virtual EntityList<CadManage> GetCadManagesByItemIds(List<double> productIds)
        {
            var entityList = Query<CadManage>()
                      .Where(p => productIds.Contains(p.ItemId))
                      .ToList();
            return entityList;
        }
        /// <summary>
        /// 取一个物料最新的CAD数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<CadDetail> QueryCadManageDetailList(CadDetailCriteria criteria)
        {
            // GetMaxVersion gives the next free version, so version - 1 is the latest import. For
            // example, records 1..3 give 4, and the query reads version 3. criteria.ItemId must be
            // set, because the cast from a null double? throws.
            int version = GetMaxVersion((double)criteria.ItemId);
            IEntityQueryer<CadDetail> queryer = Query<CadDetail>().Where(w => w.ItemId == (double)criteria.ItemId && w.Version == version - 1);
            // The point filter is added only when a non-empty point is supplied.
            if (!string.IsNullOrEmpty(criteria.Point))
                queryer.Where(w => w.Point == criteria.Point);

            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            return queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eagerLoad);
        }

        /// <param name="itemId">物料数据维护主表ID</param>
        /// <returns></returns>
        public virtual EntityList<CadDetail> GetCadManageDetailList(double itemId)
        {
            // Same next-version arithmetic as QueryCadManageDetailList. An item with no import
            // records resolves to version 0.
            int version = GetMaxVersion(itemId);
            return GetCadManageDetailList(itemId, version - 1);
        }

        /// <summary>
        /// 根据版本取数据
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public virtual EntityList<CadDetail> GetCadManageDetailList(double itemId, int version, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // The join with CadManage on ItemId limits results to details whose item also has a
            // CadManage row.
            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            return Query<CadDetail>().Join<CadManage>((x, y) => x.ItemId == y.ItemId)
                .Where(w => w.ItemId == itemId && w.Version == version).OrderBy(sortInfo).ToList(pagingInfo, eagerLoad);
        }

        /// <summary>
        /// 根据版本取历史导入CAD数据
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public virtual EntityList<CadDetail> GetRecordCadManageDetailList(double itemId, int version, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Unlike the joined overload, this reads details of any stored version with no
            // CadManage join. GetDetailTable uses it for export.
            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            return Query<CadDetail>().Where(w => w.ItemId == itemId && w.Version == version).OrderBy(sortInfo).ToList(pagingInfo, eagerLoad);
        }

        /// <summary>
        /// 校验是否存在点位
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual bool IsExistPoint(double itemId, string point)
        {
            // True when the point exists in the latest imported version (max + 1 - 1).
            int version = GetMaxVersion(itemId);
            return Query<CadDetail>().Where(w => w.ItemId == itemId && w.Point == point && w.Version == version - 1).Count() > 0;
        }

        /// <summary>
        /// 获取CAD导入记录列表
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<CadImportRecord> GetCadImportRecordList(double itemId, int? version = null, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Returns all import records of the item, narrowed to one version only when one is
            // passed.
            IEntityQueryer<CadImportRecord> queryer = Query<CadImportRecord>().Where(w => w.ItemId == itemId);
            if (version.HasValue)
                queryer.Where(w => w.Version == version);
            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            return queryer.OrderBy(sortInfo).ToList(pagingInfo, eagerLoad);
        }
        #endregion

        /// <summary>
        /// Throws a localized validation exception when the id is unknown. Otherwise it marks the
        /// row Deleted and saves it through the repository.
        /// </summary>
        public virtual void DeleteCadManage(double id)
        {
            var cadManage = RF.GetById<CadManage>(id);
            if (cadManage == null)
                throw new ValidationException("不存在该数据，请检查".L10N());
            cadManage.PersistenceStatus = PersistenceStatus.Deleted;
            RepositoryFactory.Save(cadManage);
        }

        /// <summary>
        /// 获取CAD导入方案
        /// </summary>
        /// <param name="isOrderBy">是否根据默认标记来排序</param>
        /// <returns></returns>
        public virtual EntityList<CadImportSolution> GetCadImportSolutionList(bool isOrderBy = false)
        {
            // With isOrderBy true, descending on the boolean IsDefault puts default solutions
            // first.
            var iquery = Query<CadImportSolution>();
            if (isOrderBy == false)
                return iquery.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            else
                return iquery.OrderByDescending(o => o.IsDefault).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 设置方案的默认值
        /// </summary>
        /// <param name="id"></param>
        public virtual void SetDefault(double id)
        {
            // The first update flags the chosen solution and the second clears every other one,
            // which leaves at most one default. If the id does not exist, all flags end up false.
            DB.Update<CadImportSolution>().Set(f => f.IsDefault, true).Where(w => w.Id == id).Execute();
            DB.Update<CadImportSolution>().Set(f => f.IsDefault, false).Where(w => w.Id != id).Execute();
        }
        /// <summary>
        /// 取得某个CAD最大的版本以区分CAD数据点位的唯一性
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual int GetMaxVersion(double itemId)
        {
            // Ordering by version descending and taking the first value yields the maximum.
            // FirstOrDefault gives 0 when the item has no records, so a never-imported item
            // returns 1; a maximum of 3 returns 4.
            int maxVersion = Query<CadImportRecord>().Where(w => w.ItemId == itemId)
                    .OrderByDescending(o => o.Version).Select(s => s.Version).FirstOrDefault<int>();
            return maxVersion + 1;
        }

        /// <summary>
        /// 通过CAD数据维护取Cad数据
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual ExportDataTable GetCadManageDetailData(double itemId, int version)
        {
            // Column order matters, because GetDetailTable fills rows by index 0..7 in exactly
            // this order.
            string[] detilColumns = new string[]
            {
                "点位",
                "X坐标",
                "Y坐标",
                "角度",
                "初始X坐标",
                "初始Y坐标",
                "初始角度",
                "工艺面"
            };
            string[] recodeColumns = new string[]
            {
                "成功导入时间",
                "导入方案",
                "角度调整值",
                "X坐标调整值",
                "Y坐标调整值",
                "操作人"
            };

            // Both header sets go on the export table, and each sheet's DataTable also carries its
            // own columns.
            ExportDataTable exportDataTable = new ExportDataTable();
            exportDataTable.Columns.Add(detilColumns);
            exportDataTable.Columns.Add(recodeColumns);

            // Tables and SheetNames are appended in step, so index 0 is the detail sheet and index
            // 1 is the history sheet.
            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(GetDetailTable(itemId, version, detilColumns));
            exportDataTable.SheetNames.Add("导入明细");
            dataTables.Add(GetRecodeTable(itemId, version, recodeColumns));
            exportDataTable.SheetNames.Add("历史记录");

            exportDataTable.Tables.AddRange(dataTables);
            return exportDataTable;
        }

        /// <summary>
        /// Builds one row per stored detail of the given version. The cells follow detilColumns by
        /// index, and DeckMarking is written as its label text.
        /// </summary>
        private DataTable GetDetailTable(double itemId, int version, string[] columns)
        {
            EntityList<CadDetail> cadDetails = GetRecordCadManageDetailList(itemId, version);
            DataTable dt = new DataTable();
            columns.ForEach((column) => dt.Columns.Add(column));
            foreach (var cadDetail in cadDetails)
            {
                var row = dt.NewRow();
                row[0] = cadDetail.Point;
                row[1] = cadDetail.XCoords;
                row[2] = cadDetail.YCoords;
                row[3] = cadDetail.Angle;
                row[4] = cadDetail.InitialXCoords;
                row[5] = cadDetail.InitialYCoords;
                row[6] = cadDetail.InitialAngle;
                row[7] = cadDetail.DeckMarking.ToLabel();
                dt.Rows.Add(row);
            }
            return dt;
        }
        /// <summary>
        /// Produces at most one row, from the first import record of that version. When no record
        /// exists, the sheet has headers only.
        /// </summary>
        private DataTable GetRecodeTable(double itemId, int version, string[] columns)
        {
            DataTable dt = new DataTable();
            var cadImportRecord = GetCadImportRecordList(itemId, version).FirstOrDefault();
            columns.ForEach((column) => dt.Columns.Add(column));
            if (cadImportRecord != null)
            {
                var rows = dt.NewRow();
                rows[0] = cadImportRecord.ImportDate;
                rows[1] = cadImportRecord.ImportSolutionName;
                rows[2] = cadImportRecord.AdjustAngle;
                rows[3] = cadImportRecord.AdjustXCoords;
                rows[4] = cadImportRecord.AdjustYCoords;
                rows[5] = cadImportRecord.OperatorName;
                dt.Rows.Add(rows);
            }
            return dt;
        }
        /// <summary>
        /// 保存cad导入数据，同时更新BOM中的组装项
        /// </summary>
        /// <param name="cadDetailList"></param>
        /// <param name="selectedSolutionId"></param>
        public virtual void SaveImportCad(EntityList<CadDetail> cadDetailList, double itemId, decimal adjustAngle, decimal adjustXCoords, decimal adjustYCoords, int version, double selectedSolutionId, CadOperationType type, double? attachmentId)
        {
            // Both BOM controllers are resolved here because the item's BOM is read, expanded and
            // later rewritten in this method.
            var productBomController = AppRuntime.Service.Resolve<ElecProductBomController>();
            var coreProductBomController = AppRuntime.Service.Resolve<Core.ProductBoms.ElecCoreProductBomController>();
            
            //若是自制件则把零件BOM及虚拟件BOM下的可拆分物料展开到此BOM中
            EntityList<ProductBomDetail> productBomDetails = productBomController.GetProductBomDetails(itemId);
            // Collects non-virtual BOM lines plus the BOM lines expanded from virtual parts. It
            // stays empty when the item has no BOM.
            EntityList<ProductBomDetail> productBomDetailList = new EntityList<ProductBomDetail>();
            if (productBomDetails.Any())
            {
                List<ProductBomDetail> virtualBomDetails = new List<ProductBomDetail>();
                // Splits the lines by ItemIsVirtualPart. Either key may be absent, which is why
                // each key is checked before use.
                var splitBomDetails = productBomDetails.GroupBy(m => m.ItemIsVirtualPart)
                    .ToDictionary(p => p.Key, p => p.ToList());
                if (splitBomDetails.ContainsKey(true)&&splitBomDetails[true]!=null&&splitBomDetails[true].Any()) //虚拟部件特殊处理
                {
                    virtualBomDetails.AddRange(splitBomDetails[true]);
                }

                if (splitBomDetails.ContainsKey(false)&&splitBomDetails[false]!=null&&splitBomDetails[false].Any())
                {
                    productBomDetailList.AddRange(splitBomDetails[false]);
                }
                if (virtualBomDetails.Any())//虚拟部件展开BOM处理
                {
                    // Replaces virtual-part lines with the lines of their own BOMs, so their
                    // points also take part in validation and deck matching.
                    var virtualPartBomDetails = coreProductBomController.GetVitruItemBom(virtualBomDetails);
                    if (virtualPartBomDetails.Any())
                        productBomDetailList.AddRange(virtualPartBomDetails);
                }
            }
            // Runs before the transaction opens. If any BOM point is missing from the CAD points,
            // it throws and nothing is written.
            ValidatBomPoint(productBomDetailList, cadDetailList);

            // productBomDecks accumulates new deck rows across all points, and productBomDetailIds
            // records each split BOM line that received one, without duplicates.
            EntityList<ProductBomDeck> productBomDecks = new EntityList<ProductBomDeck>();
            List<double> productBomDetailIds = new List<double>();
            // Everything below is committed only if Complete is reached. An exception inside rolls
            // back the details, the record, the decks and the version stamp together.
            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                foreach (var cadDetail in cadDetailList)
                {
                    // This is a substring match, so point "R1" also picks lines whose GSSP
                    // contains "R10". The exact check at 353 filters those out.
                    var currentBomDetails = productBomDetailList.Where(w => w.GetProperty<string>(ProductBomDetailExtension.GsspProperty).Contains(cadDetail.Point)).ToList();
                    var currentBomDetailIds = currentBomDetails.Select(p => p.Id).ToList();//这里需要手动删除
                    // Existing deck rows are deleted for every substring candidate, including
                    // lines that the exact match then skips.
                    DB.Delete<ProductBomDeck>().Where(w => currentBomDetailIds.Contains(w.ProductBomDetailId)).Execute();
                    foreach (var productBomDetail in currentBomDetails)
                    {
                        // Exact membership test. For example, GSSP "R10,R11" does not contain
                        // point "R1", so the line is skipped.
                        List<string> positionList = GetPositionList(productBomDetail.GetGssp());
                        bool isTrue = false;
                        positionList.ForEach(e =>
                        {
                            if (e == cadDetail.Point)
                                isTrue = true;
                        });
                        if (!isTrue)
                            continue;
                        // Only lines marked IsSplit get a deck row, carrying one unit for this
                        // point and its deck marking. Other matched lines get nothing.
                        if (productBomDetail.IsSplit.HasValue && productBomDetail.IsSplit.Value)
                        {
                            productBomDecks.Add(new ProductBomDeck()
                            {
                                Deck = cadDetail.DeckMarking,
                                Point = cadDetail.Point,
                                UnitQty = 1,
                                ProductBomDetailId = productBomDetail.Id
                            });
                            if (!productBomDetailIds.Contains(productBomDetail.Id))
                                productBomDetailIds.Add(productBomDetail.Id);
                        }
                    }
                }

                // The record's Version is the one the details were saved with, which keeps
                // GetMaxVersion consistent for the next import. ImportDate is taken from database
                // time.
                CadImportRecord record = new CadImportRecord()
                {
                    ItemId = itemId,
                    AdjustAngle = adjustAngle,
                    AdjustXCoords = adjustXCoords,
                    AdjustYCoords = adjustYCoords,
                    Version = version,
                    ImportDate = RF.Find<CadImportRecord>().GetDbTime(),
                    OperationType = type,
                    OperatorId = AppRuntime.IdentityId,
                    ImportSolutionId = selectedSolutionId,
                    CadAttachmentId = attachmentId
                };
                RepositoryFactory.Save(cadDetailList);
                RepositoryFactory.Save(record);
                // Saves the accumulated deck rows for the collected BOM line ids, inside the same
                // transaction.
                productBomController.SaveBomDeck(productBomDecks, productBomDetailIds);

                //修改最新的版本
                DB.Update<CadManage>().Set(f => f.Version, version).Where(w => w.ItemId == itemId).Execute();

                // Commits. Without this call the scope rolls back when disposed.
                scope.Complete();
            }
        }

        /// <summary>
        /// 取得位置集合
        /// </summary>
        /// <param name="gsspString"></param>
        /// <returns></returns>
        public virtual List<string> GetPositionList(string gsspString)
        {
            // Null or empty input gives an empty list. Full-width commas are normalised first, so
            // "R1，R2,C3" becomes [R1, R2, C3]. Entries are not trimmed.
            if (string.IsNullOrEmpty(gsspString))
                return new List<string>();
            gsspString = gsspString.Replace("，", ",");
            return gsspString.Split(',').ToList();
        }

        /// <summary>
        /// 保存Cad附件
        /// </summary>
        /// <param name="base64Str"></param>
        /// <param name="cadManageId"></param>
        /// <returns></returns>
        public virtual double SaveCadAttachment(string base64Str, double cadManageId, string fileName, double fileSize)
        {
            //data:application/x-zip-compressed;base64,
            string[] fileNameStr = fileName.Split('.');
            // The name must contain exactly one dot. "board.zip" passes, while "board.v2.zip" and
            // "board" are rejected, and the part after the dot becomes the extension.
            if (fileNameStr.Length != 2)
                throw new ValidationException("上传文件名有误".L10N());

            // Takes the text after the "base64," marker of a data URL such as
            // "data:...;base64,AAAA". When nothing follows, content stays empty and decodes to an
            // empty byte array.
            int startIndex = base64Str.IndexOf("base64,") + 7;
            string content = "";
            if (base64Str.Length > startIndex)
                content = base64Str.Substring(startIndex);

            CadAttachment cadAttachment = new CadAttachment();
            // The id is generated before saving so it can be returned to the caller and stored as
            // CadAttachmentId on the import record.
            cadAttachment.GenerateId();
            cadAttachment.FileName = fileName;
            cadAttachment.FilePath = "";
            cadAttachment.FileExtesion = "." + fileNameStr[1];
            cadAttachment.FileSize = fileSize.ToString();
            cadAttachment.Content = Convert.FromBase64String(content); ;
            cadAttachment.OwnerId = cadManageId;

            RepositoryFactory.Save(cadAttachment);
            return cadAttachment.Id;
        }

        /// <summary>
        /// CAD数据合并
        /// </summary>
        public virtual void MergeCad(double id)
        {
            // Merging targets the parent item of this CadManage. Its children come from the PCB
            // property details.
            var cadManage = RF.GetById<CadManage>(id);
            if (cadManage == null)
                throw new ValidationException("找不到此CAD数据维护".L10N());

            // Throws unless the item has a PCB property, is not a raw material, is a combined
            // product and has at least one detail.
            var productList = GetPcbItems(cadManage.Item);
            var cadManageList = GetCadManagesByItemIds(productList.Select(p => p.Id).ToList());

            var newCadDetails = new EntityList<CadDetail>();

            // Maps each point to the code of the product that first supplied it. A second
            // occurrence, within one product or across products, throws and names both codes.
            Dictionary<string, string> points = new Dictionary<string, string>();
            foreach (var product in productList)
            {
                var cadManageOfProduct = cadManageList.FirstOrDefault(p => p.ItemId == product.Id);
                if (cadManageOfProduct == null)
                    throw new ValidationException("{0}物料未导入CAD数据，合并失败！".L10nFormat(product.Code));

                // Reads each child at the version stored on its CadManage, which SaveImportCad
                // stamps. A child with no CadManage or no details fails the merge.
                var cadDetails = GetCadManageDetailList(cadManageOfProduct.ItemId, cadManageOfProduct.Version);
                if (cadDetails.Count == 0)
                    throw new ValidationException("{0}物料未导入CAD数据，合并失败！".L10nFormat(product.Code));

                cadDetails.ForEach(p =>
                {
                    var existedPoint = points.GetValue(p.Point, string.Empty);
                    if (existedPoint != string.Empty)
                        throw new ValidationException("物料{0}、物料{1}存在相同点位{2}".L10nFormat(existedPoint, product.Code, p.Point));

                    points.Add(p.Point, product.Code);

                    // Each copied point is re-owned by the parent item and stamped with the
                    // parent's next version.
                    newCadDetails.Add(new CadDetail()
                    {
                        ItemId = cadManage.ItemId,
                        Point = p.Point,
                        XCoords = p.XCoords,
                        YCoords = p.YCoords,
                        Angle = p.Angle,
                        InitialXCoords = p.InitialXCoords,
                        InitialYCoords = p.InitialYCoords,
                        InitialAngle = p.InitialAngle,
                        DeckMarking = p.DeckMarking,
                        Version = cadManage.Version + 1
                    });
                });
            }

            // Saves with zero adjustments, solution id 0, the Merge type and no attachment.
            // SaveImportCad still validates the parent's BOM points against the merged set.
            SaveImportCad(newCadDetails, cadManage.ItemId, 0, 0, 0, cadManage.Version + 1, 0, CadOperationType.Merge, null);
        }

        /// <summary>
        /// Checks run in this order, and each throws a localized validation exception before the
        /// product list is returned.
        /// </summary>
        private List<CYVIVO.Items.Item> GetPcbItems(CYVIVO.Items.Item item)
        {
            var pcbPropertyController = AppRuntime.Service.Resolve<Core.Items.PcbPropertyController>();
            var itemProperty = pcbPropertyController.GetPcbItemProperty(item.Id);
            if (itemProperty == null)
                throw new ValidationException("此物料未维护PCB物料属性".L10N());

            if (item.Type == ItemType.Material_RawMaterial)
                throw new ValidationException("此物料是原材料，不能合并！".L10N());
            if (itemProperty.ProCombineType != ProCombineType.Combine)//此处只有组合子物料做合并
                throw new ValidationException("此物料不是组合产品，合并失败！".L10N());
            if (itemProperty.Details.Count <= 0)
                throw new ValidationException("此物料未维护PCB物料属性明细".L10N());
            return itemProperty.Details.Select(p => p.Product).ToList();
        }

        /// <summary>
        /// BOM点位对比校验
        /// </summary>
        /// <param name="productBomDetails">组装项BOM</param>
        /// <param name="cadDetailList">CAD点位数据</param>
        private void ValidatBomPoint(EntityList<ProductBomDetail> productBomDetails, EntityList<CadDetail> cadDetailList)
        {
            // BOM points are split on both ASCII and full-width commas, and blank entries are
            // skipped. The missing points build a string such as "R5,C2," with a trailing comma
            // for the message.
            string gsspNo = string.Empty;
            List<string> bomPoints = new List<string>();
            productBomDetails.ForEach(p => bomPoints.AddRange(p.GetGssp().Split(',', '，')));
            var points = cadDetailList.Select(p => p.Point).Distinct().ToList();
            foreach (var item in bomPoints.Distinct())
            {
                if (item.IsNullOrWhiteSpace())
                    continue;
                if (!points.Contains(item))
                    gsspNo += item + ",";
            }
            if (!gsspNo.IsNullOrWhiteSpace())
                throw new ValidationException("点位:{0}在产品BOM的物料清单中存在，却不在CAD导入/合并的点位里".L10nFormat(gsspNo));
        }

        /// <summary>
        /// 按查询条件（物料、物料名称、基本分类）分页查询CAD数据维护
        /// </summary>
        public virtual EntityList<CadManage> QueryCadManageList(CadManageCriteria criteria)
        {
            // The item filter is applied when set. Name and type filters are expressed through a
            // single join to Item, which uses one, the other or both conditions. Ordering and
            // paging come from the criteria.
            var q = Query<CadManage>();
            if (criteria.ItemId.HasValue)
                q.Where(p => p.ItemId == criteria.ItemId.Value);
            var itemName = criteria.ItemName;
            var type = criteria.Type;
            if (!string.IsNullOrEmpty(itemName) && type.HasValue)
                q.Join<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id && y.Name.Contains(itemName) && y.Type == type.Value);
            else if (!string.IsNullOrEmpty(itemName))
                q.Join<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id && y.Name.Contains(itemName));
            else if (type.HasValue)
                q.Join<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id && y.Type == type.Value);
            return q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
