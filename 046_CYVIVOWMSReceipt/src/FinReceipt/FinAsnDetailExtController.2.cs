using CYVIVO.Api;
using CYVIVO.Common.Attachments;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.FeiShu.Trancefer.FeiShu;
using CYVIVO.Instances.Ftp;
using CYVIVO.WMS.Receipt.AsnAttachment;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Shipments;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CYVIVO.WMS.Receipt.FinReceipt.FinAsnDetailExtController;
using CYVIVO.Items;
namespace CYVIVO.WMS.Receipt.FinReceipt
{


    public class FinAsnDetailExtController : DomainController
    {
        public enum AsnFileTypeEnum
        {
            CP = 1, // 成品
            PJ = 2  // 配件
        }

        public virtual EntityList<FinAsnDetailAttachment> GetFinAsnDetailAttachment(double FinAsnDetailId)
        {
            var FinAsnDetailAttachments = Query<FinAsnDetailAttachment>().Where(p => p.OwnerId == FinAsnDetailId)
                .ToList(eagerLoadOptions: new Domain.EagerLoadOptions().LoadWithViewProperty());
            return FinAsnDetailAttachments;
        }
        public virtual List<AreaFinAsnDtlDto> GetFinAsnDtlList(List<double> detailListIds)
        {
            var items = DB.Query<FinAsnDetail>()
                .Join<CYVIVO.Items.Item>((f, item) => item.Id == f.ItemId)
                .Where(f => detailListIds.Contains(f.Id))
                .Select((f, item) => new
                {
                    FinAsnDetailId = f.Id,
                    SaleArea = item.SaleArea
                }).ToList<AreaFinAsnDtlDto>().ToList();
            return items;
        }

        private void DeleteImagesFunc(List<double> idsToDelete, Domain.EntityList<FinAsnDetailAttachment> FinAsnDetailAttachments, double FinAsnDetailId)
        {
            //这部分是附件表的处理流程
            var attachmentController = Service.Resolve<AttachmentController>();
            try
            {
                using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
                {
                    foreach (var deleteId in idsToDelete)
                    {
                        //这部分是结构体查找 并清除ftp硬盘记录清楚
                        var attachment = FinAsnDetailAttachments?.FirstOrDefault(a => a.Id == deleteId);
                        if (attachment == null) continue;

                        // 使用附件的 FilePath 属性来构建完整的文件路径
                        if (!string.IsNullOrWhiteSpace(attachment.FilePath) && !string.IsNullOrWhiteSpace(attachment.FileName))
                        {
                            attachmentController.DeleteFile(attachment.FileName, attachment.FilePath);
                        }

                        try
                        {
                            DeleteFinAsnDetailImages(deleteId, FinAsnDetailId);
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    // 提交事务
                    scope.Complete();

                }

            }
            catch (Exception ex)
            {
                throw new Exception($"图片删除失败：" + ex.Message, ex);
            }
        }
        //删除数据库图片表数据
        private void DeleteFinAsnDetailImages(double deleteId, double FinAsnDetailId)
        {
            var attachment = Query<FinAsnDetailAttachment>()
                .Where(p => p.Id == deleteId && p.OwnerId == FinAsnDetailId)
                .FirstOrDefault();
            if (attachment != null)
            {
                DB.Delete<FinAsnDetailAttachment>().Where(p => p.Id == attachment.Id).Execute();
            }
        }
        [ApiService("图片拍照 ")]
        [return: ApiReturn("返回图片数据:FinAsnAttachmentVO")]
        public virtual IList<CYVIVO.WMS.Receipt.AsnAttachment.FinAsnAttachmentVO> ShowAsnPhotoWithAttchmentByAsnId([ApiParameter("asn明细ID")] double asnDtlId)
        {
            var feishu = AppConfig.Config.Get<string>("FeiShu:AccessFeishuDevUrlPre");
            var datas = DB.Query<FinAsnDetailAttachment>() // 指定主表类型
                .Join<FinAsnDetail>((att, dtl) => att.OwnerId == dtl.Id && asnDtlId == dtl.Id).ToList();
            var listNew = datas.Select(x => new FinAsnAttachmentVO()
            {
                AsnFileType = x.AsnFileType,
                FileType = x.FileType,
                ImageId = x.Id,
                Src = feishu + x.FilePath?.TrimStart('/'),
                FileName = x.FileName
            }).ToList();

            return listNew;
        }
        [ApiService("根据单号获取明细信息")]
        [return: ApiReturn("返回图片数据:IList<FinAsnDtlVO>")]
        public virtual IList<CYVIVO.WMS.Receipt.AsnAttachment.FinAsnDtlVO> GetAsnDtl(
        [ApiParameter("输入asn单号或者标签号")] string keyword)
        {
            //也有可能是标签号 增加查询条件asnSN

            var dtl = DB.Query<FinAsnDetail>()
                .LeftJoin<FinAsn>((a, b) => a.AsnId == b.Id)
                .LeftJoin<AsnSn>((a, c) => a.Id == c.AsnDetailId)
                .LeftJoin<Item>((a, i) => a.ItemId == i.Id)
                .LeftJoin<ErpWarehouse>((a, wa) => a.ToErpWarehouseId == wa.Id)
                .Where<FinAsn, AsnSn>((a, b, c) => b.No.Contains(keyword) || c.SN.Contains(keyword))
                .Select<FinAsn, ErpWarehouse, AsnSn, Item>((dtl, finAsn, wa, asnSn, i) => new
                {
                    No = finAsn.No,
                    Id = dtl.Id,
                    Code = i.Code,
                    Name = i.Name,
                    Lot = dtl.Lot,
                    ExpectQty = dtl.ExpectQty,
                    WarehouseNameStr = wa.Name
                })
                  .Distinct()
                .ToList<FinAsnDtlDto>();


            var listNew = dtl.Select(x => new FinAsnDtlVO()
            {
                No = x.No,
                Id = x.Id,
                Code = x.Code,
                Name = x.Name,
                Lot = x.Lot,
                ExpectQty = x.ExpectQty,
                WarehouseName = !string.IsNullOrEmpty(x.WarehouseNameStr) && x.WarehouseNameStr.Contains("成品仓") ? 1 : (!string.IsNullOrEmpty(x.WarehouseNameStr) && x.WarehouseNameStr.Contains("配件仓") ? 2 : 0)
            }).ToList();

            // 检查照片是否上传
            var ids = listNew.Select(x => (double?)x.Id).ToList();
            var attachments = DB.Query<FinAsnDetailAttachment>()
                .Where(att => att.OwnerId != null && ids.Contains(att.OwnerId))
                .ToList()
                .GroupBy(att => att.OwnerId)
                .ToDictionary(g => g.Key, g => true); // 存储哪些ID有附件

            listNew.ForEach(x =>
            {
                x.Status = attachments.ContainsKey(x.Id) ? 1 : 0; // 有附件则为1，无则为0
            });

            return listNew;
        }


        [ApiService("获取显示对应仓库明细Id以及Asn单号信息")]
        public virtual FinAsnDtlVO GetAsnAnsDtlInfo(double dtlId, string no)
        {
            var waredtl = DB.Query<ErpWarehouse>()
            .Join<FinAsnDetail>((wa, dtl) => wa.Id == dtl.ToErpWarehouseId && dtl.Id == dtlId).FirstOrDefault();



            FinAsnDtlVO listNew = new FinAsnDtlVO();
            //这部分主要是为了获取的id以及单号
            listNew.Id = dtlId;
            listNew.No = no;
            //这部分是为了进行设置仓库类型 0为默认值 1为成品仓 2为配件仓
            if (waredtl != null && !string.IsNullOrWhiteSpace(waredtl.Name))
            {
                // 判断是否包含成品仓标识
                if (waredtl.Name.Contains("成品仓"))
                {
                    listNew.WarehouseName = 1; // 成品仓
                }
                else if (waredtl.Name.Contains("配件仓"))
                {
                    listNew.WarehouseName = 2; // 配件仓
                }
                else
                {
                    listNew.WarehouseName = 0; // 其他仓库
                }
            }
            else
            {
                // 仓库信息为空时默认为其他仓库
                listNew.WarehouseName = 0;
            }

            return listNew;
        }
        public virtual FinAsnDtlVO GetAsnAnsDtlAndWareName(string sn)
        {
            // 参数校验：避免空参数查询
            if (string.IsNullOrWhiteSpace(sn))
            {
                throw new ArgumentNullException(nameof(sn), "SN码不能为空或仅包含空白字符");
            }

            // 连表查询：FinAsnDetail -> ErpWarehouse
            var WareNameInfo = DB.Query<FinAsnDetail>()
                // 内连：只保留两表均匹配的记录（FinAsnDetail必须有对应AsnSn）
                .Join<AsnSn>((dtl, asnSn) => dtl.Id == asnSn.AsnDetailId && asnSn.SN == sn)
                .LeftJoin<ErpWarehouse>((dtl, wa) => dtl.ToErpWarehouseId == wa.Id)
                .LeftJoin<FinAsn>((dtl, finAsn) => dtl.AsnId == finAsn.Id)
                // 选择需要返回的字段
                .Select<AsnSn, ErpWarehouse, FinAsn>((dtl, asnSn, wa, finAsn) => new
                {

                    No = finAsn.No,
                    Id = dtl.Id,
                    // 仓库名称，若无匹配的仓库则为null
                    WarehouseName = wa.Name
                }).FirstOrDefault<FinAsnDtlVO>();

            return WareNameInfo;
        }

        [ApiService("存储ASN照片信息")]
        public virtual void SaveAsnPhoto(
            [ApiParameter("{FileName:文件名,FileContent:文件内容}")] List<FinAsnDetailPhotoInfoDto> photoInfoDtos,
            [ApiParameter("{asnId:asnId}")] double asnId
        )
        {
            if (photoInfoDtos == null || !photoInfoDtos.Any()) return;
            var smomFeiShuController = Service.Resolve<SmomFeiShuController>();
            FeishuWebPdaConfigValue feishuData = smomFeiShuController.getConfig();
            SmomFeishuSyncConfig rdata = new SmomFeishuSyncConfig();

            //处理一下类型 当然类型只有两种为成品件和配件件 新增同步表的标识 主要用于枚举标识
            List<decimal> asnFileTypes = new List<decimal>();
            foreach (var a in photoInfoDtos)
            {
                asnFileTypes.Add(a.AsnFileType);
            }

            //如果是类型都是1 那就成品件
            if (asnFileTypes.All(t => t == 1))
            {
                rdata = smomFeiShuController.GetFeishuSyncData("成品入库ASN成品回传飞书多维表格", feishuData);
            }
            //如果是类型都是2 那就配件
            else if (asnFileTypes.All(t => t == 2))
            {
                rdata = smomFeiShuController.GetFeishuSyncData("成品入库ASN配件回传飞书多维表格", feishuData);
            }
            else
            {
                throw new InvalidOperationException("不支持混合类型：" + string.Join(",", asnFileTypes));
            }



            if (photoInfoDtos == null)
            {
                photoInfoDtos = new List<FinAsnDetailPhotoInfoDto>();
            }

            // 筛选出需要保留的图片Id（非null的Id）
            var feishuDtos = photoInfoDtos
                .Where(dto => dto != null && dto.ImageId.HasValue)
                .ToList();

            // 获取当前单据下的所有图片
            var currentAttachments = GetFinAsnDetailAttachment(asnId);
            var currentAttachmentIds = currentAttachments
                ?.Select(a => a.Id)
                ?.ToList() ?? new List<double>();

            // 需要删除的图片Id = 当前图片Id - 保留的图片Id
            var idsToDelete = new List<double>();
            if (feishuDtos.Any())
            {
                var idsToKeep = feishuDtos.Select(dto => dto.ImageId.Value).ToList();
                idsToDelete = currentAttachmentIds.Except(idsToKeep).ToList();
            }
            else
            {
                // 如果没有传新的Id，则删除所有旧图片
                idsToDelete = currentAttachmentIds;
            }

            // 批量删除需要删除的旧图片
            if (idsToDelete.Any())
            {
                DeleteImagesFunc(idsToDelete, currentAttachments, asnId);
            }

            //类型为img图片的
            //显示对应图片的展示 用于上传新图片
            var imgDtos = photoInfoDtos
            .Where(dto => dto != null)
            .Where(dto => !dto.ImageId.HasValue)
            .ToList();
            //下面处理图片的存储流

            // 允许的常见图片格式列表
            var allowedImageExtensions = new List<string>
{
    "png", "jpg", "jpeg", "bmp", "gif", "webp", "psd", "svg", "tiff", "jfif","pdf"
};
            var filePAths = new List<string>();

            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                try
                {
                    //先处理图片
                    using (var ftp = new FtpFactory())
                    {
                        foreach (var dto in imgDtos)
                        {
                       
                            // 校验1：二进制内容是否为空
                            if (dto.FileContent.Count() <= 0)
                            {
                                throw new ValidationException($"图片【{dto.FileName ?? "未知名称"}】内容为空，不能上传。".L10N());
                            }

                            // 校验2：文件名是否为空
                            if (string.IsNullOrWhiteSpace(dto.FileName))
                            {
                                throw new ValidationException($"图片文件名不能为空，请传入包含扩展名的文件名（如 photo.jpg）。".L10N());
                            }

                            // 校验3：文件名是否包含扩展名
                            var fileNameParts = dto.FileName.Split(new[] { '.' });
                            if (fileNameParts.Length <= 1)
                            {
                                throw new ValidationException($"图片【{dto.FileName}】文件名格式错误，必须包含扩展名（如 .jpg）。".L10N());
                            }

                            // 校验4：取扩展名
                            var extName = fileNameParts[1].ToLower();

                            try
                            {
                                // 校验5：二进制内容长度是否为0
                                if (dto.FileContent.Length == 0)
                                {
                                    throw new ValidationException($"图片【{dto.FileName}】数据为空，不能上传。".L10N());
                                }

                              

                                // 计算文件大小（易读格式）
                                string fileSize = ConvertBytesToFileSizeString(dto.FileContent.Length);

                                // 生成存储路径
                                string filePath = $"{"FeishuPhoto"}/{Guid.NewGuid()}";

                                // 保存附件信息到数据库
                                var asnDetail = SaveFinAsnDetailAttachment(
                                    fileName: dto.FileName,
                                    filePath: filePath,
                                    fileExt: extName,
                                    fileSize: fileSize,
                                    asnId: asnId,
                                    asnFileType: dto.AsnFileType,
                                    fileType: dto.FileType
                                );

                                // 异步上传文件到FTP
                                _ = Task.Run(async () =>
                                {
                                    await ftp.FtpStorageAsync(dto.FileName, dto.FileContent, filePath);
                                });
                              
                          
                               

                            }
                            catch (FormatException ex)
                            {
                                throw new ValidationException($"图片【{dto.FileName}】内容格式错误，不是有效的Base64编码。".L10N());
                            }
                            catch (Exception ex)
                            {
                                throw new Exception($"图片【{dto.FileName}】上传失败：{ex.Message}".L10N());
                            }
                        }

                     

                      


                    }
               


                

                    scope.Complete();
                }
                catch (Exception ex)
                {
                    throw new Exception($"图片批量上传失败，已回滚：{ex.Message}".L10N());
                }
                Service.Resolve<CYVIVO.FeiShu.Trancefer.FeiShu.SmomToFeishuSyncService>().RealViewToFeishu((long)rdata.Id, asnId);
            }


        }


        /// <summary>
        /// 转换字节大小为易读的文件大小字符串
        /// </summary>
        /// <param name="bytes">字节数</param>
        /// <returns>格式化后的字符串，如 1.5MB、2GB</returns>
        private string ConvertBytesToFileSizeString(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unitIndex = 0;

            // 超过1024就转换为更高单位
            while (size >= 1024 && unitIndex < units.Length - 1)
            {
                size /= 1024;
                unitIndex++;
            }

            // 保留2位小数（如1.23MB）
            return $"{size:0.##}{units[unitIndex]}";
        }

        /// <summary>
        /// 保存图片路径到数据库（只存路径，不存二进制）
        /// </summary>
        public virtual FinAsnDetailAttachment SaveFinAsnDetailAttachment(string fileName, string filePath, string fileExt, string fileSize, double asnId, decimal asnFileType, string fileType)
        {
            var feishu = AppConfig.Config.Get<string>("FeiShu:AccessFeiShuUrlPre");
            var asnDetailPhoto = new FinAsnDetailAttachment
            {
                FileName = fileName,
                FilePath = filePath,
                FileExtesion = fileExt,
                FileSize = fileSize,
                OwnerId = asnId,
                FullAddress = feishu + filePath + "/" + fileName,
                AsnFileType = asnFileType,
                FileType = fileType
            };

            // 保存到数据库
            RepositoryFactory.Save(asnDetailPhoto);
            return asnDetailPhoto;
        }


    }
}
