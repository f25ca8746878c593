/*
 * Exposes a read-only API that lists report documents by name substring, delegating the query to
 * DocumentController and flattening each result to a name and category pair.
 */
using CYVIVO.ObjectModel;
using global::CYVIVO.Services;
using CYVIVO.Common.Domain;
using CYVIVO.Documents;
using CYVIVO.Documents.DTOs;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ReportServerCore.Documents
{
    /// <summary>
    /// 平台-报表文档的数据服务
    /// </summary>
    [DisplayName("平台-报表文档的数据服务")]
    public class DocumentSourceServiceApi : IDocumentSourceService
    {
        /// <summary>
        /// 平台-获取文档数据
        /// </summary>
        /// <param name="documentName"></param>
        /// <returns></returns>
        [CYVIVO.Api.ApiService("平台-获取文档数据")]
        public virtual List<DocumentVo> GetDocumentsDemo(string documentName, int? pageNumber = 1, int? pageSize = 10000)
        {

            // A null page number means page 1, and a null page size means int.MaxValue - 1, which
            // returns everything in one page.
            PagingInfo pagingInfo = new PagingInfo()
            {
                PageNumber = pageNumber ?? 1,
                PageSize = pageSize ?? int.MaxValue - 1
            };
            // Only Name is set, the one field GetDocuments filters on; sorting is passed as null.
            var documentBase = new DocumentBase() { Name = documentName };
            return AppRuntime.Service.Resolve<DocumentController>().GetDocuments(documentBase, null, pagingInfo).Select((m) =>
            {
                return new DocumentVo()
                {
                    Name = m.Name,
                    CategoryName = m.CategoryName
                };
            }).ToList();
        }

        /// <summary>
        /// Serializable result row returned by GetDocumentsDemo.
        /// </summary>
        [Serializable()]
        public class DocumentVo
        {
            public string Name { get; set; }


            public string InvOrgName { get; set; }


            public string CategoryName { get; set; }
        }

    }
}
