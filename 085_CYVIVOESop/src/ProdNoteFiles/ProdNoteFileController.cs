/*
 * Service methods for notification files: map an extension to a document type, store an uploaded
 * file, generate codes, and query the files visible to given customers for a process.
 * SaveProdNoteFile checks the content and file name, decodes the payload, and writes it into a
 * fresh folder under the document root. It then records the path, and for a new entity assigns an
 * id and a code from GetCode before saving. The two GetProdNoteFiles overloads share the same
 * customer and country filter and differ only in how the process is matched.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ESop.Documents;
using CYVIVO.CSM.Customers;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ESop.ProdNoteFiles
{
    public class ProdNoteFileController : DomainController
    {
        #region Overrideable Service Methods
        /// <summary>
        /// The extension must include its leading dot and is lower-cased first. For example, ".PDF"
        /// gives Document and ".MP4" gives Video, while an unlisted extension such as ".docx" falls
        /// through to Img. A null extension throws on ToLower.
        /// </summary>
        public virtual DocumentType GetDocumentType(string fileExtension)
        {
            switch (fileExtension.ToLower())
            {
                case ".xls":
                case ".xlsx":
                case ".pdf":
                    return DocumentType.Document;
                case ".png":
                case ".bmp":
                case ".jpg":
                case ".gif":
                case ".jpeg":
                    return DocumentType.Img;
                case ".avi":
                case ".rmvb":
                case ".rm":
                case ".mp4":
                case ".wmv":
                case ".mpg":
                case ".flv":
                case ".mov":
                case ".swf":
                case ".vob":
                case ".mkv":
                case ".mpeg":
                case ".asf":
                case ".divx":
                    return DocumentType.Video;
                default:
                    return DocumentType.Img;
            }
        }

        public virtual void SaveProdNoteFile(string fileContent, ProdNoteFile prodNoteFile)
        {
            // A new entity always goes through the upload branch. An existing entity with null
            // content skips it and is saved with its current path, id and code.
            if (prodNoteFile.PersistenceStatus == PersistenceStatus.New || fileContent != null)
            {
                // Null content only reaches this check for a new entity, so a new record without
                // content is rejected here.
                if (fileContent == null || fileContent.Length <= 0)
                {
                    throw new ValidationException("文件内容为空，不能上传。".L10N());
                }
                // The content is expected in the form "header,payload", and only the second
                // comma-separated segment is decoded. With no comma the array has one element, and
                // the else branch rejects the upload.
                var arry = fileContent.Split(new char[] { ',' });
                if (arry.Length > 1)
                {
                    var fileName = prodNoteFile.FileName;
                    // The file name is joined into the storage path, so names containing
                    // separators, "." , ".." or invalid characters are rejected before anything is
                    // written.
                    if (!IsPlainFileName(fileName))
                    {
                        throw new ValidationException("文件名无效，不能上传。".L10N());
                    }
                    // FromBase64String throws on a malformed payload before any folder is created.
                    var contents = Convert.FromBase64String(arry[1]);
                    //文件夹存储
                    var root = AppRuntime.Service.Resolve<DocumentCollectionController>().GetESopDir();
                    // A new GUID in "N" format, 32 hex digits with no hyphens, gives each upload
                    // its own folder, so two uploads with the same file name do not collide.
                    var relativPath = root + "/" + Guid.NewGuid().ToString("N");
                    AppRuntime.Service.Resolve<AttachmentController>().FileStorage(fileName, contents, relativPath);
                    var filePath = relativPath + "/" + fileName;
                    prodNoteFile.FilePath = filePath;
                }
                else
                {
                    throw new ValidationException("文件内容异常，不能上传。".L10N());
                }
                // The id and code are assigned only after storage succeeds, so a rejected upload
                // consumes no number-rule segment.
                if (prodNoteFile.PersistenceStatus == PersistenceStatus.New)
                {
                    //新增
                    prodNoteFile.GenerateId();
                    prodNoteFile.Code = GetCode();
                }
            }
            RepositoryFactory.Save(prodNoteFile);
        }

        private static bool IsPlainFileName(string fileName)
        {
            // A null or empty name is accepted here, and the stored path then ends with the
            // trailing "/".
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            if (fileName == "." || fileName == "..")
            {
                return false;
            }
            // Both separators are checked explicitly because the platform's invalid file-name
            // character set differs between operating systems.
            return fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && fileName.IndexOf('/') < 0
                && fileName.IndexOf('\\') < 0;
        }
        public virtual string GetCode()
        {
            // Reads the NoConfig entry bound to ProdNoteFile. A missing config or a missing rule
            // fails with a validation error instead of producing an empty code.
            var noConfigValue = ConfigService.GetConfig(new Common.Configs.CommonConfigs.NoConfig(), typeof(ProdNoteFile));
            if (noConfigValue == null || noConfigValue.BacodeRule == null)
            {
                throw new ValidationException("未找到通知文件编码生成规则,请检查规则配置".L10N());
            }
            // Generates from the rule's id and takes the first segment, or null if the generator
            // yields none.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfigValue.BacodeRule.Id).FirstOrDefault();
        }
        /// <summary>
        /// 根据客户获取通知文件信息
        /// </summary>
        /// <param name="custNames"></param>
        /// <param name="processId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProdNoteFile> GetProdNoteFiles(List<string> custNames, double processId, PagingInfo pagingInfo)
        {
            // Customers are resolved by code or name, and their ids and non-empty countries feed
            // the visibility filter.
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomersbyCodeOrName(custNames);
            var countrys = customers.Where(p => p.Country.IsNotEmpty()).Select(p => p.Country).ToList();
            var customerIds = customers.Select(p => (double?)p.Id).ToList();
            var query = Query<ProdNoteFile>();
            // General files always match. Special files match when their CustomerId is among the
            // resolved ids or their Country is among those customers' countries. When no customer
            // is found, only General files remain.
            query.Where(p =>
                p.ProdNoteFileType == ProdNoteFileType.General ||
                (
                    p.ProdNoteFileType == ProdNoteFileType.Special &&
                    (
                        customerIds.Contains(p.CustomerId)
                        || countrys.Contains(p.Country)
                    )
                )
            );
            // Keeps only files with at least one process link whose ProcessId equals processId;
            // paging applies to the already filtered query.
            query.Exists<ProdNoteFileProcess>((x, y) => y.Where(p => p.ProdNoteFileId == x.Id && p.ProcessId == processId));
            return query.ToList(pagingInfo);
        }
        /// <summary>
        /// Uses the same customer filter as the overload above but matches process links by
        /// Process.PrimaryName against processNames. An empty list matches no link, so the result
        /// is empty.
        /// </summary>
        public virtual EntityList<ProdNoteFile> GetProdNoteFiles(List<string> custNames, List<ProcessNameEnum> processNames, PagingInfo pagingInfo)
        {
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomersbyCodeOrName(custNames);
            var countrys = customers.Where(p => p.Country.IsNotEmpty()).Select(p => p.Country).ToList();
            var customerIds = customers.Select(p => (double?)p.Id).ToList();
            var query = Query<ProdNoteFile>();
            query.Where(p =>
                p.ProdNoteFileType == ProdNoteFileType.General ||
                (
                    p.ProdNoteFileType == ProdNoteFileType.Special &&
                    (
                        customerIds.Contains(p.CustomerId)
                        || countrys.Contains(p.Country)
                    )
                )
            );
            //注意子查询里调用父查询使用x，避免x被替换为y
            query.Exists<ProdNoteFileProcess>((x, y) => y.Where(p => p.ProdNoteFileId == x.Id && processNames.Contains(p.Process.PrimaryName)));
            return query.ToList(pagingInfo);
        }
        #endregion
    }
}
