/*
 * Serves the quality system's standard documents. It builds filtered, paged searches and counts
 * documents that share a version. It also finds in-use documents by item or by quality category,
 * and records a document being lent out or handed back. The four IsExist checks depend on
 * GetItemStandardDoc and GetCategoryStandardDoc, so they only ever see documents whose State is
 * Using. The file also declares the attachment entity for standard documents, with its repository
 * and its metadata config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Inspections;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.Standards;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.NumberRules;
using CYVIVO.QMS.Common;

namespace CYVIVO.QMS.StandardDocuments
{
    /// <summary>
    /// Every query here starts from Query&lt;T&gt;() on the base controller, and the result is then
    /// filtered, counted or listed.
    /// </summary>
    public class StandardsDocController : DomainController
    {
        /// <summary>
        /// 获取标准文档集合
        /// </summary>
        /// <param name="criteria">标准文档搜索条件对象</param>
        public virtual EntityList<StandardDocument> GetStandardDocument(StandardDocumentCriteria criteria)
        {
            // A null criteria throws here because every filter below reads a field of it.
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            // Each filter below is added only when its criterion is set. A criterion left unset
            // puts no limit on that field.
            var entityQueryer = Query<StandardDocument>();

            // DocNo is a substring match through Contains, not equality. For example "01" matches
            // both "SD-0101" and "SD-2010". GetStandardDoc uses exact equality instead.
            if (criteria.DocNo.IsNotEmpty())
                entityQueryer.Where(p => p.DocNo.Contains(criteria.DocNo));

            // The nullable criteria are applied only when HasValue is true, so a null
            // InspectionType returns every inspection type.
            if (criteria.InspectionType.HasValue)
                entityQueryer.Where(p => p.InspectionType == criteria.InspectionType);

            if (criteria.DocType.HasValue)
                entityQueryer.Where(p => p.DocType == criteria.DocType);

            // IsNecessary is matched only when the caller supplies it.
            if (criteria.IsNecessary.HasValue)
                entityQueryer.Where(p => p.IsNecessary == criteria.IsNecessary);


            // DocName is also a substring match.
            if (criteria.DocName.IsNotEmpty())
                entityQueryer.Where(p => p.DocName.Contains(criteria.DocName));

            if (criteria.DocType.HasValue)
                entityQueryer.Where(p => p.DocType == criteria.DocType);

            // State, ItemId and QualityCategoryId below are exact matches, each applied only when
            // set.
            if (criteria.State.HasValue)
                entityQueryer.Where(p => p.State == criteria.State);

            if (criteria.ItemId.HasValue)
                entityQueryer.Where(p => p.ItemId == criteria.ItemId);

            if (criteria.QualityCategoryId.HasValue)
                entityQueryer.Where(p => p.QualityCategoryId == criteria.QualityCategoryId);


            // Sorting is applied only for a non-null, non-empty order list. Otherwise the
            // queryer's own ordering stands.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                entityQueryer.OrderBy(criteria.OrderInfoList);

            // PagingInfo limits the page returned, and the eager-load option loads view properties
            // together with the results.
            return entityQueryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        ///   获取版本相同的标准文档个数
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="docType">文档类型</param>
        /// <param name="id">  关联id</param>
        /// <param name="version">  版本信息</param>
        /// <param name="isItem">  关联id的值是料品还是品质大类Id</param>
        /// <param name="docId">  文档Id</param>
        public virtual int GetStandardDocument(InspectionType? inspectionType, StandardDocumentType? docType, double id, string version, double docId, bool isItem = true)
        {
            // Both enums are nullable in the signature but required. A missing one throws
            // ArgumentNullException rather than widening the search.
            if (!inspectionType.HasValue)
                throw new ArgumentNullException(nameof(inspectionType));
            if (!docType.HasValue)
                throw new ArgumentNullException(nameof(docType));

            // Counts the other documents that already use this version for the same owner,
            // inspection type and document type.
            var entityQueryer = Query<StandardDocument>();
            // isItem chooses whether id is compared with ItemId or with QualityCategoryId.
            if (isItem)
                entityQueryer.Where(p => p.ItemId == id);
            else
                entityQueryer.Where(p => p.QualityCategoryId == id);
            // p.Id != docId leaves out the document being edited. Example: docs 12 and 13 both
            // have version "A" for item 5, and doc 12 is being edited with docId 12, so the count
            // is 1.
            entityQueryer.Where(p => p.InspectionType == inspectionType && p.DocType == docType && p.Version == version && p.Id != docId);
            return entityQueryer.Count();
        }


        /// <summary>
        /// 是否存在附件文档
        /// </summary>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public virtual bool ExistDocList(double ownerId)
        {
            // Returns true when at least one attachment has this owner id.
            return Query<StandardsDocumentAttachment>().Where(p => p.OwnerId == ownerId).ToList().Any();
        }


        /// <summary>
        /// 标准文档是否被料品使用
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<StandardDocument> StandardDocumentHasItem(double itemId)
        {
            // Returns the matching documents rather than a bool, so the caller decides "in use" by
            // checking whether the list is empty.
            return Query<StandardDocument>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// 标准文档是否被品质大类使用
        /// </summary>
        /// <param name="qualityId"></param>
        /// <returns></returns>
        public virtual EntityList<StandardDocument> StandardDocumentHasQuality(double qualityId)
        {
            return Query<StandardDocument>().Where(p => p.QualityCategoryId == qualityId).ToList();
        }

        /// <summary>
        /// 取得标准文档编号
        /// </summary>
        /// <returns></returns>
        public virtual string GetStandardDocNo()
        {
            // The number rule comes from the document-template config for the StandardDocument
            // type. A missing config or rule raises a ValidationException.
            DocTemplateConfigValue config = ConfigService.GetConfig(new DocTemplateConfig(), typeof(StandardDocument));
            if (config == null || config.NumberRule == null)
                throw new ValidationException("未找到标准文档编号生成规则,请检查规则配置".L10N());
            // Takes the first generated segment, or null if none is produced.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 根据文档编号获取SOP文档
        /// </summary>
        /// <param name="docNo"></param>
        /// <returns></returns>
        public virtual StandardDocument GetStandardDoc(string docNo)
        {
            // Exact DocNo match, returning null when no document has that number.
            return Query<StandardDocument>().Where(p => p.DocNo == docNo).FirstOrDefault();
        }

        /// <summary>
        ///  借阅SOP文件
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="isLoan"></param>
        /// <returns></returns>
        public virtual StandardDocument LoanStandardDoc(StandardDocument doc, bool isLoan)
        {
            // The record captures the current identity and local time.
            var record = new StandardDocRecord { OpearPersonId = AppRuntime.IdentityId, OpearDateTime = DateTime.Now };
            // Lending marks the document as not in stock and logs Loan. Returning marks it in
            // stock and logs Remand.
            if (isLoan)
            {
                doc.IsInStock = YesNo.No;
                record.LoanStatus = Standards.LoanStatus.Loan;
            }
            else
            {
                doc.IsInStock = YesNo.Yes;
                record.LoanStatus = Standards.LoanStatus.Remand;
            }
            // The record is added to the document's RecordList and saved together with the
            // document. The same instance is changed and returned.
            doc.RecordList.Add(record);
            RepositoryFactory.Save(doc);
            return doc;
        }

        /// <summary>
        /// 根据品质大类获取标准文档
        /// </summary>
        /// <param name="qualityCategoryId"></param>
        /// <param name="Type"></param>
        public virtual EntityList<StandardDocument> GetCategoryStandardDoc(double qualityCategoryId, InspectionType Type)
        {
            // Only documents in State.Using are returned, so documents in other states are ignored
            // by the IsExist checks.
            return Query<StandardDocument>().Where(p => p.QualityCategoryId == qualityCategoryId && p.InspectionType == Type && p.State == State.Using).ToList();
        }

        /// <summary>
        /// 根据料品Id获取标准文档
        /// </summary>
        public virtual EntityList<StandardDocument> GetItemStandardDoc(double itemId, InspectionType Type)
        {
            // Same as the category lookup, but keyed on ItemId.
            return Query<StandardDocument>().Where(p => p.ItemId == itemId && p.InspectionType == Type && p.State == State.Using).ToList();
        }

        /// <summary>
        /// 是否已存在同文档类型同版本号的原料大类的文档
        /// </summary>
        public virtual int CountStdCategoryVersion(InspectionType inspectionType, StandardDocumentType docType, double qualityCategoryId, string version)
        {
            // Unlike the overload of GetStandardDocument, no document id is excluded, so an
            // already saved document counts itself.
            var entityQueryer = Query<StandardDocument>();
            entityQueryer.Where(p => p.InspectionType == inspectionType && p.DocType == docType && p.QualityCategoryId == qualityCategoryId && p.Version == version);
            return entityQueryer.Count();
        }

        /// <summary>
        /// 是否已存在同文档类型同版本号的料品的文档
        /// </summary>
        public virtual int CountStdItemVersion(InspectionType inspectionType, StandardDocumentType docType, double itemId, string version)
        {
            var entityQueryer = Query<StandardDocument>();
            // Item-keyed twin of CountStdCategoryVersion, with the same matching rules.
            entityQueryer.Where(p => p.InspectionType == inspectionType && p.DocType == docType && p.ItemId == itemId && p.Version == version);
            return entityQueryer.Count();
        }

        /// <summary>
        /// 根据文档编号获取领用记录
        /// </summary>
        public virtual EntityList<StandardDocRecord> GetRecordListByDocNo(string DocNo)
        {
            // An unknown DocNo yields an empty list rather than null.
            var stdDoc = Query<StandardDocument>().Where(e => e.DocNo == DocNo).FirstOrDefault();
            if (stdDoc == null)
                return new EntityList<StandardDocRecord>();
            // The loan and return history written by LoanStandardDoc.
            return stdDoc.RecordList;
        }

        /// <summary>
        /// 检查料品大类是否有可用的SOP文档
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool IsExistSOPDoc(BillBase bill)
        {
            // SOP documents are keyed by the item's quality category, not the item itself. An item
            // without a category mapping, or with a mapping whose ItemCategoryId is empty, reports
            // false.
            var itemQualityCategory = AppRuntime.Service.Resolve<ItemController>().GetItemQualityCategoryRelation(bill.ItemId);
            if (itemQualityCategory == null || !itemQualityCategory.ItemCategoryId.HasValue)
            {
                //配置中心未维护料品品质大类
                return false;
            }
            // Only in-use documents of that category and inspection type are checked for one of
            // type Sop.
            return GetCategoryStandardDoc(itemQualityCategory.ItemCategoryId.Value, bill.InspectionType)
                .Any(p => p.DocType == StandardDocumentType.Sop);
        }

        /// <summary>
        /// 检查料品是否有可用的料品规格文档
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool IsExistSpecDoc(BillBase bill)
        {
            // Spec documents are looked up by the bill's own item and inspection type.
            return GetItemStandardDoc(bill.ItemId, bill.InspectionType).Any(p => p.DocType == StandardDocumentType.Spec);
        }

        /// <summary>
        /// 检查料品是否存在可用的制图文档
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool IsExistDrawingDoc(BillBase bill)
        {
            // Drawing documents use the same item-keyed lookup.
            return GetItemStandardDoc(bill.ItemId, bill.InspectionType).Any(p => p.DocType == StandardDocumentType.Drawing);
        }

        /// <summary>
        /// 检查料品是否存在可用的模板文档
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool IsExistTemplateDoc(BillBase bill)
        {
            // Template documents are matched on StandardDocumentType.Templet.
            return GetItemStandardDoc(bill.ItemId, bill.InspectionType).Any(p => p.DocType == StandardDocumentType.Templet);
        }

        /// <summary>
        /// 获取匹配的品质大类列表
        /// </summary>
        /// <param name="typeList">转换料品类型集合</param>
        /// <param name="pagingInfo">分页对象</param>
        /// <param name="keyword">查询条件</param>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual EntityList<QualityCategory> GetCorrespondQualityCategory(List<int> typeList, PagingInfo pagingInfo, string keyword, List<double> itemIds = null)
        {
            // Filters quality categories by item type and by keyword, with paging.
            IEntityQueryer<QualityCategory> entityQueryer = Query<QualityCategory>();
            if (typeList != null)
            {
                // A null typeList applies no type filter. A non-null list keeps only categories
                // whose ItemType, cast to int, is in the list.
                entityQueryer.Where(p => typeList.Contains((int)p.ItemType));
            }

            // The keyword matches a substring of either Code or Name.
            if (keyword.IsNotEmpty())
                entityQueryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));

            // Results are paged and loaded with their view properties.
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


    }

    /// <summary>
    /// 标准文档附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(FileName))]
    [Label("标准文档附件")]
    public class StandardsDocumentAttachment : Attachment<StandardDocument>
    {
    }


    /// <summary>
    /// 标准文档附件 DataRepository
    /// </summary>
    [DataProvider(typeof(QmsEntityDataProvider))]
    public class StandardsDocumentAttachmentRepository : AttachmentRepository<StandardsDocumentAttachment>
    {
        
    }
    /// <summary>
    /// Metadata setup for the standard-document attachment entity.
    /// </summary>
    internal class StandardsDocumentAttachmentConfig : AttachmentEntityConfig<StandardsDocumentAttachment>
    {
        protected override void ConfigMeta()
        {
            // The base call runs first so the common attachment metadata is in place before this
            // type's own setting.
            base.ConfigMeta();
            // Gives this attachment type its discriminator value, so its records can be told apart
            // from other attachment types.
            Meta.EnableDiscriminator("QmsStandardDocument");
        }
    }
}
