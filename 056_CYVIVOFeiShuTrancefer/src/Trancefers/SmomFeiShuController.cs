/*
 * Serves SmomFeishuSyncConfig rows: it saves them, looks them up by id, name, sync type or
 * criteria, and starts a sync through SmomToFeishuSyncService. SaveItemPhoto makes an item's photo
 * attachments match the DTO list it is given. It first deletes local attachments whose ids are not
 * in the list. It then uploads the DTOs that have no ImageId, and each upload triggers a real-time
 * push for the config found under the fixed photo config name. The settings are read through
 * getConfig and GetFeishuSyncData before any photo work starts.
 */
using CYVIVO.Api;

using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 飞书非表格同步控制器
    /// </summary>
    public class SmomFeiShuController : DomainController
    {
        /// <summary>
        /// 添加飞书同步配置
        /// </summary>
        public virtual SmomFeishuSyncConfig AddSmomFeiShuData(SmomFeishuSyncConfig smomFeiShuData)
        {
            // Saves through the repository and returns the same object it was given, so the caller
            // gets it back after the save.
            RepositoryFactory.Save(smomFeiShuData);

            return smomFeiShuData;
        }
        /// <summary>
        /// 执行同步的方法
        /// </summary>
        [ApiService]
        public virtual void ExecuteSmomFeiShuData(SmomFeishuSyncConfig smomFeiShuData)
        {
            // Casts the double Id to long for the sync service, which does the actual sync.
            AppRuntime.Service.Resolve<CYVIVO.FeiShu.Trancefer.FeiShu.SmomToFeishuSyncService>().SyncViewToFeishu((long)smomFeiShuData.Id);
        }

        /// <summary>
        /// 查询飞书数据
        /// </summary>
        public virtual EntityList<SmomFeishuSyncConfig> GetFeiShuFun()
        {
            IEntityQueryer<SmomFeishuSyncConfig> query = DB.Query<SmomFeishuSyncConfig> ();
            var smomFeiShu = query.ToList();
            return smomFeiShu.AsEntityList();
        }


        /// <summary>
        /// 根据ID查询飞书同步信息
        /// </summary>
        public virtual SmomFeishuSyncConfig getSmomFeishuSyncConfig(double id)
        {
            IEntityQueryer<SmomFeishuSyncConfig> query = DB.Query<SmomFeishuSyncConfig>();
            // An id of 0 adds no filter, so the method returns the first row of the whole table,
            // or null if the table is empty.
            if (id!=0)
            {
                query = query.Where(p=>p.Id == id);
            }
            SmomFeishuSyncConfig feishuData = query.FirstOrDefault();
            return feishuData;
        }
        /// <summary>
        /// 根据配置名称查询飞书同步信息
        /// </summary>
        public virtual SmomFeishuSyncConfig GetSmomFeishuSyncConfigByName(string configName)
        {
            CYVIVO.Domain.IEntityQueryer<SmomFeishuSyncConfig> query = DB.Query<SmomFeishuSyncConfig>();
            // A null or empty name also skips the filter and returns the first config of any name.
            if (!string.IsNullOrEmpty(configName))
            {
                query = query.Where(p => p.ConfigName == configName);
            }
            return query.FirstOrDefault();
        }


        /// <summary>
        /// 查询定时同步的飞书数据
        /// </summary>
        public virtual EntityList<SmomFeishuSyncConfig> GetFeiShuDataBySyncType()
        {
            IEntityQueryer<SmomFeishuSyncConfig> query = DB.Query<SmomFeishuSyncConfig>();
            // Only configs whose SyncType is Scheduled are returned.
            query = query.Where(p => p.SyncType == SyncTypeCategory.Scheduled);
            var smomFeiShu = query.ToList();
            return smomFeiShu.AsEntityList();
        }



        /// <summary>
        /// 查询飞书数据
        /// </summary>
        public virtual EntityList<SmomFeishuSyncConfig> GetFeiShuData(SmomFeishuSyncConfigCriteria smomFeishuSyncConfigCriteria)
        {


            IEntityQueryer<SmomFeishuSyncConfig> query = DB.Query<SmomFeishuSyncConfig>();
            // Filters are ANDed together, and the name and description are matched as substrings.
            // Empty criteria return every row.
            if (smomFeishuSyncConfigCriteria.ConfigName.IsNotEmpty())
            {
                query = query.Where(p => p.ConfigName.Contains(smomFeishuSyncConfigCriteria.ConfigName));
            }
            if (smomFeishuSyncConfigCriteria.Status.HasValue)
            {
                query = query.Where(config => config.Status == smomFeishuSyncConfigCriteria.Status);
            }
            if (smomFeishuSyncConfigCriteria.Description.IsNotEmpty())
            {
                query = query.Where(config => config.Description.Contains(smomFeishuSyncConfigCriteria.Description));
            }
            var result = query.ToList();
            return result;
        }

        /// <summary>
        /// 存储物料照片信息
        /// </summary>
        [ApiService("存储物料照片信息")]
        public virtual void SaveItemPhoto([ApiParameter("{FileName:文件名,FileContent:文件内容}")] List<ItemPhotoInfoDto> photoInfoDtos,
             [ApiParameter("{itemId:物料Id}")] double itemId
            )
        {
            var config = getConfig();
            // The config is looked up before the DTOs are checked, so a missing or empty
            // FeishuSyncIds setting throws even when no photos are sent.
            var feishuSyncConfig = GetFeishuSyncData("物料照片回传飞书多维表格", config);
            if (photoInfoDtos == null)
            {
                photoInfoDtos = new List<ItemPhotoInfoDto>();
            }

            // 过滤有效DTO并处理差异
            var validDtos = photoInfoDtos.Where(dto => dto != null && dto.ImageId.HasValue).ToList();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var itemAttachments = itemExtController.GetItemAttachment(itemId);
            // A null attachment list becomes an empty id list, so the difference below still
            // works.
            var localItemAttachments = itemAttachments?.Select(a => a.Id).ToList() ?? new List<double>();
            var idsToDelete = new List<double>();
            // The local ids missing from the DTOs are deleted; e.g. local [1,2,3] and DTO ImageIds
            // [2] give [1,3]. With no DTO carrying an ImageId, which includes a null list, every
            // local attachment is deleted.
            if (validDtos.Any())
            {
                var dtoIds = validDtos.Select(dto => dto.ImageId.Value).ToList();
                idsToDelete = localItemAttachments.Except(dtoIds).ToList();
            }
            else
            {
                idsToDelete = localItemAttachments;
            }
            // 执行批量删除（只要有删除需求就删，包括全部删除）
            if (idsToDelete.Any())
            {
                // Deletion runs in its own scope before the upload scope below opens, so it is not
                // inside the upload transaction.
                DeleteImagesFunc(idsToDelete, itemAttachments, itemId);
            }

            // A DTO with no ImageId counts as a new photo to upload.
            var newPhotoDtos = photoInfoDtos
            .Where(dto => dto != null)
            .Where(dto => !dto.ImageId.HasValue)
            .ToList();

            // The whole upload batch shares one scope, which is completed only after every DTO
            // succeeds.
            using (var scope = DbAccesserFactory.TransactionScope(TaskManagementEntityDataProvider.ConnectionStringName))
            {
                try
                {
                    foreach (var dto in newPhotoDtos)
                    {
                        if (string.IsNullOrWhiteSpace(dto.FileContent))
                            throw new ValidationException(("图片【" + (dto.FileName ?? "未知名称") + "】内容为空，不能上传。").L10N());
                        if (string.IsNullOrWhiteSpace(dto.FileName))
                            throw new ValidationException("图片文件名不能为空，请传入包含扩展名的文件名（如 photo.jpg）。".L10N());
                        // The last dot-separated part is taken as the extension: "a.b.PNG" gives
                        // "png", while "photo" with no dot is rejected.
                        var fileNameParts = dto.FileName.Split('.');
                        if (fileNameParts.Length <= 1)
                            throw new ValidationException(("图片【" + dto.FileName + "】文件名格式错误，必须包含扩展名（如 .jpg）。").L10N());

                        string extensions = fileNameParts[fileNameParts.Length - 1].ToLower();

                        try
                        {
                            // Strips an optional data-URL prefix ending in a comma; content with
                            // no comma is taken as plain Base64.
                            var conent = dto.FileContent.Substring(dto.FileContent.IndexOf(',') + 1);
                            // Invalid Base64 throws FormatException, which the first catch below
                            // turns into a validation message.
                            byte[] bytes = Convert.FromBase64String(conent);
                            if (bytes.Length == 0)
                                throw new ValidationException(("图片【" + dto.FileName + "】数据为空，不能上传。").L10N());
                            // The size is stored as readable text on the attachment record, such
                            // as "1.5KB".
                            string size = ConvertBytesToFileSizeString(bytes.Length);
                            // Each upload gets a fresh path made of a fixed folder and a new GUID,
                            // so files with the same name do not collide.
                            string filePath = $"{"FeishuPhoto"}/{Guid.NewGuid()}";

                            // The attachment record is saved before the bytes are stored; both
                            // happen inside the scope.
                            ItemAttachment itemAttachment = itemExtController.SaveItemAttachment(
                                dto.FileName,
                                filePath,
                                extensions,
                                size,
                                itemId
                            );

                            AppRuntime.Service.Resolve<AttachmentController>().FileStorage(dto.FileName, bytes, filePath);

                            var service = AppRuntime.Service.Resolve<CYVIVO.FeiShu.Trancefer.FeiShu.SmomToFeishuSyncService>();
                            // Sends a real-time push for this item after each photo, so a batch of
                            // N new photos makes N pushes.
                            service.RealViewToFeishu((long)feishuSyncConfig.Id, itemId);
                        }
                        catch (FormatException)
                        {
                            throw new ValidationException(("图片【" + dto.FileName + "】内容格式错误，不是有效的Base64编码。").L10N());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(("图片【" + dto.FileName + "】上传失败：" + ex.Message).L10N());
                        }
                    }
                    // Reached only when every new DTO was handled; an exception skips it and the
                    // scope is not completed.
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // Wraps every failure a second time, so a caller sees the batch message
                    // followed by the per-photo message.
                    throw new Exception(("图片批量上传失败，已回滚：" + ex.Message).L10N());
                }
            }
        }

        /// <summary>
        /// 获取飞书同步数据
        /// </summary>
        public virtual SmomFeishuSyncConfig GetFeishuSyncData(string configName, FeishuWebPdaConfigValue config)
        {
            // 1. 入参校验（空值/基本合法性）
            if (config == null)
                throw new ArgumentNullException(nameof(config), "飞书配置项不能为空");
            // Checks run in order: config object, then name, then the sync setting, so the first
            // missing input decides the error.
            if (string.IsNullOrEmpty(configName))
                throw new ValidationException("配置名称必填，请填写配置名称参数".L10N());
            if (string.IsNullOrEmpty(config.FeishuSyncIds))
                throw new ValidationException("飞书同步功能未配置，请先配置飞书同步功能".L10N());

            // 2. 解析飞书配置名称
            List<string> syncConfigName;
            try
            {
                // Pieces are not trimmed, so "A, B" gives "A" and " B", and " B" will not match a
                // config named "B".
                syncConfigName = config.FeishuSyncIds.Split(',').ToList();
            }
            catch (FormatException ex)
            {
                throw new ValidationException(("飞书同步配置名称格式错误：" + config.FeishuSyncIds + "，请检查配置是否为合法数字（多个名称用逗号分隔）").L10N(), ex);
            }

            // 3. 查询飞书同步配置
            var feishuSyncConfig = DB.Query<SmomFeishuSyncConfig>()
                .Where(p => syncConfigName.Contains(p.ConfigName) && p.ConfigName == configName)
                .FirstOrDefault();
            return feishuSyncConfig;
        }


        /// <summary>
        /// Deletes each attachment's stored file, then its record, inside one scope on the MES
        /// connection; ids not found in itemAttachments are skipped.
        /// </summary>
        private void DeleteImagesFunc(List<double> idsToDelete, EntityList<ItemAttachment> itemAttachments, double itemId)
        {
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var attachmentController = AppRuntime.Service.Resolve<AttachmentController>();
            try
            {
                using (var scope = DbAccesserFactory.TransactionScope(TaskManagementEntityDataProvider.ConnectionStringName))
                {
                    foreach (var deleteId in idsToDelete)
                    {
                        ItemAttachment itemPhoto = itemAttachments?.FirstOrDefault(a => a.Id == deleteId);
                        if (itemPhoto == null)
                            continue;
                        // 先删文件
                        if (!string.IsNullOrWhiteSpace(itemPhoto.FilePath)
                            && !string.IsNullOrWhiteSpace(itemPhoto.FileName))
                        {
                            // The file is deleted only when both path and name are set; a failure
                            // here leaves the loop and is rethrown below with the scope not
                            // completed.
                            attachmentController.DeleteFile(itemPhoto.FileName, itemPhoto.FilePath);
                        }

                        // 再删记录
                        try
                        {
                            // Errors from deleting the record are swallowed, so the loop goes on
                            // to the next id and the scope can still complete.
                            itemExtController.DeleteItemImages(deleteId, itemId);
                        }
                        catch
                        {

                        }
                    }
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("图片删除失败：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 将字节数转换为人类可读的文件大小（如1024字节 → "1KB"）
        /// </summary>
        /// <param name="bytes">文件字节数（需为有效长度）</param>
        private string ConvertBytesToFileSizeString(long bytes)
        {
            // Divides by 1024 until the value is under 1024 or TB is reached: 500 gives "500B",
            // 1536 gives "1.5KB", 1048576 gives "1MB".
            string[] sizeUnits = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unitIndex = 0;

            // 按1024进制转换（1024字节=1KB）
            while (size >= 1024 && unitIndex < sizeUnits.Length - 1)
            {
                size /= 1024;
                unitIndex++;
            }
            // The format "0.##" shows at most two decimals and drops trailing zeros.
            return $"{size:0.##}{sizeUnits[unitIndex]}"; // 保留2位小数，如1.5MB
        }


        /// <summary>
        /// 获取系统配置
        /// </summary>
        public virtual FeishuWebPdaConfigValue getConfig()
        {
            // Builds a new FeishuWebConfig on each call and reads its value keyed by the
            // SmomFeishuSyncConfig type.
            return ConfigService.GetConfig(new FeishuWebConfig(), typeof(SmomFeishuSyncConfig));
        }
    }
    /// <summary>
    /// One photo in a SaveItemPhoto request. FileContent may carry a prefix that ends in a comma,
    /// and only the text after the first comma is decoded.
    /// </summary>
    public class ItemPhotoInfoDto
    {
        public double? ImageId { get; set; } // null 表示新增
        public string FileContent { get; set; } // Base64字符串
        public string FileName { get; set; }      // 文件名（需含扩展名）
    }
}
