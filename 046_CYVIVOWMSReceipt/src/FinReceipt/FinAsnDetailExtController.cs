/*
 * Manages photo attachments for receipt details: it lists them by item, searches details by
 * receipt number or label and flags those whose item already has attachments, and syncs a detail's
 * photos with the list a client sends. Saving runs in a fixed order. It deletes stored attachments
 * the client no longer references, inserts records for new photos inside a "MES" transaction,
 * uploads the bytes over FTP only after that commit, then pushes the remaining addresses to a sync
 * service. Attachments are matched to details through Owner.ItemId, so the lookups treat all
 * details of one item as sharing the same attachments.
 */
using CYVIVO.Api;
using static CYVIVO.AppRuntime;
using CYVIVO.Common.Attachments;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Instances.Ftp;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt.AsnAttachment;
using CYVIVO.FeiShu.Trancefer.FeiShu;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYVIVO.WMS.Receipt.FinReceipt
{
    public partial class FinAsnDetailExtController: DomainController
    {
        #region 获取asn信息

        /// <summary>
        /// 获取item附件
        /// </summary>
        public virtual EntityList<FinAsnDetailAttachment> FindItemAttachments(double itemId)
        {
            // Filtering on the owner's ItemId returns attachments saved under any detail of this
            // item, not only under one detail.
            var exp = Query<FinAsnDetailAttachment>()
            .Where(t => t.Owner.ItemId == itemId);

            return exp.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        #region 照片相关方法

        /// <summary>
        /// 获取ASN照片信息
        /// </summary>
        /// <param name="asnDtlId">ASN明细Id</param>
        /// <returns>Asn照片信息列表</returns>
        [ApiService("图片拍照 ")]
        [return: ApiReturn("返回图片数据:FinAsnAttachmentVO")]
        public virtual IList<FinAsnAttachmentVO> ShowAsnPhotoWithAttchmentByAsnId([ApiParameter("asn明细ID")] double asnDtlId)
        {
            // Src is this prefix followed by FilePath with leading slashes removed; e.g. prefix P
            // and path "/a/b" give "Pa/b".
            var exFeishuUrl = AppConfig.Config.Get<string>("FeiShu:AccessFeiShuUrlPre");
            // The detail is loaded only for its ItemId; photos of every detail with that item are
            // returned.
            var finAsnDtl = RF.GetById<FinAsnDetail>(asnDtlId);
            var query = DB.Query<FinAsnDetailAttachment>()
                          .Where(t => t.Owner.ItemId == finAsnDtl.ItemId)
                          .ToList();
            // A null FilePath makes Src just the prefix, because concatenating null adds nothing.
            var media = query.Select(x => new FinAsnAttachmentVO
            {
                AsnFileType = x.AsnFileType,
                FileType = x.FileType,
                ImageId = x.Id,
                Src = exFeishuUrl + x.FilePath?.TrimStart('/'),
                FileName = x.FileName
            })
              .ToList();

            return media;
        }
        #endregion
        /// <summary>
        /// 根据单号搜索明细
        /// </summary>
        /// <param name="keyword">keyword</param>
        /// <returns>IList&lt;FinAsnDtlVO&gt;</returns>
        [ApiService("根据单号获取明细信息")]
        [return: ApiReturn("返回图片数据:IList<FinAsnDtlVO>")]
        public virtual IList<FinAsnDtlVO> GetAsnDtl([ApiParameter("输入asn单号或者标签号")] string keyword)
        {
            // The keyword matches as a substring of the receipt number or of any serial label. The
            // serial join yields one row per label, so Distinct over the projected fields, which
            // exclude the label, brings this back to one row per detail.
            var queryResult = DB.Query<FinAsnDetail>()
                .LeftJoin<FinAsn>((a, b) => a.AsnId == b.Id)
                .LeftJoin<AsnSn>((a, c) => a.Id == c.AsnDetailId)
                .LeftJoin<CYVIVO.Items.Item>((a, i) => a.ItemId == i.Id)
                .LeftJoin<ErpWarehouse>((a, wa) => a.ToErpWarehouseId == wa.Id)
                .Where<FinAsn, AsnSn>((a, b, c) => b.No.Contains(keyword) || c.SN.Contains(keyword))
                .Select<FinAsn, ErpWarehouse, AsnSn, CYVIVO.Items.Item>((dtl, finAsn, wa, asnSn, i) => new
                {
                    LineNo = dtl.LineNo,
                    No = finAsn.No,
                    Id = dtl.Id,
                    Code = i.Code,
                    ItemId = i.Id,
                    Name = i.Name,
                    Lot = dtl.Lot,
                    ExpectQty = dtl.ExpectQty,
                    WarehouseNameStr = wa.Name
                }).Distinct()
                .ToList<FinAsnDtlDto>(null);

            // WarehouseName codes are 0 for an empty name, 1 if it contains 成品仓 (checked first, so
            // a name containing both gets 1), 2 if it contains 配件仓, and 0 otherwise.
            var result = queryResult.Select(x => new FinAsnDtlVO
            {
                No = x.No,
                Id = x.Id,
                Code = x.Code,
                Name = x.Name,
                Lot = x.Lot,
                ItemId = x.ItemId,
                ExpectQty = x.ExpectQty,
                LineNo = x.LineNo,
                WarehouseName =  string.IsNullOrEmpty(x.WarehouseNameStr) 
           ? 0m  
           : (x.WarehouseNameStr.Contains("成品仓") ? 1m : x.WarehouseNameStr.Contains("配件仓") ? 2m : 0m) 
            })
            .ToList();
            // Ids are cast to double? so the list can be compared with Owner.ItemId in the
            // Contains filter below.
            var itemIds = result
                .Select(x => (double?)x.ItemId)
                .Distinct()
                .ToList();

            // Grouping runs in memory after ToList, and the dictionary serves only as a set of
            // item ids that have at least one attachment.
            var attachments = DB.Query<FinAsnDetailAttachment>()
                .Where(att => att.OwnerId != null && itemIds.Contains(att.Owner.ItemId))
                .ToList()
                .GroupBy(att => att.Owner.ItemId)
                .ToDictionary(g => g.Key, g => true);
            result.ForEach(x =>
            {
                // Status is 1 when the row's item has any attachment, else 0.
                x.Status = attachments.ContainsKey(x.ItemId) ? 1 : 0;
            });
            return result;
        }

        /// <summary>
        /// The list is treated as the full desired set. Entries with ImageId keep existing
        /// attachments, entries without one are new uploads, and stored attachments not referenced
        /// are deleted.
        /// </summary>
        [ApiService("存储ASN照片信息")]
        public virtual void SaveAsnPhoto(
            [ApiParameter("{FileName:文件名,FileContent:文件内容}")] List<FinAsnDetailPhotoInfoDto> photoInfoDtos,
            [ApiParameter("{asnId:asnId}")] double asnDetailId)
        {
            // An empty list returns at once and leaves stored photos untouched rather than
            // clearing them.
            if (!photoInfoDtos.Any()) return;

            var asnFileTypes = new List<decimal>();
            foreach (var photoInfoDto in photoInfoDtos)
            {
                asnFileTypes.Add(photoInfoDto.AsnFileType);
            }
            // All entries must share one type. E.g. [CP, CP] passes, but [CP, PJ] throws before
            // anything is deleted or saved.
            bool allOne = asnFileTypes.All(t => t == (int)AsnFileTypeEnum.CP);
            bool allTwo = asnFileTypes.All(t => t == (int)AsnFileTypeEnum.PJ);
            if (!allOne && !allTwo)
            {
                throw new System.InvalidOperationException("不支持混合类型：" + string.Join(",", asnFileTypes));
            }
            if (photoInfoDtos == null)
            {
                photoInfoDtos = new List<FinAsnDetailPhotoInfoDto>();
            }

            var itemModelIdGuideDtos = photoInfoDtos?.Where(dto => dto != null && dto.ImageId.HasValue).ToList();

            var finAsnDetailAttachments = GetFinAsnDetailAttachment(asnDetailId);

            List<double> currentDeleteIds = finAsnDetailAttachments.Select(a => a.Id).ToList() ?? new List<double>();

            List<double> deleteIds = new List<double>();
            // E.g. stored Ids {5,6,7} with kept Ids {6} delete {5,7}; if no entry carries an
            // ImageId, every stored attachment is deleted.
            if (itemModelIdGuideDtos.Any())
            {
                List<double> inputIds = itemModelIdGuideDtos.Select(dto => dto.ImageId.Value).ToList();
                deleteIds = currentDeleteIds.Except(inputIds).ToList();
            }
            else
            {
                deleteIds = currentDeleteIds;
            }
            if (deleteIds.Any())
            {
                // Deletion runs before and outside the transaction below, so it stays in effect
                // even if the new inserts roll back.
                DeleteImagesFunc(deleteIds, finAsnDetailAttachments, asnDetailId);
            }

            var photoInfoDtoNews = photoInfoDtos.Where(dto => dto != null && !dto.ImageId.HasValue).ToList();
            // The check uses the lowercased text after the last dot: "Photo.JPG" gives "jpg" and
            // passes, while "a.tar.gz" gives "gz" and is rejected.
            var acceptedType = new List<string> { "png", "jpg", "jpeg", "bmp", "gif", "webp", "psd", "svg", "tiff", "jfif", "pdf" };
            var oldFullAddresses = new List<string>();
            // 先收集所有附件的 FTP 上传任务，数据库事务提交后再统一上传
            var pendingUploads = new List<(FinAsnDetailAttachment Attachment, string FileName, byte[] FileData, string FilePath)>();
            var ftpFactory = new FtpFactory();
            // Records are saved inside this scope, so any failure on any photo rolls back every
            // insert made by this call.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                try
                {
                    foreach (var photoInfoDto in photoInfoDtoNews)
                    {
                        var imageData = photoInfoDto.FileContent;
                        if (!(imageData.Count() > 0))
                        {
                            throw new ValidationException(("图片【" + (photoInfoDto.FileName ?? "未知名称") + "】内容为空，不能上传。").L10N());
                        }
                        if (string.IsNullOrWhiteSpace(photoInfoDto.FileName))
                        {
                            throw new ValidationException("图片文件名不能为空，请传入包含扩展名的文件名（如 photo.jpg）。".L10N());
                        }
                        // A name without a dot, such as "photo", splits into one part and is
                        // rejected.
                        var fileNameArr = photoInfoDto.FileName.Split('.');
                        if (fileNameArr.Length <= 1)
                        {
                            throw new ValidationException(("图片【" + photoInfoDto.FileName + "】文件名格式错误，必须包含扩展名（如 .jpg）。").L10N());
                        }
                        var fileExt = fileNameArr[fileNameArr.Length - 1].ToLower();
                        if (!acceptedType.Contains(fileExt))
                        {
                            throw new ValidationException(("图片【" + photoInfoDto.FileName + "】文件类型不支持，仅支持：" + string.Join(",", acceptedType)).L10N());
                        }
                        try
                        {
                            int imageDataCount = imageData.Length;
                            if (imageDataCount == 0)
                            {
                                throw new ValidationException(("图片【" + photoInfoDto.FileName + "】数据为空，不能上传。").L10N());
                            }
                            var fileSize = ConvertBytesToFileSizeString(imageDataCount);
                            // A fresh GUID path keeps each upload from overwriting an earlier file
                            // with the same name.
                            var fileId = $"FeishuPhoto/{Guid.NewGuid()}";
                            // The record is saved now, but the file itself is uploaded only after
                            // commit, using this same fileId as its path.
                            var asnDtlAttachment = SaveFinAsnDetailAttachment(photoInfoDto.FileName, fileId, fileExt, fileSize, asnDetailId, photoInfoDto.AsnFileType, photoInfoDto.FileType);
                            // 收集待上传 FTP 任务，事务提交后再统一等待
                            pendingUploads.Add((asnDtlAttachment, photoInfoDto.FileName, photoInfoDto.FileContent, fileId));
                        }
                        catch (FormatException ex)
                        {
                            throw new ValidationException(("图片【" + photoInfoDto.FileName + "】内容格式错误，不是有效的Base64编码。").L10N());
                        }
                        catch (Exception ex)
                        {
                            // This catch also receives the ValidationException thrown above and
                            // rethrows it as a plain Exception prefixed with the file name.
                            throw new Exception(("图片【" + photoInfoDto.FileName + "】上传失败：" + ex.Message).L10N());
                        }

                    }
                    // 全部成功 → 提交
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // Because Complete was not reached, leaving the scope rolls back the inserts;
                    // the message nests the inner message.
                    throw new Exception(("图片批量上传失败，已回滚：" + ex.Message).L10N());
                }
            }

            // 事务提交完毕后，统一等待 FTP 上传结果
            // 先收集所有 Task，再 await，避免逐个串行 await 导致后续任务尚未启动
            var failedAddresses = new HashSet<string>();
            // Uploading after commit means no file is sent for a rolled-back record. A failed
            // upload leaves its record saved and is only logged.
            if (pendingUploads.Count > 0)
            {
                // 构建所有上传 Task（异步进行）
                var ftpTasks = pendingUploads
                    .Select(p => ftpFactory.FtpStorageAsync(
                        p.Item2,    // fileName
                        p.Item3,    // fileData
                        p.Item4))   // filePath
                    .ToList();

                // 等待全部任务完成（不逐个 await，所有的 FTP 并行执行）
                Task.WhenAll(ftpTasks).GetAwaiter().GetResult();

                // 任务全部结束后，逐个收集失败结果
                var failedMessages = new List<string>();
                // ftpTasks was built from pendingUploads in the same order, so index i pairs each
                // task with its attachment.
                for (var i = 0; i < pendingUploads.Count; i++)
                {
                    var task = ftpTasks[i];
                    var pending = pendingUploads[i];
                    // WhenAll has already finished, so Result does not block; false marks a failed
                    // upload.
                    if (!task.Result)
                    {
                        var f = pending.Attachment;
                        failedAddresses.Add(f.FullAddress);
                        failedMessages.Add("附件Id=" + f.Id + "," + "文件名=" + f.FileName);
                    }
                }
                if (failedMessages.Count > 0)
                {
                    Logger.Error("ASN照片FTP上传失败（附件记录已保存，需人工补传）：" + string.Join("；", failedMessages));
                }
            }

            // 事务提交完毕后，再将上传成功的附件推送到妙搭飞书打点看板
            try
            {
                // Re-reads every attachment of the detail, including kept ones, and leaves out
                // addresses whose upload failed in this call.
                var allFullAddresses = GetFinAsnDetailAttachment(asnDetailId)
                    .Select(a => a.FullAddress)
                    .Where(p => !string.IsNullOrWhiteSpace(p) && !failedAddresses.Contains(p))
                    .Distinct()
                    .ToList();

                // The inner join gives a null code when the detail or its item is not found.
                var itemCode = DB.Query<FinAsnDetail>()
                    .Join<CYVIVO.Items.Item>((dtl, item) => dtl.ItemId == item.Id)
                    .Where(dtl => dtl.Id == asnDetailId)
                    .Select<CYVIVO.Items.Item>((dtl, item) => new { Code = item.Code })
                    .FirstOrDefault<FinAsnDtlDto>()?.Code;
                // Any error from this call is caught below and logged, so the save still returns
                // normally.
                Service.Resolve<CYVIVO.FeiShu.Trancefer.FeiShu.SmomToFeishuSyncService>().RealViewToMiaoDa(itemCode, allFullAddresses);
            }
            catch (Exception ex)
            {
                Logger.Error("妙搭回传失败（不影响照片上传）：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 保存ASN明细附件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="filePath">文件保存路径/id</param>
        /// <param name="fileExt">文件扩展名</param>
        /// <param name="fileSize">文件大小</param>
        /// <param name="asnId">表DOSIE_ASNETAIL主键Id</param>
        /// <returns>附件对象</returns>
        public virtual FinAsnDetailAttachment SaveFinAsnDetailAttachment(string fileName, string filePath, string fileExt, string fileSize, double asnId,decimal asnFileType,string fileType)
        {
            // FullAddress adds the file name to the path, e.g. prefix P, path "X/g", name "a.jpg"
            // give "PX/g/a.jpg". ShowAsnPhotoWithAttchmentByAsnId builds Src from prefix and
            // FilePath alone.
            var exFeishuUrl = AppConfig.Config.Get<string>("FeiShu:AccessFeiShuUrlPre");
            var attachment = new FinAsnDetailAttachment
            {
                FileName = fileName,
                FilePath = filePath,
                FileExtesion = fileExt,
                FileSize = fileSize,
                OwnerId = asnId,
                FullAddress = exFeishuUrl + filePath + "/" + fileName,
                AsnFileType=asnFileType,
                FileType=fileType,
            };
            // The record is saved immediately; when called from SaveAsnPhoto this happens inside
            // the caller's transaction.
            RF.Save(attachment);
            return attachment;
        }

        #endregion
    }
}
