/*
 * Downloads files from a configured attachment address into a Templates folder under the
 * application's base directory, and builds links to that address. Both public download methods end
 * in the private DownloadFile. They differ only in the local name: the last segment of the remote
 * path, or one the caller passes. That method resolves the base address, ensures the folder exists
 * and rejects names that resolve outside it. It then fetches relative to the base and returns the
 * local full path.
 */
using CYVIVO.ManagedProperty;
using System;
using System.IO;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Common.SCADA;
namespace CYVIVO.Common.Resources
{
    /// <summary>
    ///   Controller for module 资源
    /// </summary>
    [IgnoreProxy]
    public class LocalResourceController : DomainController
    {

        /// <summary>
        /// 第三方平台文件下载，对文件路径没有限制
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string DownloadFile(string filePath)
        {


            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);

            // Name keeps only the last path segment, e.g. "docs/a/report.pdf" gives "report.pdf".
            string localFileName = fileInfo.Name;    

            return DownloadFile(filePath, localFileName);



        }
        /// <summary>
        /// 打印模板下载，会保存到templates目录
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string DownloadPrintTemplateFile(string filePath, string localFileName)
        {

        

            return DownloadFile(filePath, localFileName);
        }
        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string DownloadFile(string filePath, string fileName)
        {

            string downloadUrl = AppRuntime.Config.Get<string>("client.attachmentDownloadUrl", @"C:\MES\Attachment");

            string templatesPath = System.IO.Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates")).FullName;

            if (!Directory.Exists(templatesPath))
            {
                Directory.CreateDirectory(templatesPath);
            }

            // GetFullPath collapses "..", so "..\x.pdf" resolves beside Templates and fails the
            // check below; a rooted name replaces the folder in Path.Combine and fails too unless
            // it lies inside it.
            string localFilePath = Path.GetFullPath(Path.Combine(templatesPath, fileName));
            // The trailing separator stops a sibling folder such as TemplatesOld from passing the
            // prefix test.
            string templatesRoot = templatesPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!localFilePath.StartsWith(templatesRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ValidationException("文件名无效。{0}".L10nFormat(fileName));
            }

            if (!downloadUrl.EndsWith(@"\") && !downloadUrl.EndsWith(@"/"))
            {
                downloadUrl = downloadUrl + @"/";

            }

            try
            {


                System.Net.WebClient web = new System.Net.WebClient();
                web.BaseAddress = downloadUrl;

                web.DownloadFile(filePath, localFilePath);
                return localFilePath;

            }
            catch (Exception)
            {
                // Any failure during the download surfaces as this ValidationException, naming the
                // base address and the requested path.
                throw new ValidationException("文件下载失败。{0}{1}。".L10nFormat(downloadUrl, filePath));

            }

        }

        /// <summary>
        /// 获取http文件路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string GetHttpFilePath(string filePath)
        {

            string downloadUrl = AppRuntime.Config.Get<string>("client.attachmentDownloadUrl", null);

            if (!downloadUrl.EndsWith(@"\") && !downloadUrl.EndsWith(@"/"))
            {
                downloadUrl = downloadUrl + @"/";

            }

            return downloadUrl + filePath;

        }
    }
}
