/*
 * Serves the dashboard API: uploading and deleting chart attachment files, creating, listing and
 * laying out web board devices, and looking up charts, including the home page URL. An upload runs
 * inside one "master" transaction. Each file's relative folder is taken from its client path and
 * checked. The file is then written through the shared attachment controller and recorded by
 * updating a matching existing row or saving a new one. Last, the owning chart's AttachmentUrl is
 * set. The attachment repository calls DeleteAttachmentFile when a row is deleted, and the device
 * and chart methods are plain queries and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using CYVIVO.Dashboard.WebCustomes;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.IO;
using System.Security;

namespace CYVIVO.Dashboard
{
    public class DashboardController : DomainController
    {
        public virtual EntityList<DashboardModule> GetAllModules()
        {
            return this.GetAll<DashboardModule>();
        }

        public virtual EntityList<Dashboard.WebCustomes.WebBoardChartAttachment> UploadAttachments(EntityList<Dashboard.WebCustomes.WebBoardChartAttachment> attachments)
        {
            // An empty list is rejected here; a null list would throw on Count instead.
            if (attachments.Count == 0)
            {
                throw new Domain.Validation.ValidationException("没有上传文件");
            }

            // The first attachment's OwnerId alone decides the folder, the existing rows and the
            // chart updated, so every attachment in one call is treated as belonging to that
            // chart.
            var attachment1 = attachments[0];
            var repo = RepositoryFactory.Find(typeof(Dashboard.WebCustomes.WebBoardChartAttachment));
            // Reads the value stored under the discriminator property name in the attachment
            // entity's metadata; it is null when there is no such value or no metadata, and null
            // then concatenates as an empty string.
            var dir = ((Extendable)repo.EntityMeta)?.GetPropertyOrDefault<string>(CYVIVO.Common.Discriminator.DiscriminatorExtension.DiscriminatorProperty.Name, null);

            // Example: with that value D and owner Id 5, the chart's folder is "D/5".
            string orginPath = dir + "/" + attachment1.OwnerId.ToString();

            // Existing rows are loaded once before the loop, so matches are found only among rows
            // saved by earlier calls.
            var original_files = this.Query<Dashboard.WebCustomes.WebBoardChartAttachment>().Where(o => o.OwnerId == attachment1.OwnerId).ToList();

            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("master"))
            {
                try
                {

                    // Entries that are null or have no Content are skipped without error.
                    foreach (var attachment in attachments)
                    {
                        if (attachment != null && attachment.Content != null)
                        {
                            // Client paths start with the upload root folder: "site/js/app.js"
                            // becomes "js/app.js", and the next call drops the file name to leave
                            // "js". A bare "index.html" passes the first call unchanged and gets
                            // an empty folder from the second. FilePath must not be null, as
                            // Contains would throw.
                            string attachmentFullPath = getIgonreFirstDirPath(attachment.FilePath);

                            attachmentFullPath = getPathInSubFile(attachmentFullPath);

                            var fileName = attachment.FileName;

                            // Rejects rooted paths, any colon and any ".." segment, and file names
                            // that contain a separator or colon or equal "." or ".."; an empty
                            // folder and an empty name both pass.
                            if (!isRelativeSubPath(attachmentFullPath) || !isPlainFileName(fileName))
                            {
                                throw new Domain.Validation.ValidationException("文件路径不合法");
                            }

                            var uploadpath = Path.Combine(orginPath, attachmentFullPath);

                            // With the "oss" setting the folder is joined with "/" instead of
                            // Path.Combine, which uses the platform separator: "D/5" and "js" give
                            // "D/5/js", or just "D/5" when the folder is empty.
                            var attachmentType = AppRuntime.Config.Get("path.attachmentType");
                            if (attachmentType == "oss") {
                                if (string.IsNullOrEmpty(attachmentFullPath)) {
                                    uploadpath = orginPath;
                                } else {
                                    uploadpath = orginPath + "/" + attachmentFullPath;
                                }
                            }

                            var attController = AppRuntime.Service.Resolve<CYVIVO.Common.Attachments.AttachmentController>();
                            attController.FileStorage(fileName, attachment.Content, uploadpath);

                            // The stored path is folder plus name, e.g. "D/5/js/app.js", and it is
                            // also the key used to find an existing row.
                            attachment.FilePath = uploadpath + "/" + fileName;

                            var originAtt = original_files.Where(o => o.FilePath == attachment.FilePath).FirstOrDefault();
                            // A row already stored under the same path is updated in place, so a
                            // re-upload does not add a second row for that path.
                            if (originAtt != null)
                            {
                                originAtt.FilePath = attachment.FilePath;
                                originAtt.FileName = attachment.FileName;
                                originAtt.UpdateDate = DateTime.Now;
                                originAtt.FileSize = attachment.FileSize;


                                RepositoryFactory.Save(originAtt);
                            }
                            else
                            {
                                RepositoryFactory.Save(attachment);
                            }

                        }


                    }


                    // Runs after the loop, so the chart's AttachmentUrl ("D/5" in the example) is
                    // saved in the same transaction as the attachment rows; WebBoardChartUrl later
                    // appends "/index.html" to it.
                    var owner = RF.GetById<CYVIVO.Dashboard.WebCustomes.WebBoardChart>(attachment1.OwnerId);
                    owner.AttachmentUrl = dir + "/" + attachment1.OwnerId.ToString();
                    RepositoryFactory.Save(owner);

                    // Reached only when every save above succeeded; any throw skips it.
                    ts.Complete();
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return attachments;
        }

        /// <summary>
        /// Removes only the stored file, by name and path, through the attachment controller and
        /// touches no row; the attachment repository calls it before deleting the row.
        /// </summary>
        public virtual void DeleteAttachmentFile(WebBoardChartAttachment attachment)
        {
            var attController = AppRuntime.Service.Resolve<CYVIVO.Common.Attachments.AttachmentController>();

            attController.DeleteFile(attachment.FileName, attachment.FilePath);
            

        }

        /// <summary>
        /// Drops everything up to and including the first separator, checking backslash before
        /// slash, so "a\b/c.js" becomes "b/c.js".
        /// </summary>
        private string getIgonreFirstDirPath(string fullPathName) {
            if (fullPathName.Contains("\\"))
            {
                fullPathName = fullPathName.Substring(fullPathName.IndexOf("\\") + 1);
            }
            else if (fullPathName.Contains("/"))
            {
                fullPathName = fullPathName.Substring(fullPathName.IndexOf("/") + 1);
            }
            return fullPathName;
        }

        /// <summary>
        /// Keeps the part before the last separator, again checking backslash first, so
        /// "js\lib\x.js" gives "js\lib".
        /// </summary>
        private string getPathInSubFile(string fullPathName) {
            if (fullPathName.Contains("\\"))
            {
                return fullPathName.Substring(0, fullPathName.LastIndexOf("\\"));
            }
            else if (fullPathName.Contains("/"))
            {
                return fullPathName.Substring(0, fullPathName.LastIndexOf("/"));
            }
            //文件在上传文件夹根目录下
            return string.Empty;
        }

        /// <summary>
        /// Empty means the chart's root folder and is allowed.
        /// </summary>
        private static bool isRelativeSubPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }
            if (Path.IsPathRooted(path) || path.Contains(":"))
            {
                return false;
            }
            return !path.Split('/', '\\').Any(s => s.Trim() == "..");
        }

        /// <summary>
        /// Example: "app.js" passes, while "../x" and "." fail.
        /// </summary>
        private static bool isPlainFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            return fileName.IndexOfAny(new[] { '/', '\\', ':' }) < 0
                && fileName.Trim() != ".."
                && fileName.Trim() != ".";
        }

        [ApiService("初始化一个电视端设备")]
        [return: ApiReturn("返回电视端设备 CYVIVO.Dashboard.WebCustomes.WebBoardDevice")]
        public virtual WebBoardDevice GenerateWebBoardDevice([ApiParameter("高度")] decimal height, [ApiParameter("宽度")] decimal width )
        {
            var newobj = new WebBoardDevice();
            var list = this.Query<WebBoardDevice>().OrderByDescending(o => o.CreateDate).ToList();
            // The number after the name prefix is the largest existing Id plus one: Ids 3 and 7
            // give 8, and no devices give 1. The descending date order has no effect on Max, and
            // Convert.ToInt32 rounds a fractional Id to the nearest integer.
            double newid = 0;
            if (list.Count > 0)
            {
                newid = list.Max(o => o.Id);
            }

            newobj.Name = "未命名设备-" + (Convert.ToInt32(newid) + 1).ToString();
            newobj.Height = height;
            newobj.Width = width;
            // Saving applies WebBoardDeviceConfig's required and non-duplicate rules to the
            // generated Name.
            RepositoryFactory.Save(newobj);
            return newobj;
        }

        [ApiService("获取电视端设备列表-依设备Id")]
        [return: ApiReturn("返回电视端设备列表 List&lt;CYVIVO.Dashboard.WebCustomes.WebBoardDevice&gt;")]
        public virtual EntityList<WebBoardDevice> FetchWebBoardDeviceList([ApiParameter("设备ID,如0返所有")] double? TVId)
        {
            var q = this.Query<WebBoardDevice>();

            // A null or non-positive TVId skips the Id condition; results are sorted by ascending
            // Width.
            if (TVId != null)
            {
                if (TVId > 0)
                {
                    q.Where(o => o.Id == TVId);
                }
            }

            return q.OrderBy(o => o.Width).ToList();
        }

        /// <summary>
        /// Exposed as FetchWebBoardDeviceList2 so its API name does not clash with the single-Id
        /// overload above.
        /// </summary>
        [ApiService("获取电视端设备列表-依设备Id列表", Name = "FetchWebBoardDeviceList2")]
        [return: ApiReturn("返回电视端设备列表 List&lt;CYVIVO.Dashboard.WebCustomes.WebBoardDevice&gt;")]
        public virtual EntityList<WebBoardDevice> FetchWebBoardDeviceList([ApiParameter("设备ID列表")] List<double> TVIds)
        {
            var q = this.Query<WebBoardDevice>();

            // An empty list skips the Id condition; a null list would throw on Count.
            if (TVIds.Count > 0)
            {
                q.Where(o => TVIds.Contains(o.Id));
            }

            return q.OrderBy(o => o.Width).ToList();
        }

        [ApiService("更新电视端看板配置")]
        [return: ApiReturn("返回 空")]
        public virtual void UpdateWebBoardDeviceLayout([ApiParameter("设备ID")] double TVId, [ApiParameter("配置JSON")] string layoutJSON)
        {
            // Ids of zero or below are rejected before any query, with the same message as a
            // missing device.
            if (TVId <= 0)
            {
                throw new Domain.Validation.ValidationException("设备Id不存在");
            }
            var device = this.Query<WebBoardDevice>().Where(o => o.Id == TVId).FirstOrDefault();
            if (device == null) {
                throw new Domain.Validation.ValidationException("设备Id不存在");
            }
            // The layout string is stored as given and replaces the previous one; it is not parsed
            // here.
            device.LayoutJSON = layoutJSON;
            RepositoryFactory.Save(device);
        }

        [ApiService("获取看板图表列表")]
        [return: ApiReturn("返回看板图表列表 List&lt;CYVIVO.Dashboard.WebCustomes.WebBoardChart&gt;")]
        public virtual EntityList<WebBoardChart> FetchBoardChartList()
        {
            return this.Query<WebBoardChart>().OrderBy(o => o.Name).ToList();
        }

        public virtual bool IsExistWebBoardChartType() {
            // True when a chart named "HOME" exists; WebBoardChartUrl reads the same chart.
            return this.Query<WebBoardChart>().Where(x => x.Name == "HOME").Count() > 0;
        }

        public virtual string WebBoardChartUrl() {
            // Returns an empty string when this setting is missing or empty, or when no "HOME"
            // chart exists.
            var webBoardChartUrl = AppRuntime.Config.Get<string>("WebBoardChartUrl", null);
            if (string.IsNullOrEmpty(webBoardChartUrl)) {
                return "";
            }

            var chart = this.Query<WebBoardChart>().Where(x => x.Name == "HOME").FirstOrDefault();

            if (chart != null) {
                // No separator is added, so base B and AttachmentUrl "D/5" give "BD/5/index.html";
                // the configured base must end as the URL needs.
                return webBoardChartUrl + chart.AttachmentUrl + "/index.html";
            }else {
                return "";
            }


        }

    }
}
