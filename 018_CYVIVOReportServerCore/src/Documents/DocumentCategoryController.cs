/*
 * Exposes an anonymous API that returns every document category as a DTO carrying only its name.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.ReportServerCore.Documents.DTOs;
using CYVIVO.Security;
using CYVIVO.Util;


namespace CYVIVO.ReportServerCore.Documents
{
	public class DocumentCategoryController : DomainController
    {
		[ApiService(Description = "获取文档分类"), AllowAnonymous]
		public virtual List<DocumentCategoryDto> GetDocumentCategory()
		{
			var query = this.Query<DocumentCategory>();
			// Loads all categories, with no filter or paging.
			var result = query.ToList();
			var dto = result.Select( m => new DocumentCategoryDto { Name = m.Name }).ToList();
			return dto;

		}
	}
}
