/*
 * Serves product routing data for the electronics MES: product routing versions, their BOM lines,
 * routings, process segments and processes, plus saving BOM lines and storing uploaded BOM
 * attachments. Most reads build a query with Query<T>(), filter by ids or by optional key text,
 * and load with view properties, passing through any paging and sorting they are given. Lookups
 * that span two entities first load link rows (product routings, routing processes) and then query
 * the target entity by the collected ids. SaveProductRoutingBom replaces the BOM lines of each
 * routing version it touches inside one "MES" transaction. SaveBomAttachment decodes an uploaded
 * Base64 body and returns the new attachment's id.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.RoutingSettings;
using CYVIVO.EventMessages;
using CYVIVO.Tech.Routings;

namespace CYVIVO.Elec.MES.Routings
{
    /// <summary>
    /// 说明：电子部门工艺路线控制器
    /// </summary>
    public class ElecRoutingController : DomainController
    {
        /// <summary>
        /// 获取产品工艺流程
        /// </summary>
        /// <param name="productId">产品id</param>
        /// <param name="routingId">流程id</param>
        /// <param name="versionId">版本Id</param>
        /// <param name="segmentId">工艺段id</param>
        /// <returns></returns>
        public virtual ProductRoutingVersion GetProductRoutingVersion(double productId, double routingId, double versionId,
            double? segmentId)
        {
            // All four keys must match; the matches are loaded into a list and the first is
            // returned, or null when none match.
            return Query<ProductRoutingVersion>().Where(p =>
                p.ProductId == productId &&
                p.RoutingId == routingId &&
                p.RoutingVersionId == versionId &&
                p.ProcessSegmentId == segmentId).ToList().FirstOrDefault();
        }
        /// <summary>
        /// Returns the BOM lines of one process within the product routing version identified by
        /// product, routing version and segment, with view properties loaded.
        /// </summary>
        public virtual EntityList<ProductRoutingBom> GetProductRoutingBoms(double productId, double processId,
            double versionId, double? segmentId)
        {
            return Query<ProductRoutingBom>().Where(p =>
                    p.ProductRoutingVersion.ProductId == productId &&
                    p.ProductRoutingVersion.RoutingVersionId == versionId &&
                    p.ProductRoutingVersion.ProcessSegmentId == segmentId &&
                    p.ProcessId == processId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// True when the product routing version has at least one BOM line.
        /// </summary>
        public virtual bool ProductRoutingBomsExists(double productRoutingVersionId)
        {
            return Query<ProductRoutingBom>().Where(p => p.ProductRoutingVersionId == productRoutingVersionId)
                       .Count() > 0;
        }
        /// <summary>
        /// Collects the Position of every other BOM line with the same material in the version;
        /// when bomId is 0 or less no line is excluded. Example: lines at R1 and R2, called with
        /// the R2 line's id, give [R1]. Duplicate positions are kept as stored.
        /// </summary>
        public virtual List<string> GetRountingBomPoints(double productRoutingVersionId, double itemId, double bomId)
        {
            var points = Query<ProductRoutingBom>()
                .Where(p => p.ProductRoutingVersionId == productRoutingVersionId && p.MaterialId == itemId)
                .WhereIf(bomId > 0, p => p.Id != bomId)
                .ToList()
                .Select(t => t.Position);
            return points.ToList();
        }

        /// <summary>
        /// 取得同物料的用量合计（以外）
        /// </summary>
        /// <param name="productRoutingVersionId"></param>
        /// <param name="itemId"></param>
        /// <param name="productRoutingBomId"></param>
        /// <returns></returns>
       public virtual decimal GetRountingBomUnitQty(double productRoutingVersionId, double itemId,
            double productRoutingBomId)
        {
            // Sums Amount over this material's lines in the version except the given one. Example:
            // lines of 2 and 3 with the 3-line excluded give 2, and no other lines give 0.
            var bomLst = Query<ProductRoutingBom>()
                .Where(p => p.ProductRoutingVersionId == productRoutingVersionId && p.MaterialId == itemId &&
                p.Id != productRoutingBomId)
                .ToList();

            return bomLst.Sum(p => p.Amount);
        }

        /// <summary>
        /// 获取产品工艺流程
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual EntityList<Tech.Routings.Routing> GetRoutingByProductRouting(double productId,
           PagingInfo pagingInfo, string key)
        {
            // Step one: each product routing row of the product supplies a routing id; a repeated
            // id does not change the Contains filter below.
            var productRouting = Query<CYVIVO.MES.RoutingSettings.ProductRouting>().Where(p => p.ProductId == productId).ToList();
            var ids = productRouting.Select(p => p.RoutingId).ToList();

            // Step two: routings with those ids, narrowed by name substring only when key is
            // non-empty, then paged.
            return Query<Routing>().Where(p => ids.Contains(p.Id)).WhereIf(!string.IsNullOrEmpty(key), p => p.Name.Contains(key))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取产品工艺流程工艺段
        /// </summary>
        /// <param name="routingId"></param>
        /// <param name="productId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Resources.ProcessSegments.ProcessSegment> GetProcessSegmentByProductRouting(
            double routingId,
            double productId, PagingInfo pagingInfo, string key)
        {
            // Same two-step lookup as GetRoutingByProductRouting, but keyed by both routing and
            // product and collecting segment ids; the optional key matches the segment code, not
            // its name.
            var productRouting = Query<CYVIVO.MES.RoutingSettings.ProductRouting>()
            .Where(p => p.RoutingId == routingId && p.ProductId == productId).ToList();
            var segmentIds = productRouting.Select(p => p.ProcessSegmentId).ToList();
            return Query<Resources.ProcessSegments.ProcessSegment>()
                .Where(p => segmentIds.Contains(p.Id))
                .WhereIf(!string.IsNullOrEmpty(key), p => p.Code.Contains(key))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存产品工艺流程BOM
        /// </summary>
        /// <param name="boms">BOMs</param>
        /// <param name="imlRecords">导入Bom记录</param>
        public virtual bool SaveProductRoutingBom(List<ProductRoutingBom> boms,
            List<ProductRoutingBomImportRecord> imlRecords)
        {
            bool ret = false;
            // The delete and all saves share one transaction on the MES database; an exception
            // skips Complete and propagates, so a normal return is always true.
            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                // Every routing version named by any incoming line has all its stored BOM lines
                // deleted first, so the list must hold the full set of lines for each version it
                // touches; lines of other versions stay.
                var ids = boms.Select(p => p.ProductRoutingVersionId).ToList();

                DB.Delete<ProductRoutingBom>().Where(p =>
                    ids.Contains(p.ProductRoutingVersionId))
                    .Execute();

                foreach (var bom in boms)
                {
                    RepositoryFactory.Save(bom);
                }

                // Import records are saved after the BOM lines, inside the same transaction.
                foreach (var impRl in imlRecords)
                {
                    RepositoryFactory.Save(impRl);
                }

                tran.Complete();
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 获取工艺BOM导入记录列表
        /// </summary>
        /// <param name="productRoutingVersionId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductRoutingBomImportRecord> GetProductRoutingBomImportRecordList(
            double productRoutingVersionId, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Import records of one product routing version; paging and sorting are optional and
            // null when omitted.
            return Query<ProductRoutingBomImportRecord>()
                .Where(p => p.ProductRoutingVersionId == productRoutingVersionId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns BOM lines, not import records, whose AttachmentId equals the given attachment.
        /// </summary>
        public virtual EntityList<ProductRoutingBom> GetBomImportRecordByAttachment(double attachmentId, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            return Query<ProductRoutingBom>()
                .Where(p => p.AttachmentId == attachmentId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取产品工艺流程列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductRoutingVersion> GetProductRoutingVersions(ProductRoutingVersionCriteria criteria)
        {
            // Builds the version list from the criteria's product code and product name (both
            // trimmed, substring match) and segment id, then applies the criteria's order list and
            // paging.
            var entities = Query<ProductRoutingVersion>();
            entities.WhereIf(criteria.ProductCode.IsNotEmpty(), p => p.Product.Code.Contains(criteria.ProductCode.Trim()));
            entities.WhereIf(criteria.ProductName.IsNotEmpty(), p => p.Product.Name.Contains(criteria.ProductName.Trim()));
            entities.WhereIf(criteria.ProcessSegmentId.HasValue, p => p.ProcessSegmentId == criteria.ProcessSegmentId);

            return entities.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<Tech.Processs.Process> GetProductRoutingVersionProcesses(double productRoutingVersionId, double routingVersionId)
        {
            EntityList<Tech.Processs.Process> entityList = new EntityList<Tech.Processs.Process>();
            // The product routing version only gates the result: when it is missing an empty list
            // is returned, but none of its fields are used below.
            var productRouting = Query<ProductRoutingVersion>().Where(t => t.Id == productRoutingVersionId).FirstOrDefault();
            if (productRouting == null)
            {
                return entityList;
            }
            var routingVersion = Query<RoutingVersion>().Where(t => t.Id == routingVersionId).FirstOrDefault();
            if (routingVersion == null)
            {
                return entityList;
            }
            // Process ids come from the routing-process links of the routing version; with no
            // links the empty list is returned without querying processes.
            var routings = Query<RoutingProcess>().Where(t => t.VersionId == routingVersion.Id).ToList();
            var rpLst = routings.Select(t => t.ProcessId).ToList();
            if (rpLst.Count == 0)
            {
                return entityList;
            }
            return Query<Tech.Processs.Process>().Where(t => rpLst.Contains(t.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存BOM 上传附件cad信息
        /// </summary>
        /// <param name="base64Str"></param>
        /// <param name="cadManageId"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual double SaveBomAttachment(string base64Str, double cadManageId, string fileName, double fileSize)
        {
            // The file name must split into exactly two parts on '.': 'board.dxf' gives extension
            // '.dxf', while 'board' or 'board.v2.dxf' raise a ValidationException.
            var txtName = fileName.Split('.');
            if (txtName.Length != 2) throw new ValidationException("上传文件名有误".L10N());
            // Skips past the 'base64,' marker of a data-URL string: for 'x;base64,AAAA' IndexOf
            // gives 2, index becomes 9, and the body is 'AAAA'; when the string ends at or before
            // index the body stays empty.
            int index = base64Str.IndexOf("base64,") + 7;
            var base64BodyStr = "";
            if (base64Str.Length > index)
                base64BodyStr = base64Str.Substring(index);

            // The id is generated before saving so it can be returned; content is stored as
            // decoded bytes with an empty file path and the CAD manage id as owner, and invalid
            // Base64 throws FormatException before anything is saved.
            Elec.MES.Routings.ImportRoutings.ProductRoutingBomAttachment att = new Elec.MES.Routings.ImportRoutings.ProductRoutingBomAttachment();
            att.GenerateId();
            att.FileName = fileName;
            att.FilePath = "";
            att.FileExtesion = "." + txtName[1];
            att.FileSize = fileSize.ToString();
            att.Content = Convert.FromBase64String(base64BodyStr);
            att.OwnerId = cadManageId;
            RepositoryFactory.Save(att);
            return att.Id;
        }

        /// <summary>
        /// BOM是否已设置该工序
        /// </summary>
        public virtual bool IsProductRoutingBomHasStep(double workStepId)
        {
            // True when at least one BOM line references the work step.
            int count = Query<ProductRoutingBom>().Where(p => p.WorkStepId == workStepId).Count();
            return count > 0;
        }
    }
}
