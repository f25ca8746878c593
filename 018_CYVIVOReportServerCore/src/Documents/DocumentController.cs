/*
 * Serves report document definitions and their layout revisions. It reads documents and revisions
 * through the entity query API, scoped to the current inventory organization when one is set, maps
 * them to DTOs for API callers, saves edited layout content, and merges documents received from
 * another server. The list methods funnel through QueryWhere, which adds the AppRuntime.InvOrg
 * filter, so those results are organization-scoped without extra work. Saving and syncing both
 * build revisions through CreateLayoutRevision, whose timestamp-based Version lets
 * GetLastLayoutRevision pick the newest one by ordering. A static user-name cache is shared by
 * every controller instance.
 */
using CYVIVO.Api;
using CYVIVO.Common.Resources;
using CYVIVO.Common.Utils;
using CYVIVO.Documents;
using CYVIVO.Documents.DTOs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.ReportServerCore.DataModels;
using CYVIVO.ReportServerCore.Services;
using CYVIVO.Security;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.ReportServerCore.Documents
{
    public class DocumentController : DomainController, IDocumentService
    {




        /// <summary>
        /// Loads the document with the given id, materializes it with ToList and maps it in memory
        /// to a DocumentDto carrying every layout revision with its content. It returns null when
        /// no document has that id. Unlike the QueryWhere-based methods it applies no
        /// inventory-organization filter, and anonymous callers may use it.
        /// </summary>
        [ApiService(Description = "获取文档")]
        [AllowAnonymous]
        public virtual DocumentDto GetDocument([ApiParameter("文档ID")]double docId)
        {
            return Query<DocumentBase>().Where(m => m.Id == docId).ToList().Select((m) =>
            {
                return new DocumentDto()
                {
                    Id = m.Id,
                    Name = m.Name,
                    Description = m.Description,
                    DocumentType = m.DocumentType,
                    LayoutRevisions = m.LayoutRevisions.Select((d) =>
                    {
                        // Each revision DTO takes DocumentId from the parent document rather than
                        // from the revision.
                        return new LayoutRevisionDto()
                        {
                            DocumentId = m.Id,
                            Id = d.Id,
                            Content = d.Content,
                            Comment = d.Comment,
                            Version = d.Version,
                            UpdateByName = d.UpdateByName,
                            UpdateDate = d.UpdateDate
                        };
                    }).ToList()
                };
            }).FirstOrDefault();
        }

        /// <summary>
        /// Prefix for permission module keys: GetUserMenu appends the document name, so a document
        /// named Sales is checked as "#文档定义.Sales".
        /// </summary>
        public static readonly string ModuleKeyLabel = "#文档定义.";

        public static readonly string ModuleVersionLabel = "-版本";




        /// <summary>
        /// Returns the first document with that id, or null; no inventory-organization filter is
        /// applied here.
        /// </summary>
        public virtual DocumentBase GetDocumentById(double docId)
        {
            return Query<DocumentBase>().Where(p => p.Id == docId).FirstOrDefault();
        }


        /// <summary>
        /// True when at least one document in the category is visible under the current inventory
        /// organization; documents of other organizations are not counted because QueryWhere adds
        /// that filter.
        /// </summary>
        public virtual bool CategoryHasDocument(double categoryId)
        {
            return QueryWhere(p => p.CategoryId == categoryId).Count() > 0;
        }


        /// <summary>
        /// Applies the caller's criteria on top of the organization filter and pages the result,
        /// eagerly loading view properties.
        /// </summary>
        public virtual EntityList GetList(CriteriaQuery query)
        {
            return QueryWhere(p => true).Where(query.Criteria)
                .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns every document of the current inventory organization, or every document when no
        /// organization is set.
        /// </summary>
        public virtual EntityList<DocumentBase> GetAllModules()
        {
            return QueryWhere(p => true).ToList();
        }


        /// <summary>
        /// Lightweight list: only Id, Name and Description are filled in each DTO; the other DTO
        /// fields keep their defaults.
        /// </summary>
        public virtual IEnumerable<DocumentDto> GetDocuments()
        {
            var m = QueryWhere(p => true).ToList();
            return m.Select((p) =>
            {
                return new DocumentDto()
                {
                    Id = p.Id,
                    Name = p.Name,
                    Description = p.Description,
                };
            }).ToList();
        }

        /// <summary>
        /// Starts from an always-true predicate and adds a Name substring condition only when
        /// documentBase.Name is not empty, so an empty name returns every organization-scoped
        /// document, sorted and paged by GetDocumentsCore.
        /// </summary>
        public virtual EntityList<DocumentBase> GetDocuments(DocumentBase documentBase, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            Expression<Func<DocumentBase, bool>> expr = PredicateBuilder.True<DocumentBase>();
            if (documentBase.Name.IsNotEmpty())
            {
                expr = PredicateBuilder.And(expr, m => m.Name.Contains(documentBase.Name));
            }

            return GetDocumentsCore(expr, sortInfo, pagingInfo) as EntityList<DocumentBase>;
        }

        /// <summary>
        /// Loads the organization's documents with view properties, then keeps in memory only those
        /// whose module key passes PermissionService.CanShowModule, checking one document at a
        /// time.
        /// </summary>
        public virtual EntityList<DocumentBase> GetUserMenu(double userId)
        {
            EntityList<DocumentBase> list = new EntityList<DocumentBase>();
            var query = Query<DocumentBase>();
            if (AppRuntime.InvOrg.HasValue)
            {
                query.Where(p => p.InvOrgId == AppRuntime.InvOrg);
            }
            var alist = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in alist)
            {
                string moduleKey = "{0}{1}".FormatArgs(ModuleKeyLabel, item.Name);
                if (PermissionService.CanShowModule(moduleKey))
                {
                    list.Add(item);
                }
            }
            return list;
        }


        /// <summary>
        /// Takes the permission-filtered menu, then narrows it in memory by exact category name and
        /// by document-name substring, each only when that argument is non-blank. A document
        /// without a category never matches a category filter, because Category?.Name yields null.
        /// UpdateByName goes through the cached GetUserName lookup.
        /// </summary>
        [ApiService(Description = "获取用户报表菜单")]
        public virtual List<DocumentDto> GetUserMenu([ApiParameter("用户ID")]double userId, [ApiParameter("报表分类别")]string documentCategoryName, [ApiParameter("报表名称")]string documentName)
        {
            var resultList = GetUserMenu(userId).ToList();
            if (!documentCategoryName.IsNullOrWhiteSpace())
            {
                resultList = resultList.Where(m => m.Category?.Name == documentCategoryName).ToList();
            }

            if (!documentName.IsNullOrWhiteSpace())
            {
                resultList = resultList.Where(m => m.Name.Contains(documentName)).ToList();
            }


            return resultList.Select((m) =>
            {
                return new DocumentDto()
                {
                    Id = m.Id,
                    Name = m.Name,
                    Description = m.Description,
                    CategoryName = m.Category?.Name,
                    DocumentType = m.DocumentType,
                    UpdateByName = GetUserName(m.UpdateBy),
                    UpdateDate = m.UpdateDate
                };
            }).ToList();


        }

        /// <summary>
        /// Newest revision by Version, or null when the document has none. Because
        /// CreateLayoutRevision derives Version from the local time, the highest number belongs to
        /// the most recently created revision.
        /// </summary>
        public virtual LayoutRevision GetLastLayoutRevision(double documentId)
        {
            return Query<LayoutRevision>().Where(f => f.DocumentId == documentId).OrderByDescending(f => f.Version).FirstOrDefault();
        }

        public virtual LayoutRevision GetLayoutRevision(double layoutRevisionID)
        {
            return GetById<LayoutRevision>(layoutRevisionID);
        }

        public virtual EntityList<LayoutRevision> GetLayoutRevisions(double docId)
        {
            return Query<LayoutRevision>().Where(p => p.DocumentId == docId).ToList();
        }


        /// <summary>
        /// Passes the revision's stored FilePath to LocalResourceController; an unknown id throws
        /// EntityNotFoundException instead of returning null.
        /// </summary>
        [IgnoreProxy]
        public virtual string DownloadFile(double layoutId)
        {
            var entity = RF.GetById<LayoutRevision>(layoutId);
            if (entity == null)
            {
                throw new EntityNotFoundException(typeof(LayoutRevision), layoutId);
            }
            return AppRuntime.Service.Resolve<LocalResourceController>().DownloadFile(entity.FilePath);
        }




        /// <summary>
        /// A blank comment overwrites the content and preview of the chosen revision in place and
        /// keeps its Version. A non-blank comment leaves that revision untouched and inserts a new
        /// timestamped revision that reuses its file name. Either way the report's PreviewBytes,
        /// LayoutContent and LayoutVersion are then copied from the saved data so the document
        /// mirrors that revision, and the report is saved with its revisions.
        /// </summary>
        public virtual void SaveDocumentContent(double reportId, double revisonId, byte[] content, byte[] previewImageBytes, string comment)
        {
            var document = GetById<Report>(reportId);
            if (document == null)
            {
                throw new ValidationException( "获取的文档不存在！".L10N());
            }
            // The revision must belong to this report; an id that exists under another document is
            // rejected.
            LayoutRevision layoutRevision = document.LayoutRevisions.Where(p => p.Id == revisonId).FirstOrDefault();
            if (layoutRevision == null)
            {
                throw new ValidationException("文档版本不存在！".L10N());
            }
            // Tracks the version the document header should point at; it changes only in the
            // new-revision branch.
            double currnetVersion = layoutRevision.Version;
            if (comment.IsNullOrWhiteSpace())
            {
                //更新
                layoutRevision.Content = content;
                layoutRevision.PreviewBytes = previewImageBytes;
                document.UpdateDate = DateTime.Now;
                document.UpdateBy = AppRuntime.IdentityId;
            }
            else
            {
                LayoutRevision newLayoutRevision = CreateLayoutRevision(reportId, content, previewImageBytes, layoutRevision.FileName, comment);
                currnetVersion = newLayoutRevision.Version;
                // Inserting at index 0 puts the newest revision first in the document's
                // collection.
                document.LayoutRevisions.Insert(0, newLayoutRevision);
                document.UpdateDate = DateTime.Now;
                document.UpdateBy = AppRuntime.IdentityId;
            }
            document.PreviewBytes = previewImageBytes;
            document.LayoutContent = content;
            document.LayoutVersion = currnetVersion;
            RepositoryFactory.Save(document);
        }

        /// <summary>
        /// Wraps any predicate with the current inventory-organization filter when
        /// AppRuntime.InvOrg has a value; the scoped list methods in this controller build their
        /// queries from here.
        /// </summary>
        public virtual IEntityQueryer<DocumentBase> QueryWhere(Expression<Func<DocumentBase, bool>> expre)
        {
            var query = Query<DocumentBase>().Where(expre);
            if (AppRuntime.InvOrg.HasValue)
            {
                query.Where(p => p.InvOrgId == AppRuntime.InvOrg);
            }
            return query;
        }


        /// <summary>
        /// Used by the paged GetDocuments overload: adds the organization filter, orders by
        /// sortInfo, then pages with view properties eagerly loaded.
        /// </summary>
        protected virtual IEnumerable<DocumentBase> GetDocumentsCore(Expression<Func<DocumentBase, bool>> expr, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return QueryWhere(expr).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Static, so the id-to-display-name cache is shared by every controller instance and is
        /// never cleared; access is guarded by locking the dictionary itself.
        /// </summary>
        static Dictionary<double, string> userNames = new Dictionary<double, string>();
        /// <summary>
        /// Checks the cache under the lock, then resolves the user outside it, so two threads
        /// missing the same id may both query IUserService, and the later write overwrites the
        /// earlier one. Names are formatted as Name(Code), e.g. name Admin with code A01 gives
        /// "Admin(A01)". An unknown id returns null and is not cached, so it is looked up again on
        /// the next call.
        /// </summary>
        [Obsolete("所有调用此方法要修改成注册视图加载关联属性值")]
        public virtual string GetUserName(double id)
        {
            string userName;
            lock (userNames)
            {
                if (userNames.TryGetValue(id, out userName))
                {
                    return userName;
                }
            }
            var user = AppRuntime.Service.Resolve<IUserService>().GetById(id);
            if (user != null)
            {
                userName = "{0}({1})".FormatArgs(user.Name, user.Code);
                lock (userNames)
                {
                    userNames[id] = userName;
                }
            }
            return userName;
        }

        /// <summary>
        /// Loads every document copied from the given source id, then picks in memory the first one
        /// belonging to invId; null when none match.
        /// </summary>
        public virtual DocumentBase GetDocBaseByInvIdAndDocId(int invId, double docId)
        {
            return Query<DocumentBase>().Where(p => p.SourceDocId == docId).ToList().FirstOrDefault(p => p.InvOrgId == invId);
        }


        /// <summary>
        /// Always filters by DocumentType, then adds Name substring, template and id-list
        /// conditions only when they are set. IsTemplate is applied only when true, so false or
        /// null returns templates and non-templates alike; a null or empty DocumentIds array adds
        /// no condition.
        /// </summary>
        public virtual EntityList<DocumentBase> GetDocuments(ServerSourceCriteria Criteria)
        {
            var queryer = QueryWhere(p => true).Where(p => p.DocumentType == Criteria.DocumentType);
            if (Criteria.Name.IsNotEmpty())
            {
                queryer.Where(p => p.Name.Contains(Criteria.Name));
            }
            if (Criteria.IsTemplate == true)
            {
                queryer.Where(p => p.IsTemplate == Criteria.IsTemplate);
            }
            if (Criteria.DocumentIds?.Length > 0)
            {
                queryer.Where(p => Criteria.DocumentIds.Contains(p.Id));
            }
            return queryer.OrderBy(Criteria.OrderInfoList).ToList(Criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        //同步文档
        public virtual bool SyncDocumentsSubmit(IList<DocumentBase> documents)
        {
            // An incoming document whose Uuid equals the SourceUuid of a local document in the
            // current organization updates that local copy; any other incoming document is saved
            // as a new document. All sync stamps share one database time read before the loop, and
            // any exception is rethrown as ORMException, so a returned value is true.
            string syncOperationUser;
            var repository = RepositoryFactory.Find(typeof(DocumentBase));
            DateTime dbTime = repository.GetDbTime();
            // Snapshot taken once, covering every organization, with the loop filtering by
            // InvOrgId. Documents created during this call are not in it, so two unmatched
            // incoming items with the same Uuid both become new documents.
            var sourceUuidDocumenList = Query<DocumentBase>().Where(p => !string.IsNullOrEmpty(p.SourceUuid)).ToList();
            bool resualt = true;
            try
            {
                syncOperationUser = GetUserName(AppRuntime.Identity.UserId);
                //根据uuid区分为更新还是插入
                documents.ForEach(d =>
                {
                    #region 此处过滤单据合并保存
                    // Several local copies can match one incoming document; all of them are
                    // updated.
                    var listDocuments = sourceUuidDocumenList.Where(p => p.SourceUuid == d.Uuid && p.InvOrgId == AppRuntime.InvOrg);
                    if (listDocuments.Any())
                    {
                        listDocuments.ForEach(f =>
                        {
                            // After matching, the local SourceUuid is replaced by the incoming
                            // document's own SourceUuid, and Uuid by the incoming Uuid.
                            f.SourceUuid = d.SourceUuid;
                            f.ServerSource = d.ServerSource;
                            f.SourceVersion = d.SourceVersion;
                            f.Uuid = d.Uuid;
                            f.SyncOperatorId = AppRuntime.IdentityId;
                            f.SyncOperationName = syncOperationUser;
                            f.SyncOperatorTime = dbTime;
                            f.IsTemplate = d.IsTemplate;
                            #region 同步文档时应当连模板属性一并更新
                            // Template fields are copied only when the incoming document is a
                            // template, since IsTemplate was just set from it.
                            if (f.IsTemplate)
                            {
                                f.TemplateName = d.TemplateName;
                                f.TemplateDesc = d.TemplateDesc;
                                f.TemplateRating = d.TemplateRating;
                                f.TemplateOperationUser = d.TemplateOperationUser;
                                f.TemplateOperationUserName = d.TemplateOperationUserName;
                                f.TemplateOperationDate = d.TemplateOperationDate;
                            }
                            #endregion
                            // When both sides have a last layout, the incoming one is added only
                            // if its Version is strictly higher: local 100 and incoming 200 adds
                            // it, while equal versions add nothing. When either side lacks one, a
                            // fresh revision is built from the incoming content and preview
                            // instead.
                            if ((d.LastLayout != null) && (f.LastLayout != null))
                            {
                                //如果版本大于目前版本则进行插入（同步的单据，其布局信息始终处于新版本情况中），否则不做处理
                                if (f.LastLayout.Version < d.LastLayout.Version)
                                {
                                    f.LayoutRevisions.Add(d.LastLayout);
                                }
                            }
                            else
                            {
                                //创建新的布局修订记录
                                LayoutRevision revision = CreateLayoutRevision(d.Id, d.LayoutContent, d.PreviewBytes, d.Name, "文档同步");
                                f.LayoutRevisions.Insert(0, revision);
                            }

                            f.InvOrgId = AppRuntime.InvOrg;
                            RepositoryFactory.Save(f);
                        });
                        // Returning here skips the create-new branch for a matched document.
                        return;
                    }
                    #endregion
                    #region 创建新的单据保存
                    // An incoming document named Sales is stored as "Sales-同步".
                    d.Name = "{0}-{1}".FormatArgs(d.Name, "同步");

                    //使单据为当前库的库存组织，因为导出时，同步到对方需要导入，导入时记录了InvOrgId,这里还需要保存，不然导出被导入单据后，再导出，会去取来源方的服务口
                    d.InvOrgId = AppRuntime.InvOrg;
                    d.SyncOperatorId = AppRuntime.IdentityId;
                    d.SyncOperationName = syncOperationUser;
                    d.SyncOperatorTime = dbTime;

                    // Built after the rename, so the revision's FileName carries the suffixed
                    // name.
                    LayoutRevision layoutRevision = CreateLayoutRevision(d.Id, d.LayoutContent, d.PreviewBytes, d.Name, "文档同步");
                    d.LayoutRevisions.Insert(0, layoutRevision);
                    RepositoryFactory.Save(d);
                    #endregion
                });
            }
            catch (Exception ex)
            {
                resualt = false;
                // The original exception is kept as the inner exception, with its message reused.
                throw new ORMException(ex.Message, ex);
            }
            return resualt;
        }

        [Obsolete("此方法已转移到DataViewController")]
        public virtual List<IDataView> GetDataView()
        {
            // Returns every DataView as IDataView, with no organization filter.
            return GetAll<DataView>().ToList<IDataView>();
        }

        /// <summary>
        /// 创建报表报档布局修订记录
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="content"></param>
        /// <param name="previewImageBytes"></param>
        /// <param name="fileName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        private LayoutRevision CreateLayoutRevision(double reportId, byte[] content, byte[] previewImageBytes, string fileName, string comment)
        {
            // Version is the local time as a 14-digit yyyyMMddHHmmss number, so later creations
            // compare greater and two revisions made in the same second share a Version; a double
            // holds 14 digits exactly. The revision is only built here; callers add it to a
            // document's LayoutRevisions and save that document.
            var newLayoutRevision = new LayoutRevision
            {
                Version = Convert.ToDouble(DateTime.Now.ToString("yyyyMMddHHmmss")),
                DocumentId = reportId,
                Content = content,
                PreviewBytes = previewImageBytes,
                FileName = fileName,
                Comment = comment
            };
            return newLayoutRevision;
        }

    }
}
