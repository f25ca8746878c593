/*
 * Implements the repair workflow: an equipment or IT repair order is applied for, taken, paused,
 * resumed, returned, completed, verified by production and scored, and instrument repairs are
 * audited separately. Most state changes load a Repair through GetRepair or GetRepairById, edit
 * it, and save it inside one SingleTransactionScope on "EMS" together with a RepairLog, the
 * equipment account and any attachments. Logs written after the apply step get UseMinutes from
 * GetUseMinutes, which measures from the previous log, so it is computed before the new log is
 * saved. GetEquipState settles the equipment state when several open orders share one machine, and
 * CalcRepairDeviceTotalScore merges the action, fix and service scores.
 */
namespace CYVIVO.EMS.Repairs
{
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Data;
    using ApiModels;
    using CYVIVO.Api;
    using Equipments;
    using CYVIVO.Resources.Employees;
    using CYVIVO.EMS.Equipments.ApiModels;
    using CYVIVO.Domain;
    using CYVIVO.Common.Configs;
    using CYVIVO.EMS.Repairs.Configs;
    using CYVIVO.EMS.Repairs.Manages;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Resources.Enterprises;
    using CYVIVO.Documents;
    using CYVIVO.Core.ApiModels;
    using CYVIVO.EMS.Equipments.Accounts;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EMS.Equipments;
    using CYVIVO.EMS.Equipments.Models;
    using CYVIVO.EMS.Repairs.Norms;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Core.Common;
    using Newtonsoft.Json;
    using CYVIVO.ObjectModel;
    using FileUrlHelper = CYVIVO.Elec.MES.FeedingLists.Common.FileUrlHelper;

    public partial class RepairController
    {
        #region Methods

        #region 设备维修服务接口

        /// <summary>
        /// 根据设备编码获取设备信息
        /// </summary>
        /// <param name="equipCode">设备编码</param>
        /// <returns>EquipInfo设备信息</returns>
        [ApiService("获取维修设备信息")]
        [return: ApiReturn("维修设备信息 EquipInfo")]
        public virtual EquipInfo GetRepairEquipInfo([ApiParameter("设备编码")] string equipCode)
        {
            // The code is trimmed before both lookups, so " E01 " and "E01" find the same account;
            // a null code stays null here and is rejected as empty by the next check.
            string code = equipCode?.Trim();
            if (code.IsNullOrEmpty())
            {
                throw new ValidationException("设备编码不能为空");
            }
            // The account is fetched through the equipment controller; a missing account stops the
            // call before the open-order check runs.
            EquipController equipController = AppRuntime.Service.Resolve<EquipController>();
            EquipAccount equipAccount = equipController.GetEquipAccount(p => p.Code == code);
            if (equipAccount == null)
            {
                throw new ValidationException("找不到该设备！请联系管理员处理！".L10N());
            }

            // Only one Waiting order per equipment code is allowed, so a second apply is refused
            // until someone takes the existing one; orders already in Repairing or Stop do not
            // block a new apply.
            if (this.IsExistRepair(p => p.Equipment.Code == code && p.State == RepairState.Waiting))
            {
                throw new ValidationException("该设备已有待接单,请接单后再申请！");
            }
            // WorkShop, EquipType and Process use null-conditional access, so an account without a
            // workshop, model, type or process yields null fields instead of failing. Id carries
            // the account Id, which is what SubmitRepairApply looks the equipment up by.
            EquipInfo equipInfo = new EquipInfo
            {
                Id = equipAccount.Id,
                WorkShop = equipAccount.WorkShop?.Name,
                Code = equipAccount.Code,
                EquipType = equipAccount.EquipModel?.EquipType?.TypeName,
                Name = equipAccount.Name,
                Process = equipAccount.Process?.Name
            };
            return equipInfo;
        }

        /// <summary>
        /// 获取维修班组列表
        /// </summary>
        /// <param name="keywork">班组编码/名称</param>
        /// <returns>班组信息集合 List<WorkGroupInfo></returns>
        [ApiService("获取维修班组列表")]
        [return: ApiReturn("班组信息集合 List<WorkGroupInfo>")]
        public virtual List<BaseDataInfo> GetRepairWorkGroups([ApiParameter("班组编码/名称")] string keywork)
        {
            // The repair department is read from the RepairDepartmentConfig stored against the
            // Repair type; without a configured department the call throws instead of listing
            // groups.
            RepairDepartmentConfigValue config = ConfigService.GetConfig(new RepairDepartmentConfig(), typeof(Repair));
            if (config == null || config.Department == null)
            {
                throw new ValidationException("请先在配置项中选择部门".L10N());
            }
            // keywork is handed to the employee controller unchanged, so how it filters groups is
            // decided there, not here.
            EntityList<WorkGroup> workGroups = AppRuntime.Service.Resolve<EmployeeController>().GetWorkGroups(config.Department.Id, keywork);
            List<BaseDataInfo> baseDataInfos = new List<BaseDataInfo>();
            // Only Id, Code and Name are copied; an empty work group list gives an empty result,
            // not an error.
            workGroups.ForEach(e =>
            {
                baseDataInfos.Add(new BaseDataInfo
                {
                    Id = e.Id,
                    Code = e.Code,
                    Name = e.Name
                });
            });
            return baseDataInfos;
        }

        /// <summary>
        /// 提交维修申请单
        /// </summary>
        /// <param name="equipId">设备ID</param>
        /// <param name="repairApply">维修申请信息</param>
        [ApiService("提交维修申请单")]
        public virtual void SubmitRepairApply([ApiParameter("设备ID")] double equipId, [ApiParameter("维修申请信息")] RepairApplyInfo repairApply)
        {
            // Checks run in this order: request body, equipment, then the caller's employee record
            // and department; no order is built until all three pass.
            if (repairApply == null)
            {
                throw new ValidationException("维修申请信息不能为空".L10N());
            }
            EquipController equipController = AppRuntime.Service.Resolve<EquipController>();

            EquipAccount equipAccount = equipController.GetEquipAccount(p => p.Id == equipId);
            if (equipAccount == null)
            {
                throw new ValidationException("找不到该设备！请联系管理员处理！".L10N());
            }
            // The department comes from the current identity's employee work group, not from the
            // equipment; an employee without a work group, or whose group has no department,
            // cannot apply.
            Employee employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
            Enterprise depart = employee?.WorkGroup?.Department;
            if (depart == null)
            {
                throw new ValidationException("请维护员工和部门的关系！".L10N());
            }
            EntityList<RepairLog> repairLogs = new EntityList<RepairLog>();
            EntityList<RepairApplyAttachment> repairApplyAttachments = new EntityList<RepairApplyAttachment>();
            RepairLog newQlog = new RepairLog();
            // CreateRepair draws a new order number and generates the Id now, so the logs and
            // attachment below can point at repair.Id before anything is saved.
            Repair repair = CreateRepair(repairApply, equipAccount, employee, depart);
            // RepairType arrives as an int; only the equipment type records the chosen work group
            // and an attached picture, while any other value is logged as an IT service-desk
            // request.
            if (repairApply.RepairType == (int)RepairType.Equipment)    //设备维修
            {
                repair.WorkGroupId = repairApply.WorkGroupId;
                repairApplyAttachments.AddRange(this.SaveRepairApplyAttachment(repair, repairApply));
                newQlog.Position = "提交设备维修（PDA）";
            }
            else
            {
                newQlog.Position = "提交it服务台（PDA）";
            }
            // Two logs are written for one apply, one naming the kind of request and one generic
            // submit entry, both pointing at the same Id. UseMinutes is left unset; GetUseMinutes
            // would find no earlier log for this freshly generated Id anyway.
            newQlog.RepairId = repair.Id;
            RepairLog newLog = new RepairLog
            {
                Position = "提交申请(PDA)",
                RepairId = repair.Id,
            };
            repairLogs.Add(newQlog);//日志记录
            repairLogs.Add(newLog);

            /*
             *修改设备状态
             */
            equipAccount.State = Core.Enums.AccountState.Faulted;
            // The equipment was marked Faulted in memory just above and is saved with the order
            // and logs inside one scope that is completed only after the last save. The attachment
            // list is saved only when the picture produced an entry.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repair); //维修单
                RepositoryFactory.Save(repairLogs); //日志记录
                RepositoryFactory.Save(equipAccount); //设备状态
                if (repairApplyAttachments.Count > 0)
                {
                    RepositoryFactory.Save(repairApplyAttachments);    //附件
                }
                scope.Complete();
            }

        }

        /// <summary>
        /// 创建维修单
        /// </summary>
        /// <param name="repairApply">申请单</param>
        /// <param name="equip">设备</param>
        /// <param name="employee">员工</param>
        /// <param name="depart">部门</param>
        private Repair CreateRepair(RepairApplyInfo repairApply, EquipAccount equip, Employee employee, Enterprise depart)
        {
            Enterprise parentDepart = GetById<Enterprise>(depart.TreePId);
            // HappenTime is parsed with DateTime.Parse under the current culture, so text in
            // another format throws a FormatException and the apply fails. UrgencyLevel and
            // RepairType are cast straight from ints with no range check. The order starts in
            // Waiting with ApplyTime from the server clock, not the database clock used by the
            // other transitions.
            Repair repair = new Repair
            {
                No = AppRuntime.Service.Resolve<RepairController>().GetRepairNo(),
                ApplyById = employee.Id,
                ProposerDeptId = depart.Id,
                ProposerDeptName = parentDepart == null ? depart.Name : parentDepart.Name + "->" + depart.Name,
                ApplyPhone = employee.Phone,
 
                HappenTime = DateTime.Parse(repairApply.HappenTime),
                ApplyTime = DateTime.Now,
                UrgencyLevel = (UrgencyLevel)repairApply.UrgencyLevel,
                ErrorReport = repairApply.FaultReport,
                EquipmentId = equip.Id,
                State = RepairState.Waiting,
                Type = (RepairType)repairApply.RepairType,
            };
            // ProcessId and EquipDeptId stay unset when the account has no process or workshop,
            // rather than being set to zero.
            if (equip.ProcessId.HasValue)
            {
                repair.ProcessId = equip.ProcessId.Value;
            }
            if (equip.WorkShopId.HasValue)
            {
                repair.EquipDeptId = equip.WorkShopId.Value;
            }
            // GenerateId must run before the caller builds logs and attachments, because they copy
            // repair.Id as their owner key.
            repair.GenerateId();
            return repair;
        }


        /// <summary>
        /// 保存维修申请附件
        /// </summary>
        /// <param name="repair">维修单</param>
        /// <param name="repairApply">维修申请单</param>
        private EntityList<RepairApplyAttachment> SaveRepairApplyAttachment(Repair repair, RepairApplyInfo repairApply)
        {
            // Only the single DataURL/FileName pair on the request is read, so at most one
            // attachment is produced; a DataURL without a comma is skipped without error.
            EntityList<RepairApplyAttachment> imageAttachments = new EntityList<RepairApplyAttachment>();
            if (repairApply.DataURL.IsNotEmpty())
            {
                string fileName = repairApply.FileName;
                string imageData = repairApply.DataURL;
                if (imageData.IndexOf(",") != -1)
                {
                    RepairApplyAttachment attachment = new RepairApplyAttachment();
                    // Everything up to the first comma is the data-URL header and is dropped; the
                    // rest must be valid base64 or Convert.FromBase64String throws and the whole
                    // apply fails. The extension is always recorded as .png whatever the header
                    // says.
                    imageData = imageData.Substring(imageData.IndexOf(",") + 1);
                    byte[] arr = Convert.FromBase64String(imageData);//1、将base64转成字符 
                    attachment.FileExtesion = ".png";
                    attachment.FileName = fileName;//文件名称
                    // Padding is stripped only for the size estimate; Content holds the bytes
                    // already decoded above, so this step does not change what is stored.
                    int paddingIndex = imageData.IndexOf('=');
                    if (imageData.IndexOf('=') != -1)
                    {
                        imageData = imageData.Substring(0, paddingIndex);
                    }
                    int strLength = imageData.Length;
                    // The size is estimated as about three quarters of the base64 length, using
                    // integer division by 8: for 800 characters, 800 - (800/8)*2 = 600 bytes,
                    // 600/1024 = 0.5859, rounded to 0.59 and stored as the text "0.59kb".
                    double byteLength = Math.Round((strLength - (strLength / 8) * 2) / 1024.0, 2);
                    attachment.FileSize = byteLength.ToString() + "kb";//文件字节大小
                    attachment.Content = arr; //文件内容
                    attachment.OwnerId = repair.Id;//附件所属对象
                    // The attachment is flagged New and owned by the repair through OwnerId; it is
                    // returned to SubmitRepairApply, which saves it in its transaction.
                    attachment.PersistenceStatus = PersistenceStatus.New;
                    imageAttachments.Add(attachment);
                }
            }
            return imageAttachments;
        }

        /// <summary>
        /// 获取设备维修信息
        /// </summary>
        /// <param name="equipCode">设备编码</param>
        /// <returns>设备维修信息 EquipRepairInfo</returns>
        [ApiService("获取设备维修信息")]
        [return: ApiReturn("设备维修信息 EquipRepairInfo")]
        public virtual EquipRepairInfo GetEquipRepairInfo([ApiParameter("设备编码")] string equipCode)
        {
            // Unlike GetRepairEquipInfo the code is not trimmed or checked for empty first; an
            // unknown code simply fails the account lookup.
            EquipController equipController = AppRuntime.Service.Resolve<EquipController>();
            EquipAccount equipAccount = equipController.GetEquipAccount(p => p.Code == equipCode);
            if (equipAccount == null)
            {
                throw new ValidationException("找不到该设备,请联系管理人员");
            }
            // GetEquipModels takes a list, so the single model Id is wrapped in one; EquipType is
            // the distinct model codes joined with commas, which for one model is just its code.
            EntityList<EquipModel> equipModels=equipController.GetEquipModels(new List<double>() {equipAccount.EquipModelId});
            EquipInfo equipInfo = new EquipInfo
            {
                Id = equipAccount.Id,
                WorkShop = equipAccount.WorkShop?.Name,
                Code = equipAccount.Code,
                EquipType = StringExtension.Concat(equipModels.Select(p=>p.Code).Distinct(),","),
                Name = equipAccount.Name,
                Process = equipAccount.Process?.Name
            };
            //设备已关联维修单
            Employee employee= GetById<Employee>(AppRuntime.IdentityId);
            Expression<Func<Repair, bool>> exp;
            // Visibility depends on the caller: an IT employee sees every Waiting, Repairing or
            // Stop order on the equipment, while anyone else sees all Waiting orders plus only the
            // Repairing or Stop orders they took themselves.
            if (employee.EmployeeType== EmployeeType.IT)
            {
                exp= p => p.Equipment.Code == equipCode &&
                         (p.State == RepairState.Repairing || p.State == RepairState.Stop || p.State == RepairState.Waiting);
            }
            else
            {
                exp= p => p.Equipment.Code == equipCode &&
                         (( p.TakeById == AppRuntime.IdentityId && 
                            (p.State == RepairState.Repairing || p.State == RepairState.Stop)
                          )
                          || p.State == RepairState.Waiting);
            }
              
            // Orders come newest first by CreateDate and unpaged (null PagingInfo), so every
            // matching order is returned.
            EntityList<Repair> repairs = AppRuntime.Service.Resolve<RepairController>().GetRepairsByExpression(exp, null, p => p.CreateDate, true);
            List<RepairInfo> repairList = new List<RepairInfo>();
            repairs.ForEach(e =>
            {
                // ApplyBy.Name is read without a null check, so each listed order needs its
                // applicant loaded by the eager-load options.
                repairList.Add(new RepairInfo
                {
                    RepairId = e.Id,
                    RepairNo = e.No,
                    ApplyById=e.ApplyById,
                    ApplyBy = e.ApplyBy.Name,
                    ApplyDate = e.ApplyTime.ToString(),
                    UrgencyLevel = e.UrgencyLevel.ToLabel(),
                    FaultReport = e.ErrorReport,
                    State = (int)e.State,
                    StrState = e.State.ToLabel(),
                });
            });
            EquipRepairInfo equipRepairInfo = new EquipRepairInfo
            {
                EquipInfo = equipInfo,               
            };
            // This relies on EquipRepairInfo having created its RepairInfos list already, since
            // only AddRange is called on it.
            equipRepairInfo.RepairInfos.AddRange(repairList);
            return equipRepairInfo;
        }

        /// <summary>
        /// 获取维修单明细
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修单信息 RepairDetailInfo</returns>
        [ApiService("获取维修单明细")]
        [return: ApiReturn("维修单信息 RepairDetailInfo")]
        public virtual RepairDetailInfo GetRepairDetail([ApiParameter("维修单ID")] double repairId)
        {
            // GetRepair eager-loads view properties, which supply the ApplyBy, TakeBy and
            // attachment data read below.
            Repair repair = GetRepair(p => p.Id == repairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            FileUrlHelper fileUrlHelper = new FileUrlHelper();
            IFileDownloadProvder downloadProvder = fileUrlHelper.GetFileDownloadProvder();
            string img = string.Empty;
            // Only the first apply attachment is downloaded; its bytes are returned as a base64
            // string in PhotoPath, so that field holds picture data, not a path. A download that
            // returns null leaves PhotoPath empty.
            if(repair.ApplyAttachmentList.Count>0)
            {
                byte[] arr = downloadProvder.Download(repair.ApplyAttachmentList[0].FilePath, repair.ApplyAttachmentList[0].FileName);
                if (arr != null)
                {
                    img = Convert.ToBase64String(arr);
                }
            }          
            // Dates are formatted with ToString under the server culture; HappenTime and TakeTime
            // are nullable and come back null when unset.
            return new RepairDetailInfo
            {
                RepairId = repair.Id,
                ApplyBy = repair.ApplyBy?.Name,
                ApplyTime = repair.ApplyTime.ToString(),
                ErrorReport = repair.ErrorReport,
                State = (int)repair.State,
                StrState = repair.State.ToLabel(),
                RepairNo = repair.No,
                UrgencyLevel = repair.UrgencyLevel.ToLabel(),
                HappenTime = repair.HappenTime?.ToString(),
                PhotoPath = img,
                TakeBy = repair.TakeBy?.Name,
                TakeTime = repair.TakeTime?.ToString(),
                ApplyById = repair.ApplyById
            };
        }

        /// <summary>
        /// 退回维修单
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        [ApiService("退回维修单")]
        public virtual void ReturnRepair([ApiParameter("维修单ID")] double repairId)
        {
            // Only an order in Repairing can be returned; it goes back to Waiting and loses its
            // taker and take time, so the next SaveErrorReport on it takes it afresh.
            Repair repair = GetRepair(p => p.Id == repairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            if (repair.State != RepairState.Repairing)
            {
                throw new ValidationException("维修单状态不是维修中，不允许退回".L10N());
            }
            repair.State = RepairState.Waiting;
            repair.TakeById = null;
            repair.TakeTime = null;

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepairLog repairLog = new RepairLog()
                {
                    Position = "维修退回（PDA）",
                    RepairId = repair.Id
                };
                // UseMinutes is measured before this log is saved, so it is the time since the
                // previous log: taken at 10:00 and returned at 10:42 gives 42.
                repairLog.UseMinutes = GetUseMinutes(repairId);
                RepositoryFactory.Save(repair); //修改维修单
                RepositoryFactory.Save(repairLog); //维修日志     
                // The equipment is set back to Running unless GetEquipState finds a newer open
                // equipment order on the same machine, in which case its current state is kept.
                EquipAccount equip = repair.Equipment;
                equip.State = GetEquipState(repair, Core.Enums.AccountState.Running);


                RepositoryFactory.Save(equip);//更改设备状态
                scope.Complete();
            }
        }

        /// <summary>
        /// 提交设备维修数据
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        [ApiService("提交设备维修")]
        public virtual void SubmitEquipRepair([ApiParameter("维修单ID")] double repairId)
        {
            // ValidateEquipRepair throws for a missing order, for any state but Repairing, and for
            // missing fault, reason or method text, so the state change below only happens on a
            // complete order.
            Repair repair = GetRepair(p => p.Id == repairId);
            ValidateEquipRepair(repair);
            // Submitting moves the order to Confirming, waiting for production verification, and
            // stamps FixEndTime with database time, the value GetRepairServicScoreInfos later uses
            // for RepairMinutes.
            repair.State = RepairState.Confirming;
            repair.FixEndTime = RepositoryFactory.Find<Repair>().GetDbTime();
            RepairLog repairLog = new RepairLog()
            {
                Position = "维修完成（PDA）",
                RepairId = repair.Id
            };
            // UseMinutes is taken before the scope opens; it still spans from the previous log
            // because the new one is saved only inside the scope.
            repairLog.UseMinutes = GetUseMinutes(repairId);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                // A fitting change already linked by RepairFixSave is submitted through the
                // fitting controller inside the same scope as the completion saves.
                if (repair.FittingChangeId.HasValue)
                {
                    AppRuntime.Service.Resolve<Fittings.FittingController>().SubmitChangeByBill(repair.FittingChangeId.Value);   
                }
                RepositoryFactory.Save(repair); //修改维修单
                RepositoryFactory.Save(repairLog); //维修日志
                EquipAccount equip = repair.Equipment;
                equip.State = GetEquipState(repair, Core.Enums.AccountState.Running);
                RepositoryFactory.Save(equip);//更改设备状态
                scope.Complete();
            }
        }

        /// <summary>
        /// 验证维修提交数据
        /// </summary>
        private void ValidateEquipRepair(Repair repair)
        {
            // A null order is reported before any of its fields are read.
            if (repair == null)
            {
                throw new ValidationException("找不到维修单".L10N());
            }
            if (repair.State != RepairState.Repairing)
            {
                throw new ValidationException("该维修单不是维修中状态，不允许提交".L10N());
            }
            // Any one of the three fault levels or OtherError is enough; the fault is rejected
            // only when all four are empty.
            if (repair.EquipLargeFaultId == null && repair.EquipMiddleFaultId == null && repair.EquipSmallFaultId == null && repair.OtherError.IsNullOrEmpty())
            {
                throw new ValidationException("故障不能为空".L10N());
            }
            if (!repair.ReasonDescription.IsNotEmpty())
            {
                throw new ValidationException("故障描述不能为空".L10N());
            }
            if (repair.RepairSolutionStep.IsNullOrEmpty())
            {
                throw new ValidationException("维修方法步骤不能为空".L10N());
            }
        }

        /// <summary>
        /// 填写故障报告
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>故障报告信息 ErrorReportInfo</returns>
        [ApiService("填写故障报告")]
        [return: ApiReturn("故障报告信息 ErrorReportInfo")]
        public virtual ErrorReportInfo FillInErrorReport([ApiParameter("维修单ID")] double repairId)
        {
            Repair repair = GetRepair(p => p.Id == repairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            FileUrlHelper fileUrlHelper = new FileUrlHelper();
            IFileDownloadProvder downloadProvder = fileUrlHelper.GetFileDownloadProvder();
            List<RepairFileInfo> repairFileInfos = new List<RepairFileInfo>();
            // Every report attachment is downloaded and returned as base64 with its file name;
            // downloads returning null or no bytes are left out instead of failing the call.
            if (repair.AttachmentList.Count > 0)
            {
                foreach (RepairAttachment newAttachment in repair.AttachmentList)
                {
                    byte[] arr = downloadProvder.Download(newAttachment.FilePath, newAttachment.FileName);
                    if (arr != null && arr.Length > 0)
                    {
                        RepairFileInfo repairFileInfo = new RepairFileInfo();
                        var lastImg = Convert.ToBase64String(arr);
                        repairFileInfo.DataURL = lastImg;
                        repairFileInfo.FileName = newAttachment.FileName;
                        repairFileInfos.Add(repairFileInfo);
                    }
                }
            }
            // Each fault level is returned as both Id and name; SaveErrorReport reads only the Ids
            // back.
            ErrorReportInfo errorReportInfo = new ErrorReportInfo
            {
                EquipLargeFault = repair.EquipLargeFault?.Name,
                EquipLargeFaultId = repair.EquipLargeFaultId,
                EquipMiddleFault = repair.EquipMiddleFault?.Name,
                EquipMiddleFaultId = repair.EquipMiddleFaultId,
                EquipSmallFault = repair.EquipSmallFault?.Name,
                EquipSmallFaultId = repair.EquipSmallFaultId,
                PlanFinishTime = repair.PlanFinishTime?.ToString(),
                IsKeyEquipment = (int?)repair.IsKeyEquipment,
                OtherFault = repair.OtherError,
                ReasonDescription = repair.ReasonDescription,
                ReasonType = (int)repair.ReasonType,
                RepairId = repair.Id
            };


            errorReportInfo.RepairFileInfos.AddRange(repairFileInfos);
            return errorReportInfo;
        }

        /// <summary>
        /// 保存故障报告
        /// </summary>
        /// <param name="errorReport"></param>
        [ApiService("保存故障报告")]
        public virtual void SaveErrorReport([ApiParameter("故障报告")] ErrorReportInfo errorReport)
        {
            Repair repair = GetRepair(p => p.Id == errorReport.RepairId);
            if (repair == null)
            {
                throw new ValidationException("找不到对应的维修单".L10N());
            }
            // Taking or resuming the order and saving the report share one scope that is completed
            // only at the end of the method.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                //接维修单
                if (repair.State == RepairState.Waiting)
                {
                    // Saving a report on a Waiting order takes it for the current identity:
                    // TakeTime is database time and ArrivalTime is the whole minutes since
                    // ApplyTime, truncated by the int cast, e.g. applied 08:00 and taken 08:47:40
                    // gives 47.
                    repair.TakeById = AppRuntime.IdentityId;
                    repair.TakeTime = RepositoryFactory.Find<Repair>().GetDbTime();
                    repair.ArrivalTime = (int?)(repair.TakeTime - repair.ApplyTime)?.TotalMinutes;
                    repair.State = RepairState.Repairing;
                    //修改设备状态
                    EquipAccount equipAccount = repair.Equipment;
                    // Taking an order always marks the equipment Faulted, without the
                    // GetEquipState check used by the other transitions.
                    equipAccount.State = Core.Enums.AccountState.Faulted;
                    //添加日志
                    RepairLog repairLog = new RepairLog()
                    {
                        Position = "接单（PDA）",
                        RepairId = repair.Id
                    };
                    repairLog.UseMinutes = GetUseMinutes(repair.Id);
                    RepositoryFactory.Save(repair);
                    RepositoryFactory.Save(repairLog);
                    RepositoryFactory.Save(equipAccount);
                }
                //恢复维修
                if (repair.State == RepairState.Stop && repair.TakeById == AppRuntime.IdentityId)
                {
                    // A paused order is resumed only by the employee who took it. Because the take
                    // branch above already moved a Waiting order to Repairing, at most one of the
                    // two branches runs per call.
                    repair.State = RepairState.Repairing;
                    RepairLog repairLog = new RepairLog()
                    {
                        Position = "恢复维修（PDA）",
                        RepairId = repair.Id
                    };
                    repairLog.UseMinutes = GetUseMinutes(repair.Id);
                    EquipAccount equip = repair.Equipment;
                    // On resume the equipment returns to Faulted unless a newer open equipment
                    // order on the same machine keeps its current state.
                    equip.State = GetEquipState(repair, Core.Enums.AccountState.Faulted);
                    RepositoryFactory.Save(repair);
                    RepositoryFactory.Save(repairLog);
                    RepositoryFactory.Save(equip);
                }
                // Every report field is overwritten from the request, nulls included.
                // PlanFinishTime goes through DateTime.Parse, so a null time throws
                // ArgumentNullException and a malformed one FormatException, before the scope is
                // completed.
                repair.PlanFinishTime = DateTime.Parse(errorReport.PlanFinishTime);
                repair.EquipLargeFaultId = errorReport.EquipLargeFaultId;
                repair.EquipMiddleFaultId = errorReport.EquipMiddleFaultId;
                repair.EquipSmallFaultId = errorReport.EquipSmallFaultId;
                repair.OtherError = errorReport.OtherFault;
                repair.ReasonType = (ReasonType)errorReport.ReasonType;
                repair.ReasonDescription = errorReport.ReasonDescription;
                repair.IsKeyEquipment = (YesNo?)errorReport.IsKeyEquipment;
                //删除历史附件
                EntityList<RepairAttachment> attachments = GetRepairAttachments(p => p.OwnerId == repair.Id);
                // Report attachments are replaced, not merged: every stored one is marked Removed
                // and saved, then the request's pictures are saved as new rows, so the request has
                // to carry the full set, including pictures returned earlier by FillInErrorReport.
                if (attachments.Any())
                {
                    attachments.ForEach(p => { p.PersistenceStatus = PersistenceStatus.Removed; });
                    RepositoryFactory.Save(attachments);
                }

                // The order is saved again here because the report fields were set after any save
                // made by the branches above.
                SaveRepairAttachment(repair, errorReport);
                RepositoryFactory.Save(repair);
                scope.Complete();
            }              
        }


        /// <summary>
        /// 保存故障维修附件
        /// </summary>
        /// <param name="repair">维修单</param>
        /// <param name="errorReport">故障报告</param>
        private void SaveRepairAttachment(Repair repair, ErrorReportInfo errorReport)
        {
            // Uses the same decoding and size estimate as SaveRepairApplyAttachment, but for every
            // entry in the report list; entries without a comma are skipped, and each attachment
            // is saved immediately instead of being returned.
            if (errorReport.RepairFileInfos.Count > 0)
            {
                //添加新附件
                foreach (RepairFileInfo attList in errorReport.RepairFileInfos)
                {
                    string fileName = attList.FileName;
                    string imageData = attList.DataURL;

                    if (imageData.IndexOf(",") != -1)
                    {
                        RepairAttachment attachment = new RepairAttachment();
                        imageData = imageData.Substring(imageData.IndexOf(",") + 1);
                        // A DataURL that is not valid base64 after the comma throws here and fails
                        // the SaveErrorReport scope, after the old attachments were already marked
                        // Removed inside it.
                        byte[] arr = Convert.FromBase64String(imageData);//1、将base64转成字符 
                        attachment.FileExtesion = ".png";
                        attachment.FileName = fileName;//文件名称
                        int paddingIndex = imageData.IndexOf('=');
                        if (imageData.IndexOf('=') != -1)
                        {
                            imageData = imageData.Substring(0, paddingIndex);
                        }
                        int strLength = imageData.Length;
                        double byteLength = Math.Round((strLength - (strLength / 8) * 2) / 1024.0, 2);
                        attachment.FileSize = byteLength.ToString() + "kb";//文件字节大小
                        attachment.Content = arr; //文件内容
                        attachment.OwnerId = repair.Id;//附件所属对象
                        attachment.PersistenceStatus = PersistenceStatus.New;
                        RepositoryFactory.Save(attachment);
                    }
                }
            }
        }

        /// <summary>
        /// 获取关联单据类型列表
        /// </summary>
        /// <returns>关联单据类型列表</returns>
        [ApiService("获取关联单据类型列表")]
        [return: ApiReturn("关联单据类型列表")]
        public virtual List<LinkTableTypeInfo> GetLinkTableTypes()
        {
            List<LinkTableTypeInfo> linkTypes = new List<LinkTableTypeInfo>();
            // Every defined LinkTableType is listed in the order Enum.GetValues returns, which is
            // by underlying value, with its label as the display name; SaveRepairMethod casts the
            // chosen Value back to the enum.
            var enums = Enum.GetValues(typeof(LinkTableType));
            foreach (LinkTableType enumItem in enums)
            {
                linkTypes.Add(new LinkTableTypeInfo
                {
                    Value = (int)enumItem,
                    Name = enumItem.ToLabel()
                });
            }
            return linkTypes;
        }

        /// <summary>
        /// 获取填写维修方法
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修方法 RepairMethodInfo</returns>
        [ApiService("获取填写维修方法")]
        [return: ApiReturn("维修方法 RepairMethodInfo")]
        public virtual RepairMethodInfo FillInRepairMethod([ApiParameter("维修单ID")] double repairId)
        {
            Repair repair = GetRepair(p => p.Id == repairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            // Returns the method text plus each related bill as type number, label and bill
            // number, the shape SaveRepairMethod reads back.
            RepairMethodInfo repairMethodData = new RepairMethodInfo
            {
                RepairId = repairId,
                RepairSolutionStep = repair.RepairSolutionStep,
                PreventSolution = repair.PreventSolution,
                OtherSuggest = repair.OtherSuggest
            };
            repair.RelateBillList.ForEach(e =>
            {
                repairMethodData.LinkBills.Add(new LinkBillInfo
                {
                    BillType = (int)e.LinkTableType,
                    StrBillType = e.LinkTableType.ToLabel(),
                    TableNo = e.TableNo
                });
            });
            return repairMethodData;
        }

        /// <summary>
        /// 保存维修方法
        /// </summary>
        /// <param name="repairMethod"></param>
        [ApiService("保存维修方法")]
        public virtual void SaveRepairMethod([ApiParameter("维修方法")] RepairMethodInfo repairMethod)
        {
            Repair repair = GetRepair(p => p.Id == repairMethod.RepairId);
            if (repair == null)
            {
                throw new ValidationException("找不到对应的维修单".L10N());
            }
            // Bill numbers must be unique within one request: two bills both numbered "B01" are
            // rejected before anything changes, whatever their types. Null numbers group together
            // too, so two blank rows also fail.
            var linkGroup = repairMethod.LinkBills.GroupBy(p => p.TableNo).Where(p => p.Count() > 1);
            if (linkGroup.Any())
            {
                throw new ValidationException("单据号不能重复".L10N());
            }
            repair.RepairSolutionStep = repairMethod.RepairSolutionStep;
            repair.PreventSolution = repairMethod.PreventSolution;
            repair.OtherSuggest = repairMethod.OtherSuggest;
            EntityList<RepairRelateBill> linkTableList = new EntityList<RepairRelateBill>();
            repairMethod.LinkBills.ForEach(e =>
            {
                linkTableList.Add(new RepairRelateBill
                {
                    LinkTableType = (LinkTableType)e.BillType,
                    TableNo = e.TableNo
                });
            });
            // The related bills are replaced as a whole: the list is cleared and rebuilt from the
            // request, so an empty LinkBills removes them all.
            repair.RelateBillList.Clear();
            repair.RelateBillList.AddRange(linkTableList);
            RepositoryFactory.Save(repair);
        }

        /// <summary>
        /// 确认转办
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <param name="employeeId">转办员工ID</param>
        [ApiService("确认转办")]
        public virtual void ConfirmTurn([ApiParameter("维修单ID")] double repairId, [ApiParameter("转办员工ID")] double employeeId)
        {
            // Only the taker changes; state, take time and equipment stay as they are, and the
            // transfer log's UseMinutes records the time since the previous log.
            Repair repair = GetRepair(p => p.Id == repairId);
            repair.TakeById = employeeId;
            RepairLog repairLog = new RepairLog()
            {
                Position = "转办（PDA）",
                RepairId = repair.Id
            };
            repairLog.UseMinutes = GetUseMinutes(repairId);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repair); //修改维修单
                RepositoryFactory.Save(repairLog);//维修单日志
                scope.Complete();
            }
        }

        /// <summary>
        /// 暂停设备维修
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <param name="repairTime">预计修复时间</param>
        /// <param name="equipState">设备状态，0-运行，1-停机，2-故障，3-带病作业</param>
        /// <param name="reason">原因</param>
        [ApiService("暂停设备维修")]
        public virtual void PauseEquipRepair([ApiParameter("维修单ID")] double repairId, [ApiParameter("预计修复时间")] string repairTime,
            [ApiParameter("设备状态，0-运行，1-停机，2-故障，3-带病作业")] int equipState, [ApiParameter("原因")] string reason)
        {
            // Pausing sets Stop, stores the expected finish time parsed with DateTime.Parse, and
            // keeps the reason only in the log Remark. equipState is cast to AccountState with no
            // range check and may then be overridden by GetEquipState.
            Repair repair = GetRepair(p => p.Id == repairId);
            repair.PlanFinishTime = DateTime.Parse(repairTime);
            repair.State = RepairState.Stop;
            RepairLog repairLog = new RepairLog()
            {
                Position = "维修暂停（PDA）",
                Remark = reason,
                RepairId = repair.Id
            };
            repairLog.UseMinutes = GetUseMinutes(repairId);
            EquipAccount equip = repair.Equipment;
            equip.State = GetEquipState(repair, (Core.Enums.AccountState)equipState);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repair); //修改维修单
                RepositoryFactory.Save(equip); //修改设备台账状态
                RepositoryFactory.Save(repairLog);//维修单日志
                scope.Complete();
            }
        }

        /// <summary>
        /// Decides which equipment state a transition may write when one machine has several open
        /// equipment orders (Waiting, Stop or Repairing), newest ApplyTime first. With two or more
        /// open orders and the newest not being this one, the machine's current state is returned,
        /// so an older order cannot overwrite it; otherwise the requested state is returned.
        /// Example: A (newer) and B open, B completes, the state stays; A completes, Running is
        /// written. The query reads the database, so this order counts only if it is still open
        /// there.
        /// </summary>
        private Core.Enums.AccountState GetEquipState(Repair repair, Core.Enums.AccountState state)
        {
            EntityList<Repair> repairs = this.Query<Repair>().Where(p => p.EquipmentId == repair.EquipmentId && p.Type == RepairType.Equipment &&
                   (p.State == RepairState.Waiting || p.State == RepairState.Stop || p.State == RepairState.Repairing)
                  ).OrderByDescending(p => p.ApplyTime).ToList();
            if (repairs.Count > 1 && repairs[0].Id != repair.Id)
            {
                state = repairs[0].Equipment.State;
            }
            return state;
        }
        #endregion  设备维修服务接口

        #region 手机端设备维修服务接口

        /// <summary>
        /// 获取维修单信息列表
        /// </summary>
        /// <param name="pageNumber">页数，为空查第一页</param>
        /// <param name="pageSize">页数据数量，为空查所有</param>
        /// <returns>维修单信息列表 List<RepairInfo></returns>
        [ApiService("获取维修单信息列表")]
        [return: ApiReturn("维修单信息列表 List<RepairInfo>")]
        public virtual List<RepairInfo> GetRepairInfos([ApiParameter("页数，为空查第一页")] int? pageNumber, [ApiParameter("页数据数量，为空查所有")] int? pageSize)
        {
            // A missing page number means page 1 and a missing page size means Int32.MaxValue - 1,
            // effectively all rows. The same PagingInfo is applied separately to the Waiting and
            // to the Repairing query, so one page can hold up to twice PageSize orders.
            PagingInfo pagingInfo = new PagingInfo()
            {
                PageNumber = pageNumber.HasValue ? pageNumber.Value : 1,
                PageSize = pageSize.HasValue ? pageSize.Value : Int32.MaxValue - 1
            };
            EntityList<Repair> repairs = this.GetRepairInfos(pagingInfo);
            EquipController equipController = AppRuntime.Service.Resolve<EquipController>();


            //获取所有的设备账户
            List<double> equipIds = repairs.Select(p => p.EquipmentId).Distinct().ToList();
            // Accounts and models are loaded in two batch queries for all listed orders and
            // indexed by Id, so building each row needs no further query.
            EntityList<EquipAccount> equipAccounts = equipController.GetEquipAccountList(equipIds);
            //获取所有的设备模型
            var equipAccountsDict = equipAccounts.ToDictionary(p => p.Id);
            List<double> equipModelIds = equipAccounts.Select(p => p.EquipModelId).Distinct().ToList();
            EntityList<EquipModel> equipModels = equipController.GetEquipModels(equipModelIds);
            //获取所有的设备类型
            var equipModelsDict = equipModels.ToDictionary(p => p.Id);


            var repairInfos = new List<RepairInfo>();
            RepairInfo repairInfo;
            EquipAccount equipAccount = null;
            foreach (Repair repair in repairs)
            {
                repairInfo = new RepairInfo()
                {
                    RepairNo = repair.No,
                    UrgencyLevel = repair.UrgencyLevel.ToLabel(),
                    ApplyBy = repair.ApplyBy.Name,
                    ApplyDate = repair.ApplyTime.ToString(),
                    StrState = repair.State.ToLabel(),
                    State = (int)repair.State,
                    FaultReport = repair.ErrorReport,
                    TakeById=repair.TakeById,
                    TakeBy=repair.TakeBy?.Name,
                    TakeDate= repair.TakeTime?.ToString()
                };
                // An order whose account or model was not returned still appears in the list, just
                // without EquipInfo or without EquipType.
                if (equipAccountsDict.TryGetValue(repair.EquipmentId,out equipAccount))//设备账户信息
                {
                    repairInfo.EquipInfo=new EquipInfo()
                    {
                        WorkShop=equipAccount.WorkShop?.Name,
                        Process=equipAccount.Process?.Name,
                        Name=equipAccount.Name,
                        Code = equipAccount.Code
                    };
                    EquipModel equipModel = null;
                    if(equipModelsDict.TryGetValue(equipAccount.EquipModelId,out equipModel))//设备类型信息
                    {
                        repairInfo.EquipInfo.EquipType = equipModel.Code;                            
                    }
                }
                repairInfos.Add(repairInfo);
            }
            return repairInfos;
        }

        /// <summary>
        /// 获取待接单或者维修中的维修单
        /// </summary>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        private EntityList<Repair> GetRepairInfos(PagingInfo pagingInfo)
        {
            // Waiting equipment orders come first and are visible to everyone; Repairing ones
            // follow, limited to those the caller took unless the caller is an IT employee. Orders
            // in Stop are not included.
            EntityList<Repair> repairs = new EntityList<Repair>();
            EntityList<Repair> repairW = GetRepairsByExpression(p => p.Type == RepairType.Equipment && p.State == RepairState.Waiting, pagingInfo);
            if (repairW.Count > 0)
            {
                repairs.AddRange(repairW);
            }
            Expression<Func<Repair, bool>> exp= p => p.Type == RepairType.Equipment &&  p.State == RepairState.Repairing;
            Employee e = GetById<Employee>(AppRuntime.IdentityId);
            if (e.EmployeeType!= EmployeeType.IT)
            {
                exp = exp.And(p=>p.TakeById == AppRuntime.IdentityId);
            }
            EntityList<Repair> repairR = GetRepairsByExpression(exp,pagingInfo);
            if (repairR.Count > 0)
            {
                repairs.AddRange(repairR);
            }
            return repairs;
        }

        /// <summary>
        /// 获取生产验证
        /// </summary>
        /// <param name="equipCode">设备编码</param>
        /// <returns>生产评分信息列表 List<RepairScoreInfo></returns>
        [ApiService("获取生产验证")]
        [return: ApiReturn("生产评分信息列表 List<RepairScoreInfo>")]
        public virtual List<RepairScoreInfo> GetRepairScoreInfos([ApiParameter("设备编码")] string equipCode)
        {
            // Only equipment orders in Confirming for the given code are returned; none found is
            // reported as an error rather than an empty list.
            EntityList<Repair> repairs = GetRepairsByExpression(p => p.Equipment.Code == equipCode && p.Type == RepairType.Equipment && p.State == RepairState.Confirming);
            if (repairs.Count <=0)
            {
                throw new ValidationException("设备[{0}]没有待生产验证的维修单".L10nFormat(equipCode));
            }

            List<RepairScoreInfo> infos = new List<RepairScoreInfo>();
            RepairController ctl = AppRuntime.Service.Resolve<RepairController>();
            repairs.ForEach(e =>
            {
                RepairScoreInfo scoreInfo = new RepairScoreInfo();
                scoreInfo.ApplyBy = e.ApplyBy.Name;
                scoreInfo.ApplyDate = e.ApplyTime.ToString();
                scoreInfo.ErrorReport = e.ErrorReport;
                scoreInfo.RepairId = e.Id;
                scoreInfo.RepairNo = e.No;
                scoreInfo.UrgencyLevel = e.UrgencyLevel.ToLabel();
                //响应时长
                scoreInfo.ResponseMinutes = (int)Math.Round((e.TakeTime.Value - e.ApplyTime).TotalMinutes);
                RepairScoreInfo info = scoreInfo;
                //得到评分标准分
                RepairResponseScore rule = ctl.GetScoreByResponseScoreRule(info.ResponseMinutes);
                if (rule == null)
                {
                    info.StandardResponseScore = 0;
                }
                else
                {
                    info.StandardResponseScore = rule.TotalScore;
                }
                infos.Add(info);
            });
            return infos;
        }

        /// <summary>
        /// 提交生产验证
        /// </summary>
        /// <param name="info">生产评分信息</param>
        [ApiService("提交生产验证")]
        public virtual void SubmitRepairScore([ApiParameter("生产评分信息")] RepairScoreInfo info)
        {
            // The whole verification runs in one scope. RepairResult 0 means pass and moves the
            // order to Score, 1 means fail and sends it back to Repairing, and any other value
            // throws before anything is saved.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                Repair repairDB = AppRuntime.Service.Resolve<RepairController>().GetRepairById(info.RepairId);
                string position = string.Empty;
                switch (info.RepairResult)
                {
                    case 0://OK
                        repairDB.State = RepairState.Score;
                        position = "合格:";
                        break;
                    case 1://NG
                        repairDB.State = RepairState.Repairing;
                        position = "不合格:";
                        break;
                    default:
                        throw new ValidationException();
                }
                /*
                 *添加日志 
                 */
                RepairLog newLog = new RepairLog() {Repair= repairDB };
                newLog.Position = "生产验证（PDA）"; 
                newLog.Remark = position + info.Remark;
                // The order and the verification log are saved first through SaveRepairAndLogs,
                // which fills the log's UseMinutes from the previous log.
                AppRuntime.Service.Resolve<RepairController>().SaveRepairAndLogs(repairDB, newLog);
                if (info.RepairResult == 0)
                {
                    // On a pass a new RepairScore is built with the client's ResponseMinutes;
                    // FixHours is the gross repair time minus pauses and minus earlier failed
                    // verification rounds.
                    RepairScore Score = new RepairScore();
                    Score.RepairId = info.RepairId;
                    Score.ResponseMinutes = info.ResponseMinutes;
                    // The gross time ends at the latest completion log: taken at 08:00 and last
                    // completed at 11:20 gives 3.333 hours, kept to two decimals as 3.33.
                    var maxDate = repairDB.LogList.Where(p => p.Position.Contains("维修完成")).Max(p => p.CreateDate);
                    if (maxDate == DateTime.MinValue)
                    {
                        throw new ValidationException("维修完成时间不存在，无法计算维修时长".L10N());
                    }
                    Score.FixHours = Convert.ToDecimal(Math.Round((maxDate - repairDB.TakeTime.Value).TotalHours * 100) / 100);
                    //删除的日志
                    List<RepairLog> repairLogDeletes = repairDB.LogList.Where(p => p.Position.Contains("维修暂停") || p.Position.Contains("恢复维修"))
                        .OrderByDescending(p => p.CreateDate).ToList();
                    // Pause and resume logs are read newest first and paired: the 1st, 3rd, ...
                    // entry's time is kept and the 2nd, 4th, ... entry's time is subtracted from
                    // it. A pause at 09:00 and a resume at 09:30 put the resume first, so 0.5
                    // hours is deducted and 3.33 becomes 2.83. An unpaired oldest entry deducts
                    // nothing.
                    if (repairLogDeletes.Count > 0)
                    {
                        DateTime dateDeleteTime = new DateTime();
                        int i = 1;
                        foreach (RepairLog item in repairLogDeletes)
                        {
                            if (i % 2 == 1)
                            {
                                dateDeleteTime = item.CreateDate;
                            }
                            else
                            {
                                Score.FixHours -= Convert.ToDecimal(Math.Round((dateDeleteTime - item.CreateDate).TotalHours * 100) / 100);
                            }
                            i++;
                        }
                    }
                    //验证不通过的日志
                    List<RepairLog> repairLogC = repairDB.LogList.Where(p => p.Position.Contains("生产验证") || p.Position.Contains("维修完成")).OrderByDescending(p => p.CreateDate).ToList();
                    // Completion and verification logs, newest first, skip the first two entries
                    // and pair the rest the same way. If the list holds completions at 10:00 and
                    // 11:20, a failed verification at 10:40 and the passing verification, the pair
                    // 10:40 and 10:00 deducts 0.67 hours.
                    if (repairLogC.Count > 0)
                    {
                        DateTime dateDeleteTime = new DateTime();
                        int c = 1;
                        foreach (RepairLog item in repairLogC)
                        {
                            if (c > 2)
                            {
                                if (c % 2 == 1)
                                {
                                    dateDeleteTime = item.CreateDate;
                                }
                                else
                                {
                                    Score.FixHours -= Convert.ToDecimal(Math.Round((dateDeleteTime - item.CreateDate).TotalHours * 100) / 100);
                                }
                            }
                            c++;
                        }
                    }

                    // ScoreId is copied from the score only after the score is saved, and the
                    // order is saved a second time to store that link.
                    RepositoryFactory.Save(Score);
                    repairDB.ScoreId = Score.Id;
                    RepositoryFactory.Save(repairDB);
                }
                else
                {
                    // On a failed verification of a key-equipment order the account is set to
                    // Faulted by a direct update on its Id, without loading the entity; other
                    // failures leave the equipment state as it is.
                    if (repairDB.IsKeyEquipment == YesNo.Yes)
                    {
                        //根据设备编码修改设备台账状态
                        DB.Update<EquipAccount>().Set(p => p.State, Core.Enums.AccountState.Faulted).Where(p => p.Id == repairDB.EquipmentId).Execute();
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取IT维修认证信息列表
        /// </summary>
        /// <param name="equipCode">设备编码</param>
        /// <returns>IT维修认证信息列表 List<ItRepairAuthInfo></returns>
        [ApiService("获取IT维修认证信息列表")]
        [return: ApiReturn("IT维修认证信息列表 List<ItRepairAuthInfo>")]
        public virtual List<ItRepairAuthInfo> GetItRepairAuthInfos([ApiParameter("设备编码")] string equipCode)
        {
            // Mirrors GetRepairScoreInfos for IT orders: only Confirming orders of type IT on the
            // given code are listed, and none found is an error.
            if (equipCode.IsNullOrEmpty())
            {
                throw new ValidationException("设备编码不能为空".L10N());
            }
            EntityList<Repair> repairs = GetRepairsByExpression(p => p.Equipment.Code == equipCode && p.State == RepairState.Confirming && p.Type == RepairType.IT);
            if (repairs.Count <= 0)
            {
                throw new ValidationException("设备[{0}]没有[待验证]的维修单".L10nFormat(equipCode));
            }
            List<ItRepairAuthInfo> datas = new List<ItRepairAuthInfo>();
            repairs.ForEach(e =>
            {
                datas.Add(new ItRepairAuthInfo
                {
                    ApplyBy = e.ApplyBy.Name,
                    ApplyDate = e.ApplyTime.ToString(),
                    ErrorReport = e.ErrorReport,
                    RepairId = e.Id,
                    RepairNo = e.No,
                    UrgencyLevel = e.UrgencyLevel.ToLabel()
                });
            });
            return datas;
        }

        /// <summary>
        /// 提交IT维修认证
        /// </summary>
        /// <param name="authInfo">IT维修认证信息</param>
        [ApiService("提交IT维修认证")]
        public virtual void SubmitItRepairAuthInfo([ApiParameter("IT维修认证信息")] ItRepairAuthInfo authInfo)
        {
            // Score must be above zero, so 0 is refused as well as negatives; ValidateResult must
            // equal the int of ValidCheckResult.Yes or No, and Remark is required.
            if (authInfo.Score<=0)
            {
                throw new ValidationException("评分不能为负数".L10N());
            }
            if (authInfo.ValidateResult != (int)ValidCheckResult.Yes && authInfo.ValidateResult != (int)ValidCheckResult.No)
            {
                throw new ValidationException("验证结果不能为空".L10N());
            }
            if (authInfo.Remark.IsNullOrEmpty())
            {
                throw new ValidationException("备注不能为空".L10N());
            }
            Repair repair = AppRuntime.Service.Resolve<RepairController>().GetRepairById(authInfo.RepairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            // The order must still be a Confirming IT order; the refusal message carries its
            // current state and type labels.
            if (repair.State != RepairState.Confirming || repair.Type != RepairType.IT)
            {
                throw new ValidationException("不允许操作，维修单状态为[{0}]，类型为[{1}]".L10nFormat(repair.State.ToLabel(), repair.Type.ToLabel()));
            }
            // Score is cast straight to RepairScoreType, so any positive int passes this point
            // whether or not a member with that value exists.
            AppRuntime.Service.Resolve<RepairController>().DoITScore(authInfo.RepairId, (RepairScoreType)authInfo.Score, (ValidCheckResult)authInfo.ValidateResult,authInfo.Remark);
        }
        #endregion 手机端设备维修服务接口  

        #region 手机端服务台服务接口

        /// <summary>
        /// 获取生产评分
        /// </summary>
        /// <param name="depatmentId">部门ID</param>
        /// <returns>生产评分列表 List<RepairScoreInfo></returns>
        [ApiService("获取生产评分")]
        [return: ApiReturn("生产评分列表 List<RepairScoreInfo>")]
        public virtual List<RepairScoreInfo> GetRepairServicScoreInfos([ApiParameter("部门ID")] double? depatmentId)
        {
            // The orders come from GetRepairByWorkShopId with the given department Id; an empty
            // list is an error, not an empty result.
            EntityList<Repair> repairs = GetRepairByWorkShopId(depatmentId);
            if (repairs.Count() <= 0)
            {
                throw new ValidationException("没有待生产评分的维修单".L10N());
            }
            List<RepairScoreInfo> infos = new List<RepairScoreInfo>();
            RepairController ctl = AppRuntime.Service.Resolve<RepairController>();
            repairs.ForEach(repair => {
                RepairScoreInfo info = new RepairScoreInfo();
                info.ApplyBy = repair.ApplyBy.Name;
                info.ApplyDate = repair.ApplyTime.ToString();
                info.TakeBy = repair.TakeBy?.Name;
                info.TakeDate = repair.TakeTime.ToString();
                info.RepairEndDate = repair.FixEndTime.ToString();
                info.ErrorReport = repair.ErrorReport;
                info.RepairId = repair.Id;
                info.RepairNo = repair.No;
                info.UrgencyLevel = repair.UrgencyLevel.ToLabel();

                // Response and repair minutes are rounded: applied at 08:00, taken at 08:20 and
                // finished at 10:05 give 20 and 105. TakeTime and FixEndTime must be set on every
                // listed order, since .Value throws otherwise.
                info.ResponseMinutes = (int)Math.Round((repair.TakeTime.Value - repair.ApplyTime).TotalMinutes);
                info.RepairMinutes = (int)Math.Round((repair.FixEndTime.Value - repair.TakeTime.Value).TotalMinutes);

                RepairScoreInfo mfo = info;
                //得到评分标准分
                var rule = ctl.GetScoreByResponseScoreRule(mfo.ResponseMinutes);
                if (rule == null)
                {
                    mfo.StandardResponseScore = 0;
                }
                else
                {
                    mfo.StandardResponseScore = rule.TotalScore;
                }
                infos.Add(mfo);
            });
            return infos;
        }

        /// <summary>
        /// 提交生产评分
        /// </summary>
        /// <param name="info">生产评分信息</param>
        [ApiService("提交生产评分")]
        public virtual void SubmitRepairServiceScore([ApiParameter("生产评分信息")] RepairScoreInfo info)
        {
            // The order's RepairScore is created on first scoring and updated otherwise; the
            // scorer is the employee tied to the current identity and must exist.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                Repair repair = AppRuntime.Service.Resolve<RepairController>().GetRepairById(info.RepairId);
                if (repair == null)
                {
                    throw new ValidationException("维修申请单不存在！".L10N());
                }
                if (repair.Score == null)
                {
                    repair.Score = new RepairScore();
                }
                RepairScore score = repair.Score;
                score.ScBy = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
                if (score.ScBy == null)
                {
                    throw new ValidationException("当前登录用户，无关系员工".L10N());
                }
                score.ResponseMinutes = info.ResponseMinutes;
                score.StandardResponseScore = info.StandardResponseScore;
                // ServiceResponseScore is filled with the standard response score, and
                // ServicerTotalScore is the mean of that and the follow score to two decimals,
                // e.g. 90 and 85 give 87.5.
                score.ServiceResponseScore = info.StandardResponseScore;
                score.ServiceFollowScore = info.ServiceFollowScore;
                score.ServicerTotalScore = Math.Round((info.StandardResponseScore + info.ServiceFollowScore) / 2,2);
                score.RepairId = info.RepairId;
                // The next state depends on where the order stands: ScoreSC, set by a final
                // RepairFixSave, finishes it, while Score from a passed SubmitRepairScore and an
                // equipment order still in Confirming both move to ScoreJIXIU to await fix
                // scoring. Any other state is refused.
                if (repair.State == RepairState.ScoreSC)
                {
                    repair.State = RepairState.Finish;
                }
                //设备机修转办
                else if (repair.State == RepairState.Score)//设备机修
                {
                    repair.State = RepairState.ScoreJIXIU;
                }
                else if (repair.State == RepairState.Confirming && repair.Type == RepairType.Equipment)//设备生产
                {
                    repair.State = RepairState.ScoreJIXIU;
                }
                else
                {
                    throw new ValidationException("设备维修单状态不是[待生产评分]".L10N());
                }
                /*
                 *Step1:存储评分
                 *Step2:所有的评分完成总分     
                 */
                if (repair.State == RepairState.Finish)
                {
                    // TotalScore is calculated only when this scoring finishes the order;
                    // otherwise DoFixScore calculates it later, once the fix score is in.
                    score.TotalScore = AppRuntime.Service.Resolve<RepairController>().CalcRepairDeviceTotalScore(score);
                }                
                RepositoryFactory.Save(score);
                RepositoryFactory.Save(repair);

                #region 添加日志                  
                RepairLog log = new RepairLog();
                // The log's UseMinutes is measured after the score and order saves but before the
                // log itself is saved, so it still spans from the previous log.
                log.UseMinutes = GetUseMinutes(repair.Id);
                log.Position = "生产评分（PDA）";
                log.Repair = repair;
                RepositoryFactory.Save(log);
                #endregion
                scope.Complete();
            }
        }

        #endregion 手机端服务台服务接口

        #region 维修单接口

        /// <summary>
        /// 获取维修单
        /// </summary>
        /// <param name="exp">表达式</param>
        /// <returns></returns>
        public virtual Repair GetRepair(Expression<Func<Repair, bool>> exp)
        {
            // A null expression loads the first order of the whole table; otherwise the first
            // match with view properties eager-loaded, or null when nothing matches.
            IEntityQueryer<Repair> expandIn = this.Query<Repair>();
            if (exp != null)
            {
                expandIn.Where(exp);
            }
            return expandIn.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        
        /// <summary>
        /// 获取维修单信息
        /// </summary>
        /// <param name="repairId">维修单Id</param>
        /// <returns>维修单</returns>
        public virtual Repair GetRepairById(double repairId)
        {
            // Same lookup as GetRepair with an Id filter; an unknown Id returns null.
            Repair repair = this.Query<Repair>().Where(p => p.Id == repairId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return repair;
        }

        /// <summary>
        /// 创建维修单实体
        /// </summary>
        /// <returns>维修单实体</returns>
        public virtual Manages.ViewModels.RepairInfo CreateRepair()
        {
            // Builds an unsaved order pre-filled from the current employee and department; any
            // exception, validation failures included, is caught and returned as errMsg with data
            // left unset.
            Manages.ViewModels.RepairInfo repairInfo = new Manages.ViewModels.RepairInfo();
            repairInfo.errMsg = string.Empty;
            try
            {
                // One database time value stamps ApplyTime, CreateDate, UpdateDate and HappenTime,
                // so all four start equal.
                DateTime dt = RepositoryFactory.Find<Repair>().GetDbTime();
                Repair info = new Repair();
                info.ApplyBy= AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
                if(info.ApplyBy==null)
                {
                    throw new ValidationException("登录用户还未关联[员工]");
                }
                info.ApplyByCode = info.ApplyBy.Code;
                info.ApplyByName = info.ApplyBy.Name;
                info.ApplyPhone = info.ApplyBy.Phone;
                info.ApplyByEmployeeType = info.ApplyBy.EmployeeType;
                info.ApplyTime = dt;
                info.CreateDate = dt;
                info.UpdateDate = dt;               
                // The department comes from the enterprise controller for the current identity; a
                // null result throws inside the try and ends up in errMsg.
                Enterprise enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(AppRuntime.IdentityId);                             
                info.ProposerDept = enterprise;
                info.ProposerDeptName = enterprise.Name;
                info.HappenTime = dt;
                //提出部门
                if (enterprise.TreePId != null)
                {
                    // With a parent found the name becomes "parent->child"; a parent Id that finds
                    // nothing leaves the plain department name set above.
                    Enterprise department = RF.GetById<Enterprise>(enterprise.TreePId.Value);
                    if (department != null)
                    {
                        info.ProposerDeptName = department.Name + "->" + enterprise.Name;
                    }
                }
                else
                {
                    info.ProposerDeptName = enterprise.Name;
                }
                // A number is drawn and an Id generated although nothing is saved here; SetRepair
                // later looks that Id up to decide between insert and update.
                info.No = AppRuntime.Service.Resolve<RepairController>().GetRepairNo();
                info.ErrorReport = "";
                info.GenerateId();
                repairInfo.data = info;
            }
            catch (Exception ex)
            {
                repairInfo.errMsg = ex.Message.ToString();
            }
            return repairInfo;
        }

        /// <summary>
        /// 提交维修单数据
        /// </summary>
        public virtual string CommitApplyRepairInfo(double repairId)
        {
            // An empty string means success; on failure the exception message is returned instead
            // of thrown.
            string msg = string.Empty;
            try
            {
                RepairLog log = null;
                Repair repair = this.GetRepairById(repairId);
                // The order is set to Waiting in memory before the check; CanRepair queries the
                // database, so it sees other Waiting orders, and this one only if it was already
                // stored as Waiting.
                repair.State = RepairState.Waiting;
                using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
                {
                    // Only equipment orders are limited to one Waiting order per machine; IT
                    // orders skip the check and get a different log text.
                    if (repair.Type == RepairType.Equipment)
                    {
                        bool canRepair = AppRuntime.Service.Resolve<RepairController>().CanRepair(repair.EquipmentId);
                        if (canRepair)
                        {
                            throw new ValidationException(repair.Equipment.Code + "设备已存在待接维修单，请待机修接单后再提交新的维修单".L10N());
                        }
                        log = CreateRepairLog(repair, "提交申请");
                    }
                    else
                    {
                        log = CreateRepairLog(repair, "提交IT服务台");
                    }
                    RepositoryFactory.Save(repair);
                    RepositoryFactory.Save(log);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message.ToString();
            }
            return msg;
        }

        /// <summary>
        /// 保存新增的维修单数据
        /// </summary>
        public virtual Manages.ViewModels.RepairInfo SaveApplyRepairInfo(Manages.ViewModels.AddRepairInfo addRepairInfo)
        {
            // HeaderRepair is the order that is saved and ChildRepair supplies urgency, happen
            // time and fault report; ValidateRepair runs on the header before SetRepair copies
            // those fields, so the header must already hold them.
            Manages.ViewModels.RepairInfo repairInfo = new Manages.ViewModels.RepairInfo();
            repairInfo.errMsg = string.Empty;
            Repair headerRepair = addRepairInfo.HeaderRepair;
            Repair childRepair = addRepairInfo.ChildRepair;
            EntityList<RepairNotice> newRepairNotices = new EntityList<RepairNotice>();
            try
            {
                ValidateRepair(headerRepair);
                SetRepair(headerRepair, childRepair);
                // Notices are built for the IT-type employees of the applicant's work group and
                // saved with the order and a save log in one scope.
                newRepairNotices.AddRange(CreateRepairNotice(headerRepair));

                RepairLog log = CreateRepairLog(headerRepair, "保存申请");
                using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
                {
                    RepositoryFactory.Save(headerRepair);
                    RepositoryFactory.Save(newRepairNotices);
                    RepositoryFactory.Save(log);
                    scope.Complete();
                }
                repairInfo.data = headerRepair;
            }
            catch (Exception ex)
            {
                repairInfo.errMsg = ex.Message.ToString();
            }
            return repairInfo;
        }

        /// <summary>
        /// 给头表维修单赋值
        /// </summary>
        private void SetRepair(Repair headerRepair, Repair childRepair)
        {
            // Insert or update is decided by looking the header's Id up in the database, so an
            // order built by CreateRepair and saved twice becomes an update the second time;
            // either way its state is reset to New.
            Repair repairInfoInDataBase = RF.GetById<Repair>(headerRepair.Id);
            if (repairInfoInDataBase != null)
            {
                headerRepair.PersistenceStatus = PersistenceStatus.Modified;
            }
            else
            {
                headerRepair.PersistenceStatus = PersistenceStatus.New;
            }
            //未接单
            headerRepair.State = RepairState.New;
            headerRepair.UrgencyLevel = childRepair.UrgencyLevel;
            headerRepair.HappenTime = childRepair.HappenTime;
            headerRepair.ErrorReport = childRepair.ErrorReport;
        }

        /// <summary>
        /// 生成日志
        /// </summary>
        private RepairLog CreateRepairLog(Repair repair, string strPosition)
        {
            // UseMinutes is not filled here, unlike the logs that go through GetUseMinutes.
            RepairLog reLog = new RepairLog();
            reLog.Position = strPosition;
            reLog.RepairId = repair.Id;
            return reLog;
        }

        /// <summary>
        /// 维修通知      //通知定义的角色能接维修单的人 
        /// </summary>
        private EntityList<RepairNotice> CreateRepairNotice(Repair headerRepair)
        {
            // An applicant without a work group gets no notices, and the lookup is limited to
            // IT-type employees of that group, whatever the order's type.
            EntityList<RepairNotice> repairNotices = new EntityList<RepairNotice>();
            //设备角色人员
            //查找该班组下的设备维修员
            EmployeeController employeeController = AppRuntime.Service.Resolve<EmployeeController>();
            Employee applyBy = employeeController.GetEmployeeById(headerRepair.ApplyById);
            if (applyBy.WorkGroupId.HasValue)
            {
                double workGroupId = applyBy.WorkGroupId.Value;
                Expression<Func<Employee, bool>> exp = p => p.WorkGroupId == workGroupId && p.EmployeeType== EmployeeType.IT;
                EntityList<Employee> employees = AppRuntime.Service.Resolve<EmployeeController>().GetEmployees(exp, null, null);
                foreach (Employee employee in employees)
                {
                    RepairNotice repairNotice = CreateRepairNotice(headerRepair, employee);
                    repairNotices.Add(repairNotice);
                }
            }
            return repairNotices;
        }

        /// <summary>
        /// 维修通知项赋值
        /// </summary>
        private RepairNotice CreateRepairNotice(Repair headerRepair, Employee employee)
        {
            RepairNotice repairNotice = new RepairNotice();
            repairNotice.EmployeeId = employee.Id;
            repairNotice.UserCode = employee.Code;
            repairNotice.UserName = employee.Name;
            // EmployeeType.Value needs each matched employee to have a type; the query above
            // already filters on the IT type, so these rows have one.
            repairNotice.JobType = employee.EmployeeType.Value;
            repairNotice.RepairId = headerRepair.Id;
            return repairNotice;
        }

        /// <summary>
        /// 判断是否需要校验数据并进行维修单的校验
        /// </summary>
        private void ValidateRepair(Repair headerRepair)
        {
            // Only equipment orders need a work group. HappenTime must be set and not later than
            // the database time, so a time even one minute ahead of the database clock is refused.
            if (headerRepair.Type == RepairType.Equipment && !headerRepair.WorkGroupId.HasValue)
            {
                throw new ValidationException("请选择班组".L10N());
            }
            if (!headerRepair.HappenTime.HasValue)
            {
                throw new ValidationException("故障发生时间必须填写".L10N());
            }
            if (headerRepair.ErrorReport.IsNullOrEmpty())
            {
                throw new ValidationException("故障现象报告必须填写".L10N());
            }
            if (!headerRepair.HappenTime.HasValue)
            {
                throw new ValidationException("故障发生时间必须填写".L10N());
            }
            else if (headerRepair.HappenTime.Value > RepositoryFactory.Find<Repair>().GetDbTime())
            {
                throw new ValidationException("故障发生时间不能选择将来的日期".L10N());
            }

        }

        /// <summary>
        /// 重新提交维修单数据
        /// </summary>
        /// <returns></returns>
        public virtual string ResubmitRepairInfo(Manages.ViewModels.ReSubmitRepairInfo repairInfo)
        {
            string msg = string.Empty;
            try
            {
                Repair repair = repairInfo.Repair;
                Manages.Enums.OpType opType = repairInfo.OpType;
                // The stored order is loaded by Id and only urgency, happen time, fault report and
                // the state are taken over from the request.
                Repair orgRepair = RF.GetById<Repair>(repair.Id);
                //添加日志
                RepairLog log = new RepairLog()
                {
                    RepairId = repair.Id,                    
                };
                // UseMinutes is measured before either branch, so it spans from the last log to
                // this action.
                log.UseMinutes = GetUseMinutes(repair.Id);
                // A resubmit validates the order as sent, which must be an IT order in BackApply,
                // and moves the stored order straight to Repairing; a close sets Finish without
                // validation. Any other OpType saves the order unchanged with a log that has no
                // Position.
                if (opType == Manages.Enums.OpType.ReSubmit)
                {
                    ValidateResubmitRepair(repair);
                    orgRepair.UrgencyLevel = repair.UrgencyLevel;
                    orgRepair.HappenTime = repair.HappenTime;
                    orgRepair.ErrorReport = repair.ErrorReport;
                    //更改维修单状态为维修中
                    orgRepair.State = RepairState.Repairing;
                    log.Position = "重新提交";
                }
                else if (opType == Manages.Enums.OpType.CloseOrder)
                {
                    orgRepair.State = RepairState.Finish;
                    log.Position = "关闭单据";
                }
                SaveReSubmitInfo(orgRepair, log);
            }
            catch (Exception ex)
            {
                msg = ex.Message.ToString();
            }
            return msg;
        }      

        /// <summary>
        /// 保存重新提交的数据
        /// </summary>
        /// <param name="repair">维修单</param>
        /// <param name="log">日志</param>
        private void SaveReSubmitInfo(Repair repair, RepairLog log)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repair);
                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 校验重新提交数据
        /// </summary>
        private void ValidateResubmitRepair(Repair repair)
        {
            // The checks run on the order as sent, not on the stored copy, so the state and type
            // tested are the ones in the request.
            if (repair.UrgencyLevel.ToString().IsNullOrEmpty())
            {
                throw new ValidationException("紧急程度不能为空".L10N());
            }
            if (!repair.HappenTime.HasValue)
            {
                throw new ValidationException("故障发生时间不能为空".L10N());
            }
            if (repair.ErrorReport.IsNullOrEmpty())
            {
                throw new ValidationException("故障现象报告不能为空".L10N());
            }
            if (repair.State != RepairState.BackApply
                || repair.Type != RepairType.IT)
            {
                throw new ValidationException("设备维修申请单必须是退回申请状态和IT维修类型".L10N());
            }
        }

        /// <summary>
        /// 根据查询条件表达式查询维修单列表
        /// </summary>
        /// <param name="exp">查询条件表达式</param>
        /// <param name="pagingInfo">分页导航类(为Null时查询所有)</param>
        /// <param name="orderByExp">排序规则表达式</param>
        /// <param name="desc">倒序Or升序（true,倒序；false,升序）</param>
        /// <returns>维修单列表</returns>
        public virtual EntityList<Repair> GetRepairsByExpression(Expression<Func<Repair, bool>> exp, PagingInfo pagingInfo = null, Expression<Func<Repair, object>> orderByExp = null, bool desc = false)
        {
            // Filter first, then optional ordering, then paging; a null PagingInfo returns every
            // match, and without orderByExp the row order is whatever the query yields.
            IEntityQueryer<Repair> expandEntityQueryer = this.Query<Repair>();
            if (exp != null)
            {
                expandEntityQueryer.Where(exp);
            }
            if (orderByExp != null)
            {
                if (desc)
                {
                    expandEntityQueryer.OrderByDescending(orderByExp);
                }
                else
                {
                    expandEntityQueryer.OrderBy(orderByExp);
                }
            }
            return expandEntityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取维修申请单号
        /// </summary>
        /// <returns>维修申请单号</returns>
        public virtual string GetRepairNo()
        {
            // 通过设备配置编码规则
            RepairNoConfigValue config = ConfigService.GetConfig(new RepairNoConfig(), typeof(Repair));
            // The number rule is read from RepairNoConfig stored against the Repair type; one
            // segment is requested and the first returned, or null if none comes back.
            if (config == null || config.NumberRule == null)
            {
                throw new ValidationException("未找到设备维修申请单号生成规则,请检查规则配置".L10N());
            }
            string code = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1, null).FirstOrDefault();
            return code;
        }

        /// <summary>
        /// 根据查询关键字查询维修单列表
        /// </summary>
        /// <param name="pagingInfo">分页导航类(为Null时查询所有)</param>
        /// <param name="keyword">关键字</param>
        /// <returns>维修单列表</returns>  
        public virtual EntityList<Repair> GetRepairs(PagingInfo pagingInfo, string keyword)
        {
            // An empty keyword returns all orders; otherwise the order number must contain it.
            IEntityQueryer<Repair> expandIn = this.Query<Repair>();
            if (keyword.IsNotEmpty())
            {
                expandIn.Where(p => p.No.Contains(keyword));
            }
            return expandIn.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据维修单号获取维修单申请附件
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修单申请附件列表</returns>
        public virtual EntityList<RepairApplyAttachment> GetRepairApplyAttachments(double repairId)
        {
            return this.Query<RepairApplyAttachment>().Where(o => o.OwnerId == repairId).ToList();
        }

        /// <summary>
        /// 获取维修单附件
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修单附件</returns>
        public virtual EntityList<RepairAttachment> GetRepairAttachmentsByRepairId(double repairId)
        {
            // Unlike GetRepairApplyAttachments this one eager-loads view properties, and the null
            // paging returns every row.
            return this.Query<RepairAttachment>().Where(o => o.OwnerId == repairId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取维修单通知
        /// </summary>
        /// <param name="repairId">维修单Id</param>
        /// <returns>维修单通知</returns>  
        public virtual EntityList<RepairNotice> GetRepairNotices(double repairId)
        {
            return this.Query<RepairNotice>().Where(o => o.RepairId == repairId).ToList();
        }

        /// <summary>
        /// 查询维修单关联单据
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修单关联单据列表</returns>
        public virtual EntityList<RepairRelateBill> GetRepairRelateBills(double repairId)
        {
            return this.Query<RepairRelateBill>().Where(p => p.RepairId == repairId).ToList();
        }

        #endregion 维修单接口

        #region 维修单明细服务

        /// <summary>
        /// 删除维修单
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        public virtual string DeleteRepair(double repairId)
        {
            // Returns the success text or the exception message; an unknown Id fails on the null
            // order and its message is returned instead of thrown.
            string msg = "删除成功";
            try
            {
                Repair repair = GetRepairById(repairId);
                repair.PersistenceStatus = PersistenceStatus.Removed;
                RepositoryFactory.Save(repair);
            }
            catch (Exception ex)
            {
                msg = ex.Message.ToString();
            }
            return msg;
        }

        /// <summary>
        /// 保存维修单日志
        /// </summary>
        /// <param name="position">动作</param>
        /// <param name="repairId">维修单ID</param>
        /// <param name="remark">备注</param>
        private void CreateScoreLog(string position, double repairId, string remark)
        {
            // Saves the log at once and opens no scope of its own; callers in this class invoke it
            // inside theirs.
            RepairLog log = new RepairLog();
            log.UseMinutes = GetUseMinutes(repairId);
            log.Position = position;
            log.RepairId = repairId;
            log.Remark = remark;
            RepositoryFactory.Save(log);
        }
        #endregion 维修单明细服务

        #region IT--生产评分服务

        /// <summary>
        /// 根据部门Id获取班组列表
        /// </summary>
        /// <param name="keywork">过滤条件</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>班组列表</returns>
        public virtual EntityList<Resources.Employees.WorkGroup> GetWorkGroups(string keywork, PagingInfo pagingInfo)
        {
            // Groups are limited to the configured repair department, and a keyword matches code
            // or name by substring.
            RepairDepartmentConfigValue config = ConfigService.GetConfig(new RepairDepartmentConfig(), typeof(Repair));
            if (config == null || config.Department == null)
            {
                throw new ValidationException("请先在配置项中选择部门".L10N());
            }
            IEntityQueryer<Resources.Employees.WorkGroup> expandIn = this.Query<Resources.Employees.WorkGroup>().Where(p => p.DepartmentId == config.Department.Id);
            if (keywork.IsNotEmpty())
            {
                expandIn.Where(p => p.Code.Contains(keywork) || p.Name.Contains(keywork));
            }
            return expandIn.ToList(pagingInfo);
        }

        /// <summary>
        /// 生产物料单查询设备维修单接口
        /// </summary>
        /// <param name="Code">设备编码</param>
        /// <returns>设备维修单列表</returns>
        public virtual EntityList<Repair> QueryRepairToMateriaRquisition(string Code, PagingInfo pagingInfo)
        {
            // Lists equipment orders in Repairing or Stop; Code filters on the order number by
            // substring, not on the equipment code.
            IEntityQueryer<Repair> GetEquipmentRepairs = this.Query<Repair>().Where(p => (p.State == RepairState.Repairing || p.State == RepairState.Stop) && p.Type == RepairType.Equipment);
            if (Code.IsNotEmpty())
            {
                GetEquipmentRepairs.Where(o => o.No.Contains(Code));
            }
            return GetEquipmentRepairs.ToList<Repair>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据设备维修单Id获取日志
        /// </summary>
        /// <param name="repairId">维修单Id</param>
        /// <returns>维修单日志</returns>
        public virtual RepairLog GetRepairLog(double repairId)
        {
            // The newest log by CreateDate, or null for an order without logs.
            return this.Query<RepairLog>().Where(p => p.RepairId == repairId).OrderByDescending(p => p.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// 动作用时
        /// </summary>
        /// <param name="repairId">维修单Id</param>
        /// <returns>动作用时</returns>
        public virtual int GetUseMinutes(double repairId)
        {
            // Minutes from the newest log to the current database time, rounded half away from
            // zero: 12.5 becomes 13 and 12.49 becomes 12. An order without logs gives 0. Calling
            // it after the new log is saved would measure from that log and give about 0.
            RepairLog log = GetRepairLog(repairId);
            if (log != null)
            {
                DateTime dt = RepositoryFactory.Find<RepairLog>().GetDbTime();
                double elapsedMinutes = ((dt - log.CreateDate).TotalMinutes);
                int roundedMinutes = (int)Math.Round(elapsedMinutes, MidpointRounding.AwayFromZero);
                return roundedMinutes;
            }
            return 0;
        }

        /// <summary>
        /// 校验是否已有待接维修单
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public virtual bool CanRepair(double equipId)
        {
            // True when a Waiting order exists for the equipment; CommitApplyRepairInfo refuses a
            // new equipment order in that case.
            return this.Query<Repair>().Where(p => p.EquipmentId == equipId && p.State == RepairState.Waiting).Count() > 0; 
        }

        /// <summary>
        /// 获取超时通知维修人员列表
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="processId"></param>
        /// <param name="timeOut"></param>
        public virtual EntityList<Repair> GetTimeOutRepairList(double enterpriseId, double processId, int timeOut)
        {
            // Waiting orders of one workshop and process created more than timeOut minutes ago:
            // timeOut 30 at 10:00 matches orders created before 09:30. The page size of 99999 caps
            // the list.
            IEntityQueryer<Repair> exp = this.Query<Repair>()
                .Where(p => p.Equipment.WorkShopId == enterpriseId 
                && p.ProcessId == processId 
                && p.CreateDate < DateTime.Now.AddMinutes(-timeOut)
                && p.State == RepairState.Waiting);
            return exp.ToList(new PagingInfo() { PageSize = 99999 }, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 检查是否存在指定的维修单
        /// </summary>
        /// <param name="exp">表达单</param>
        /// <returns></returns>
        public virtual bool IsExistRepair(Expression<Func<Repair, bool>> exp)
        {
            // A null expression asks whether any order exists at all.
            IEntityQueryer<Repair> expandIn = this.Query<Repair>();
            if (exp != null)
            {
                expandIn.Where(exp);
            }
            return expandIn.Count()>0;
        }
        /// <summary>
        /// 获取物料是否启用序列号管理
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, bool?> GetItemSerialNumbers(List<double> itemIds)
        {
             // The item Ids are logged before the inventory call, so the request is recorded even
             // when that call throws.
             SaveGetItemSerialNumbers(itemIds);
            return AppRuntime.Service.Resolve<EventMessages.EMS.IInventoryManage>().GetItemSerialNumbers(itemIds);
        }
        private void SaveGetItemSerialNumbers(List<double> itemIds)
        {
            // The log is written in an AutonomousTransactionScope, apart from any
            // SingleTransactionScope the caller holds, with the Ids serialized as JSON text.
            using (AutonomousTransactionScope scope = DbAccesserFactory.AutonomousTransactionScope("EMS", IsolationLevel.Unspecified))
            {
                string strItemIds = JsonConvert.SerializeObject(itemIds);
                string strValueStep = "物料Id列表:{0}".L10nFormat(strItemIds);
                CYVIVO.Core.Logs.InterfaceLog log = new CYVIVO.Core.Logs.InterfaceLog()
                {
                    Name = "IInventoryManage",
                    Method = "GetItemSerialNumbers",
                    ControllerName = nameof(RepairController),
                    InputValue = strValueStep,
                };
                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 根据物料编码获取物料是否启用序列号管理
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual Dictionary<string, bool?> GetItemSerialNumbersByCode(List<double> itemIds)
        {
            // Same as GetItemSerialNumbers except that the inventory result is keyed by code; the
            // input is still a list of Ids.
            SaveGetItemSerialNumbersByCode(itemIds);
            return AppRuntime.Service.Resolve<EventMessages.EMS.IInventoryManage>().GetItemSerialNumbersByCode(itemIds);
        }
        private void SaveGetItemSerialNumbersByCode(List<double> itemIds)
        {
            using (AutonomousTransactionScope scope = DbAccesserFactory.AutonomousTransactionScope("EMS", IsolationLevel.Unspecified))
            {
                string strItemIds = JsonConvert.SerializeObject(itemIds);
                string strValueStep = "物料Id列表:{0}".L10nFormat(strItemIds);
                CYVIVO.Core.Logs.InterfaceLog log = new CYVIVO.Core.Logs.InterfaceLog()
                {
                    Name = "IInventoryManage",
                    Method = "GetItemSerialNumbersByCode",
                    ControllerName = nameof(RepairController),
                    InputValue = strValueStep,
                };
                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取维修单附件
        /// </summary>
        /// <param name="exp">过滤条件</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>维修单附件列表</returns>
        public virtual EntityList<RepairAttachment> GetRepairAttachments(Expression<Func<RepairAttachment, bool>> exp, PagingInfo pagingInfo = null )
        {
            // A null expression returns every attachment; paging is optional.
            IEntityQueryer<RepairAttachment> expandIn = this.Query<RepairAttachment>();
            if (exp != null)
            {
                expandIn.Where(exp);
            }
            return expandIn.ToList(pagingInfo,new EagerLoadOptions().LoadWithViewProperty());

        }
        #endregion 设备机修生产评分服务
        #region 服务台服务
        /// <summary>
        /// 生产评分
        /// </summary>
        /// <param name="VM">生产评分</param>
        public virtual void ServiceScore(Norms.ViewModels.ServiceScoreViewModel VM)
        {
            // A ResultType of zero or below is refused. OK moves the order to ScoreJIXIU and
            // stores a score, NG returns it to Repairing with only a log, and any other positive
            // value does nothing.
            if (VM.ResultType <= 0)
            {
                throw new ValidationException("维修结果不能为空".L10N());
            }
            Repair repair = GetRepairById(VM.RepairId);

            RepairLog log = new RepairLog();
            log.Repair = repair;
            log.Position = "生产验证";

            //合格
            if (VM.ResultType == ConfirmResult.OK)
            {
                repair.State = RepairState.ScoreJIXIU;
                log.Remark = "合格:" + VM.Remark;

                //服务台评分
                RepairScore score = new RepairScore();
                // All four service fields come from StandardResponseScore, so on this path the
                // follow and servicer totals equal the standard response score, unlike
                // SubmitRepairServiceScore, which averages two values.
                score.RepairId = VM.RepairId;
                score.ResponseMinutes = (decimal)VM.ResponseMinutes;
                score.StandardResponseScore = (decimal)VM.StandardResponseScore;
                score.ServiceResponseScore = (decimal)VM.StandardResponseScore;
                score.ServiceFollowScore = (decimal)VM.StandardResponseScore;
                score.ServicerTotalScore = (decimal)VM.StandardResponseScore;
                DoProductionScore(score, repair, log);
            }
            //不合格
            else if (VM.ResultType == ConfirmResult.NG)
            {
                repair.State = RepairState.Repairing;
                log.Remark = "不合格:" + VM.Remark;
                SaveRepairAndLogs(repair, log);
            }
        }

        /// <summary>
        /// 设备维修生产评分
        /// </summary>
        /// <param name="Score">评分</param>
        /// <param name="repair">维修单</param>
        /// <param name="log">日志</param>
        public virtual void DoProductionScore(RepairScore Score, Repair repair, RepairLog log)
        {
            // Saves the order and log, updates or creates the order's score, recalculates FixHours
            // and the total, and links the score to the order, all in one scope.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                SaveRepairAndLogs(repair, log);
                RepairScore scoreDB = GetRepairScore(Score.RepairId);
                if (scoreDB == null)
                {
                    scoreDB = new RepairScore();
                    scoreDB.RepairId = Score.RepairId;
                }
                // The scorer is the employee tied to the current identity; without one the whole
                // production score is refused.
                scoreDB.ScBy = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
                if (scoreDB.ScBy == null)
                {
                    throw new ValidationException("当前登录用户，无关联员工".L10N());
                }
                scoreDB.ResponseMinutes = Score.ResponseMinutes;
                scoreDB.StandardResponseScore = Score.StandardResponseScore;
                scoreDB.ServiceResponseScore = Score.ServiceResponseScore;
                scoreDB.ServiceFollowScore = Score.ServiceFollowScore;
                scoreDB.ServicerTotalScore = Score.ServicerTotalScore;
                // TotalScore is computed from the weights and part scores already on scoreDB; the
                // FixHours set below does not enter it.
                scoreDB.TotalScore = CalcRepairDeviceTotalScore(scoreDB);
                //修改维修评分
                Repair repairDb = GetRepairById(Score.RepairId);
                // The order is reloaded after the save above and its logs give the gross FixHours:
                // time from take to the latest completion log, kept to two decimals.
                var maxDate = repairDb.LogList.Where(p => p.Position.Contains("维修完成")).Max(p => p.CreateDate);
                if (maxDate == DateTime.MinValue)
                {
                    throw new ValidationException("维修完成时间不存在，无法计算维修时长".L10N());
                }
                scoreDB.FixHours = Convert.ToDecimal(Math.Round((maxDate - repairDb.TakeTime.Value).TotalHours * 100) / 100);
                //删除的日志
                List<RepairLog> repairLogDeletes = repairDb.LogList.Where(p => p.Position.Contains("维修暂停") || p.Position.Contains("恢复维修"))
                    .OrderByDescending(p => p.CreateDate).ToList();
                // Passing 3 starts the counter past the skip threshold, so every pause/resume pair
                // counts, as in SubmitRepairScore.
                DeductionFixHours(repairLogDeletes, 3, scoreDB);
                //验证不通过的日志
                List<RepairLog> repairLogC = repairDb.LogList.Where(p => p.Position.Contains("生产验证") || p.Position.Contains("维修完成")).OrderByDescending(p => p.CreateDate).ToList();
                // Passing 1 skips the two newest completion or verification logs and pairs the
                // rest, deducting time spent before each failed verification.
                DeductionFixHours(repairLogC, 1, scoreDB);
                RepositoryFactory.Save(scoreDB);
                repairDb.ScoreId = scoreDB.Id;
                RepositoryFactory.Save(repairDb, EntitySaveType.Single);
                CreateScoreLog("生产评分", repairDb.Id, "");
                scope.Complete();
            }
        }


        /// <summary>
        /// Subtracts paired log intervals from FixHours. The list must be newest first; the counter
        /// starts at count and only positions above 2 act, an odd one keeping its time and the next
        /// even one subtracting kept minus its own time in hours, rounded to two decimals. With
        /// count 1 and logs at 11:20, 11:00, 10:40 and 10:00, the first two are skipped, 10:40 is
        /// kept and 10:00 deducts 0.67 hours. With count 3 the first entry is already position 3.
        /// </summary>
        private void DeductionFixHours(List<RepairLog> deleteLogList, int count, RepairScore scoreDB)
        {
            if (deleteLogList.Count > 0)
            {
                DateTime dateDeleteTime = new DateTime();
                int i = count;
                foreach (RepairLog item in deleteLogList)
                {
                    if (i > 2)
                    {
                        if (i % 2 == 1)
                        {
                            dateDeleteTime = item.CreateDate;
                        }
                        else
                        {
                            scoreDB.FixHours -= Convert.ToDecimal(Math.Round((dateDeleteTime - item.CreateDate).TotalHours * 100) / 100);
                        }
                    }
                    i++;
                }
            }
        }
        
        /// <summary>
        /// 同时保存维修单与日志数据
        /// </summary>
        /// <param name="repair">维修单</param>
        /// <param name="repairLog">日志</param>
        public virtual void SaveRepairAndLogs(Repair repair, RepairLog repairLog)
        {
            // The order is saved before UseMinutes is computed and the log after, so the log's
            // minutes still span from the previous log.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repair);
                repairLog.UseMinutes = GetUseMinutes(repair.Id);
                RepositoryFactory.Save(repairLog);
                scope.Complete();
            }
        }

        /// <summary>
        /// 维修保存支持方法
        /// </summary>
        /// <param name="fixScoreViewModel"></param>
        /// <param name="repairNormScores"></param>
        public virtual void FixScore(Norms.ViewModels.FixScoreViewModel fixScoreViewModel, EntityList<Norms.RepairNormScore> repairNormScores)
        {
            //删除标识
            EntityList<Norms.RepairNormScore> deleteScores = new EntityList<Norms.RepairNormScore>();

            // An existing score keeps its Id and has all its old norm scores marked Removed; a new
            // score gets an Id at once so the incoming norm scores can reference it.
            RepairScore score = GetRepairScore(fixScoreViewModel.RepairId);
            if (score == null)
            {
                score = new RepairScore();
                score.GenerateId();
                score.RepairId = fixScoreViewModel.RepairId;
            }
            else
            {
                EntityList<Norms.RepairNormScore> normScoreList = GetRepairNormScores(score.Id);
                deleteScores.AddRange(normScoreList);
                deleteScores.ForEach(p => { p.PersistenceStatus = PersistenceStatus.Removed; });
            }
            // The incoming items are only tagged with the score here; DoFixScore saves copies of
            // them, not these objects.
            repairNormScores.ForEach(o => o.RepairScore = score);
            score.FixBy = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
            //未关联员工
            if (score.FixBy == null)
            {
                throw new ValidationException("登录用户还未关联[员工]");
            }

            score.FixHours = fixScoreViewModel.FixHours;//维修时长
            score.RepairFixScoreRuleId = fixScoreViewModel.RepairFixScoreRuleId;//维修工单评分ID
            score.StandardFixHours = fixScoreViewModel.StandardFixHours;//标准维修时长
            score.DiscountFixHours = fixScoreViewModel.DiscountFixHours; //折后维修时长
            score.FixTotalScore = fixScoreViewModel.FixTotalScore; //机修评分
            score.FixTotalScoreShowFormat = fixScoreViewModel.FixTotalScoreShowFormat;
            score.ActionTotalScore = fixScoreViewModel.ActionTotalScore;

            // deleteScores is the list DoFixScore saves, so the removals and the new items go out
            // in one save.
            DoFixScore(score, repairNormScores, deleteScores);

        }

        /// <summary>
        /// 维修保存支持方法
        /// </summary>
        /// <param name="Score"></param>
        /// <param name="repairNormScores"></param>
        /// <param name="oldRepairNormScores"></param>
        public virtual void DoFixScore(RepairScore Score, EntityList<Norms.RepairNormScore> repairNormScores, EntityList<Norms.RepairNormScore> oldRepairNormScores)
        {
            // Fix scoring is the last step: only an order in ScoreJIXIU is accepted, and it is set
            // to Finish before the total is computed.
            Repair repair = GetRepairById(Score.RepairId);
            if (repair == null)
            {
                throw new ValidationException("维修单不存在".L10N());
            }
            if (repair.State == RepairState.ScoreJIXIU)
            {
                repair.State = RepairState.Finish;//标记为完成
            }
            else
            {
                throw new ValidationException("设备维修单状态不是[待机修评分]".L10N());
            }
            // The total uses the fix, action and service scores and their weights exactly as they
            // stand on Score.
            Score.TotalScore = CalcRepairDeviceTotalScore(Score); //得到计算后的总分
            //统计每一个评分项的分数
            foreach (Norms.RepairNormScore item in repairNormScores)
            {
                // Each item is copied as a New row tied to this order and score Id and appended to
                // the list that already holds the Removed old rows.
                var repairNormScoreItem = new Norms.RepairNormScore
                {
                    Title = item.Title,//评分项
                    Standard = item.Standard,//标准内容
                    ExistProblem = item.ExistProblem,//存在问题                       
                    IsConform=item.IsConform,//是否符合
                    RepairId=repair.Id,//维修单ID 
                    RepairScoreId= Score.Id,//维修单分数Id
                    PersistenceStatus  = PersistenceStatus.New
                };
                oldRepairNormScores.Add(repairNormScoreItem);
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(Score);
                repair.ScoreId =Score.Id;
                RepositoryFactory.Save(repair);
                RepositoryFactory.Save(oldRepairNormScores);
                CreateScoreLog("机修评分", repair.Id, "");
                scope.Complete();
            }
        }

        /// <summary>
        /// IT评分
        /// </summary>
        /// <param name="repairId">维修单Id</param>
        /// <param name="scoreTypes">维修评分类型</param>
        /// <param name="checkResult">校验结果</param>
        /// <param name="remark">备注</param>
        public virtual void DoITScore(double repairId, RepairScoreType scoreTypes, ValidCheckResult checkResult,string remark)
        {
            /*
             * Step1:获取当前的维修单
             * Step2:获取维修评分
             * Step3:判断验证结果
             * Step4:if(验证结果==通过）
             * 修改状态,修改评分,写日志
             * else
             * 修改状态,写日志
             * Step5:保存数据
             */
            Repair repair = GetRepair(p=>p.Id==repairId);
            // The order's existing score is reused when there is one; otherwise a new score is
            // created for it.
            RepairScore score = GetRepairScore(repairId);
            if(score ==null)
            {
                score = new RepairScore();
                score.RepairId = repairId;
            }
            // GetHashCode of an enum hashes its underlying value, and for an int-backed enum that
            // equals the number itself, so ItScore holds the numeric score type; for IT orders it
            // is also the whole TotalScore.
            score.ItScore = scoreTypes.GetHashCode();
            score.TotalScore = score.ItScore;
            string repsition = string.Empty;
            // Yes finishes the order and No sends it back to Repairing; any other value changes no
            // state and logs an empty Position.
            switch (checkResult)
            {
                case ValidCheckResult.Yes:
                    repair.State = RepairState.Finish;
                    repsition = "验证通过:";
                    break;
                case ValidCheckResult.No:
                    repair.State = RepairState.Repairing;
                    repsition = "验证不通过:";
                    break;
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(score);
                repair.ScoreId = score.Id;
                RepositoryFactory.Save(repair);
                CreateScoreLog(repsition, repairId, remark);
                scope.Complete();
            }
        }
        #endregion
        /// <summary>
        /// 设备科计算总分
        /// </summary>
        /// <param name="Score"></param>
        /// <returns></returns>
        public virtual decimal CalcRepairDeviceTotalScore(RepairScore Score)
        {
            // Weighted mean of the action, fix and service scores, each weight divided by the sum
            // of the three, so the weights need not add up to 100: weights 30, 50, 20 with scores
            // 81, 90, 75 give 24.3 + 45 + 15 = 84.3. The three weights must not sum to zero, since
            // decimal division by zero throws DivideByZeroException. The result is rounded to one
            // decimal with Math.Round's default to-even rule, so 84.25 becomes 84.2.
            decimal totalPercent = Score.ActionScorePercent + Score.FixScorePercent + Score.ServicerScorePercent;  //占比总和
            decimal finalScore = 0.0m;

            finalScore += Score.ActionTotalScore * (Score.ActionScorePercent / totalPercent);//拿动作评分的比重   
            finalScore += Score.FixTotalScore * (Score.FixScorePercent / totalPercent);//拿设备维修完成的分数比重
            finalScore += Score.ServiceResponseScore * (Score.ServicerScorePercent / totalPercent);//拿服务台的比重*服务台的分数

            //最终的总分保留一位小数
            return Math.Round(finalScore * 10) / 10;
        }


        /// <summary>
        /// 设备维修完成接口
        /// </summary>
        /// <param name="input"></param>
        public virtual void RepairFixSave(Manages.ViewModels.FixSaveCommandInfo input,bool isTempSave)
        {
            // The private GetRepair overload copies the form fields onto the stored order, refuses
            // anything not in Repairing, and moves it to ScoreSC unless isTempSave is true; a
            // temporary save keeps it in Repairing.
            Repair repair = GetRepair(input.Repair, isTempSave);

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {  
                //处理关联单据
                RepairRelateBill(repair, input.RepairLinkTableList);

                EntityList<Fittings.Changes.FittingChangeDetail> changeDetailLists = new EntityList<Fittings.Changes.FittingChangeDetail>();
                //处理配件更换信息
                if (input.ReplaceVMList.Count > 0)
                {
                    // With part replacements the fitting change is created or updated and linked;
                    // without any, an earlier fitting change and its details are removed and the
                    // equipment state is reset.
                    SaveFittingInfo(repair, changeDetailLists, input.ReplaceVMList, isTempSave);
                }
                else
                {
                    SaveFixInfo(repair, changeDetailLists);
                }
                if (!isTempSave)
                {
                    // Only a final save writes the completion log, which SubmitRepairScore and
                    // DoProductionScore later search for to compute FixHours.
                    CreateScoreLog("维修完成", repair.Id, "");
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 处理关联单据
        /// </summary>
        /// <param name="repairDb">维修单</param>
        /// <param name="newRepairRelateBills">维修单关联列表</param>
        private void RepairRelateBill(Repair repairDb, EntityList<RepairRelateBill> newRepairRelateBills)
        {
            // Incoming bills are matched to stored ones by Id: a stored bill also in the request
            // is marked Modified along with its incoming twin, a stored bill missing from the
            // request is marked Removed, and incoming bills without a stored twin keep the status
            // they arrived with. Incoming Ids must be distinct, as ToDictionary throws
            // ArgumentException on a repeat.
            newRepairRelateBills.ForEach(o => o.Repair = repairDb);

            var dict = newRepairRelateBills.ToDictionary(p => p.Id);
            var idCollection = newRepairRelateBills.Select(p => p.Id).Distinct();
            //查询数据库中的关联单据表
            EntityList<RepairRelateBill> repairRelateBillDBs = GetRepairRelateBills(repairDb.Id);
            foreach (RepairRelateBill repairRelateBillDB in repairRelateBillDBs)
            {
                if (idCollection.Contains(repairRelateBillDB.Id))
                {
                    repairRelateBillDB.PersistenceStatus = PersistenceStatus.Modified;
                    RepairRelateBill repairRelateBill = null;
                    if(dict.TryGetValue(repairRelateBillDB.Id,out repairRelateBill))
                    {
                        repairRelateBill.PersistenceStatus = PersistenceStatus.Modified;
                    }                    
                }
                else
                {
                    repairRelateBillDB.PersistenceStatus = PersistenceStatus.Removed;
                }
            }
            // The stored rows, including removals, are saved before the incoming list is written.
            RepositoryFactory.Save(repairRelateBillDBs);//更新附件
            RepositoryFactory.Save(newRepairRelateBills);
        }

        /// <summary>
        /// 根据传入的维修单，获取数据库中记录
        /// </summary>
        /// <param name="Repair">维修单</param>
        /// <param name="isTempSave">是否暂存</param>
        /// <returns>维修单</returns>
        private Repair GetRepair(Repair Repair, bool isTempSave)
        {
            // The latest stored order is loaded rather than using the submitted one; anything not
            // in Repairing has already moved on and is refused.
            Repair repairDb = GetRepairById(Repair.Id); //获取最新的维修单
            if (repairDb.State != RepairState.Repairing)
            {
                throw new ValidationException("维修单据已处理!");
            }
            if (!isTempSave)
            {
                repairDb.State = RepairState.ScoreSC;//待生产评分
            }
            // Report and method fields are overwritten from the form, and FixEndTime is stamped
            // with database time on every save, temporary ones included.
            repairDb.PlanFinishTime = Repair.PlanFinishTime;
            repairDb.IsKeyEquipment = Repair.IsKeyEquipment;
            repairDb.EquipLargeFaultId = Repair.EquipLargeFaultId;
            repairDb.EquipMiddleFaultId = Repair.EquipMiddleFaultId;
            repairDb.EquipSmallFaultId = Repair.EquipSmallFaultId;
            repairDb.OtherError = Repair.OtherError;
            repairDb.ReasonType = Repair.ReasonType;
            repairDb.ReasonDescription = Repair.ReasonDescription;
            repairDb.RepairSolutionStep = Repair.RepairSolutionStep;
            repairDb.PreventSolution = Repair.PreventSolution;
            repairDb.OtherSuggest = Repair.OtherSuggest;
            repairDb.FixEndTime = RepositoryFactory.Find<Repair>().GetDbTime();
            return repairDb;
        }

        /// <summary>
        /// Saves part replacements for the order. GetFittingChangeInfo reuses the linked fitting
        /// change or creates one and puts its old details, marked Removed, into
        /// fittingChangeDetails; _HandlerFittingChange appends the new details, records and part
        /// updates; the fitting controller saves them all and the order is linked to the change.
        /// </summary>
        private void SaveFittingInfo(Repair repairDb, EntityList<Fittings.Changes.FittingChangeDetail> fittingChangeDetails, List<Fittings.Changes.ViewModels.FittingChangeDetailViewModel> replaceVMList,bool isTempSave)
        {
            Fittings.Changes.FittingChange fittingChange = GetFittingChangeInfo(repairDb, fittingChangeDetails, true);
            //安装拆卸记录集合
            EntityList<Fittings.Changes.FittingChangeRecord> changeRecordList = new EntityList<Fittings.Changes.FittingChangeRecord>();
            //配件集合
            EntityList<Fittings.Manages.FittingManage> fittingManageList = new EntityList<Fittings.Manages.FittingManage>();
            //配件使用记录集合
            EntityList<Fittings.Manages.FittingRecord> fittingRecordList = new EntityList<Fittings.Manages.FittingRecord>();
            this._HandlerFittingChange(replaceVMList, fittingChange, fittingChangeDetails, changeRecordList, fittingManageList, fittingRecordList, isTempSave);
            AppRuntime.Service.Resolve<Fittings.FittingController>().SaveFittingChange(fittingChange, fittingChangeDetails, changeRecordList, fittingManageList, fittingRecordList, Fittings.Changes.ChangeFrom.Repair);
            repairDb.FittingChangeId = fittingChange.Id;
            RepositoryFactory.Save(repairDb);
        }

        /// <summary>
        /// Runs when no parts were replaced: a linked fitting change and its details are marked
        /// Removed and saved, the equipment is set to Running unless a newer open order owns its
        /// state, and the order's FittingChangeId is cleared. This also happens on temporary saves.
        /// </summary>
        private void SaveFixInfo(Repair repairDb, EntityList<Fittings.Changes.FittingChangeDetail> fittingChangeDetails)
        {            
            Fittings.Changes.FittingChange fittingChange = GetFittingChangeInfo(repairDb, fittingChangeDetails, false);

            //如果完成，将设备账户状态改为“运行”
            //修改设备台账状态
            EquipAccount equipAccount = repairDb.Equipment;
            equipAccount.State = GetEquipState(repairDb, Core.Enums.AccountState.Running);            
            RepositoryFactory.Save(equipAccount);
            if (fittingChangeDetails.Any())
            {
                RepositoryFactory.Save(fittingChangeDetails);
            }
            if (fittingChange != null)
            {
                RepositoryFactory.Save(fittingChange);
            }
            repairDb.FittingChangeId = null;
            RepositoryFactory.Save(repairDb);
        }

        /// <summary>
        /// 获取更换单
        /// </summary>
        /// <param name="repairDb"></param>
        /// <param name="changeDetailLists"></param>
        /// <returns></returns>
        private Fittings.Changes.FittingChange GetFittingChangeInfo(Repair repairDb, EntityList<Fittings.Changes.FittingChangeDetail> changeDetailLists, bool exitfittingChange)
        {
            // A FittingChangeId of zero counts as no link. With a link the change is loaded and,
            // when exitfittingChange is false, marked Removed; its stored details are always
            // marked Removed and added to changeDetailLists so they go out in the same save.
            // Without a link a new change is created only when exitfittingChange is true,
            // otherwise null is returned.
            Fittings.FittingController fitingController = AppRuntime.Service.Resolve<Fittings.FittingController>();
            Fittings.Changes.FittingChange fittingChange = null;
            if (repairDb.FittingChangeId.HasValue && repairDb.FittingChangeId != 0)
            {
                fittingChange = fitingController.GetFittingChange(repairDb.FittingChangeId.Value);
                if (fittingChange != null && !exitfittingChange)
                {
                    fittingChange.PersistenceStatus = PersistenceStatus.Removed;
                }
                EntityList<Fittings.Changes.FittingChangeDetail> changeDetailListDbs = fitingController.GetFittingChangeDetails(repairDb.FittingChangeId.Value, null, null);
                changeDetailListDbs.ForEach(p => p.PersistenceStatus = PersistenceStatus.Removed);
                changeDetailLists.AddRange(changeDetailListDbs);
            }
            else
            {
                if (exitfittingChange)
                {
                    fittingChange = CreateFittingChange(repairDb);
                }
            }
            return fittingChange;
        }

        /// <summary>
        /// Builds a new fitting change with a generated Id and number for the order's equipment;
        /// the proposer is the order's applicant, and the applicant's work group must have a
        /// department or the save is refused.
        /// </summary>
        private Fittings.Changes.FittingChange CreateFittingChange(Repair repairDb)
        {
            Fittings.Changes.FittingChange fittingChange = new Fittings.Changes.FittingChange();
            fittingChange.GenerateId();
            fittingChange.No = AppRuntime.Service.Resolve<Fittings.FittingController>().GetFittingChangeNo();
            fittingChange.EquipAccountId = repairDb.EquipmentId;

            Employee employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(repairDb.ApplyById);
            Enterprise depart = employee.WorkGroup?.Department;
            fittingChange.Proposer = employee;
            fittingChange.Department = depart ?? throw new ValidationException("未找到申请人所属部门".L10N());
            fittingChange.ApplyTime = RepositoryFactory.Find<Fittings.Changes.FittingChange>().GetDbTime();
            return fittingChange;
        }

        /// <summary>
        /// 处理配件拆卸安装
        /// </summary>
        /// <param name="changeDetailVMList"></param>
        private void _HandlerFittingChange(List<Fittings.Changes.ViewModels.FittingChangeDetailViewModel> changeDetailVMList, Fittings.Changes.FittingChange fittingChange, EntityList<Fittings.Changes.FittingChangeDetail> fittingChangeDetails, EntityList<Fittings.Changes.FittingChangeRecord> changeRecordList, EntityList<Fittings.Manages.FittingManage> fittingManageList, EntityList<Fittings.Manages.FittingRecord> fittingRecordList, bool isTempSave)
        {
            // Each row is validated first. A Disabled row dismantles the installed part; an
            // Enabled row installs a new item, by serial number with matching dismantle and
            // install entries or by quantity and unit, and gets a new install record. Every row,
            // whatever its state, becomes one detail carrying the reason and the change Id.
            List<Manages.ViewModels.CheckSameItemData> checkSameItemDataList = new List<Manages.ViewModels.CheckSameItemData>();
            foreach (Fittings.Changes.ViewModels.FittingChangeDetailViewModel item in changeDetailVMList)
            {
                ValidateFittingChange(item);
                Fittings.Changes.FittingChangeDetail changeDetail = new Fittings.Changes.FittingChangeDetail();
                //拆
                if ((int)item.State == (int)Domain.State.Disabled)
                {
                    HandlerOldChangeRecord_Disable(item, changeDetail, changeRecordList);
                    HandlerOldFittingManage_Disable(item, fittingManageList, fittingRecordList);//待停用状态设置为拆卸状态                       
                }
                //装是拆状态和安状态都有数据
                else if ((int)item.State == (int)Domain.State.Enabled)
                {
                    // Duplicates are checked only among the Enabled rows of this request, by item
                    // and serial number.
                    ValidateSameItemData(item, checkSameItemDataList);
                    changeDetail.State = Domain.State.Enabled;
                    changeDetail.ItemId = item.ItemId;
                    if (item.IsSerialNumber == true)
                    {
                        HandlerOldChangeRecord_Enable(item, changeDetail, changeRecordList);
                        HandlerOldFittingManage_Enable(item, fittingManageList, fittingRecordList);
                        HandlerNewFittingManage(item, isTempSave, fittingManageList, fittingRecordList);//配件清单明序列号待生产更换单完成后从序列号配件清单表中获取修改状态【修改逻辑】
                    }
                    else
                    {
                        changeDetail.UnitId = Convert.ToDouble(item.UnitNameId);
                        changeDetail.Qty = item.Qty;
                        changeDetail.FittingNo = "";
                    }
                    Fittings.Changes.FittingChangeRecord fittingChangeRecord = CreateFittingChangeRecord(item);
                    changeRecordList.Add(fittingChangeRecord);
                    // The detail points at the new install record, whose Id was generated at
                    // creation so it can be set before anything is saved.
                    changeDetail.FittingChangeRecordId = fittingChangeRecord.Id;
                }
                changeDetail.Reason = item.Reason;
                changeDetail.UseTime = 0;
                changeDetail.FittingChangeId = fittingChange.Id;
                fittingChangeDetails.Add(changeDetail);
            }
        }

        //验证拆装单据
        private void ValidateFittingChange(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item)
        {
            // Reason and EquipUnit are required on every row. Enabled rows also need an item;
            // serial-managed items need a serial different from the old one, and the others must
            // leave the serial blank and give a quantity above zero. FittingNo must be non-null on
            // Enabled rows, and OldFittingNo too when the item is serial-managed, as both are
            // trimmed without a null check.
            if (item.Reason.IsNullOrEmpty())
            {
                throw new ValidationException("更换原因不能为空，请重新操作！".L10N());
            }
            if (item.EquipUnit == null)
            {
                throw new ValidationException("[单元构成配件]必须选择，请重新操作！".L10N());
            }
            if ((int)item.State == (int)Domain.State.Enabled)
            {
                if (item.ItemId <= 0)
                {
                    throw new ValidationException("配件更换[新物料]必须选择，请重新操作！".L10N());
                }
                //启用序列号管理
                if (item.IsSerialNumber.GetValueOrDefault())
                {
                    if (item.FittingNo.Trim().IsNullOrEmpty())
                    {
                        throw new ValidationException("配件更换[序列号]必须填写，请重新操作！".L10N());
                    }
                    else if (item.FittingNo.Trim() == item.OldFittingNo.Trim())
                    {
                        throw new ValidationException("不能更换相同的[序列号]，请重新操作！".L10N());
                    }
                }
                else
                {
                    if (!item.FittingNo.Trim().IsNullOrEmpty())
                    {
                        throw new ValidationException("配件更换为[不启用序列号管理]时，[序列号]不需要填写，请重新操作！".L10N());
                    }
                    else if (item.Qty <= 0)
                    {
                        throw new ValidationException("配件更换为[不启用序列号管理]时,数量必须大于0，请重新操作！".L10N());
                    }
                }
            }
        }

        //拆卸启用序列号的配件
        private void HandlerOldChangeRecord_Disable(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, Fittings.Changes.FittingChangeDetail changeDetail, EntityList<Fittings.Changes.FittingChangeRecord> changeRecordList)
        {
            // A dismantle always counts one part. The active install record is found by unit and
            // account and must exist; its RemoveTime is set to database time and it becomes both
            // the old and the current record of the detail.
            int ipQty = 1;
            changeDetail.Qty = ipQty;
            changeDetail.State = Domain.State.Disabled;
            //通过设备单元就绪和设备主账户查询在用的配件单
            Fittings.Changes.FittingChangeRecord fittingChangeRecord = AppRuntime.Service.Resolve<Fittings.FittingController>().GetRecordsByUnitIdOrAccountId(item.EquipUnitId, item.EquipAccountId);
            //设备配件（安装记录）不存在
            if (fittingChangeRecord == null)
            {
                throw new ValidationException("没有对应安装记录,不需要拆卸，请重新操作！".L10N());
            }
            fittingChangeRecord.RemoveTime = RepositoryFactory.Find<Fittings.Changes.FittingChangeRecord>().GetDbTime();
            changeDetail.OldFittingChangeRecordId = fittingChangeRecord.Id;
            changeDetail.FittingChangeRecordId = fittingChangeRecord.Id;
            //避免重复保存
            if (!changeRecordList.Contains(fittingChangeRecord))
            {
                // The Contains check keeps one record from being added twice when several rows
                // touch it.
                changeRecordList.Add(fittingChangeRecord);
            }
        }

        //拆卸序列号
        private void HandlerOldFittingManage_Disable(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, EntityList<Fittings.Manages.FittingManage> fittingManageList, EntityList<Fittings.Manages.FittingRecord> fittingRecordList)
        {
            //根据序列号和配件Id获取使用中的配件            
            Fittings.Manages.FittingManage fittingManage = AppRuntime.Service.Resolve<Fittings.FittingController>().GetFittingManages(item.OldFittingNo, item.FittingChangeRecord.ItemId, true);
            // The part in use, found by the old serial and the item of the row's install record,
            // must exist; it is marked Dismantled and a dismantle entry is added to the usage
            // records.
            if (fittingManage == null)
            {
                throw new ValidationException("配件清单不存在符合条件的序列号，请重新操作！".L10N());
            }
            fittingManage.FittingState = Fittings.Manages.FittingState.Dismantled;
            fittingManageList.Add(fittingManage);//在序列号清单记录中插入一条状态为拆卸的数据
            AddFittingRecord(fittingManage, item, true, ref fittingRecordList);
        }

        private void ValidateSameItemData(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, List<Manages.ViewModels.CheckSameItemData> checkSameItemDataList)
        {
            // An item and serial pair may appear once per request. Serials are compared as sent,
            // untrimmed, so " S1" and "S1" differ, and two non-serial rows for the same item with
            // empty serials collide.
            Manages.ViewModels.CheckSameItemData sameItemData = checkSameItemDataList.FirstOrDefault(w => w.ItemId == item.ItemId && w.FittingNo == item.FittingNo);
            if (sameItemData != null)
            {
                throw new ValidationException("新物料/序列号不能重复，请重新操作！".L10N());
            }
            sameItemData = new Manages.ViewModels.CheckSameItemData();
            sameItemData.ItemId = item.ItemId;
            sameItemData.FittingNo = item.FittingNo;
            checkSameItemDataList.Add(sameItemData);
        }

        //安装时，拆卸启用序列号的配件 
        private void HandlerOldChangeRecord_Enable(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, Fittings.Changes.FittingChangeDetail changeDetail, EntityList<Fittings.Changes.FittingChangeRecord> changeRecordList)
        {
            // An install by serial counts one part and stores the trimmed new serial. When an old
            // serial is given, its install record found by old serial, old item code, unit and
            // account gets a RemoveTime; unlike the dismantle path, a missing record is skipped
            // without error.
            int ipQty = 1;
            changeDetail.Qty = ipQty;
            changeDetail.FittingNo = item.FittingNo.Trim();
            //配件发生更换，拆除旧的配件
            if (!item.OldFittingNo.Trim().IsNullOrEmpty())
            {
                Fittings.Changes.FittingChangeRecord fittingChangeRecord = AppRuntime.Service.Resolve<Fittings.FittingController>().GetFittingChangeRecord(item.OldFittingNo, item.OldItemCode, item.EquipUnitId, item.EquipAccountId, new PagingInfo()).FirstOrDefault();
                if (fittingChangeRecord != null)
                {
                    fittingChangeRecord.RemoveTime = RepositoryFactory.Find<Fittings.Changes.FittingChangeRecord>().GetDbTime();
                    changeDetail.OldFittingChangeRecordId = fittingChangeRecord.Id;
                    //避免重复保存
                    if (!changeRecordList.Contains(fittingChangeRecord))
                    {
                        changeRecordList.Add(fittingChangeRecord);
                    }
                }
            }
        }

        private void HandlerOldFittingManage_Enable(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, EntityList<Fittings.Manages.FittingManage> fittingManageList, EntityList<Fittings.Manages.FittingRecord> fittingRecordList)
        {
            // With an old serial, the part in use is marked Dismantled and gets a dismantle entry;
            // when it is not found nothing happens.
            if (!item.OldFittingNo.Trim().IsNullOrEmpty())
            {
                Fittings.Manages.FittingManage fittingManage = AppRuntime.Service.Resolve<Fittings.FittingController>().GetFittingManages(item.OldFittingNo.Trim(), item.FittingChangeRecord.ItemId, true);
                if (fittingManage != null)
                {
                    fittingManage.FittingState = Fittings.Manages.FittingState.Dismantled;
                    fittingManageList.Add(fittingManage);
                    AddFittingRecord(fittingManage, item, true, ref fittingRecordList);
                }
            }
        }

        //修改新增的安装配件
        private void HandlerNewFittingManage(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item, bool isTempSave, EntityList<Fittings.Manages.FittingManage> fittingManageList, EntityList<Fittings.Manages.FittingRecord> fittingRecordList)
        {
            // The new serial must name an existing part for the chosen item, looked up with false
            // as the last argument where the dismantle paths pass true. A final save marks it
            // Using; a temporary save leaves its state. The list check refuses a part already
            // touched in this request, for example a serial dismantled on one row and installed on
            // another.
            Fittings.Manages.FittingManage newFittingManage = AppRuntime.Service.Resolve<Fittings.FittingController>().GetFittingManages(item.FittingNo.Trim(), item.ItemId, false);
            if (newFittingManage == null)
            {
                throw new ValidationException("请填写正确的[新序列号]！".L10N());
            }
            if (!isTempSave)
            {
                newFittingManage.FittingState = Fittings.Manages.FittingState.Using;
            }
            AddFittingRecord(newFittingManage, item, false, ref fittingRecordList);

            //防止同一张单据出现重复拆卸
            if (fittingManageList.Contains(newFittingManage))
            {
                throw new ValidationException("序列号{0}存在重复拆卸或者重复使用！".FormatArgs(item.FittingNo).L10N());
            }
            fittingManageList.Add(newFittingManage);
        }

        private Fittings.Changes.FittingChangeRecord CreateFittingChangeRecord(Fittings.Changes.ViewModels.FittingChangeDetailViewModel item)
        {
            // Creates the install record for an Enabled row with a generated Id and database
            // install time; non-serial rows store an empty trimmed serial.
            Fittings.Changes.FittingChangeRecord fittingChangeRecord = new Fittings.Changes.FittingChangeRecord();
            fittingChangeRecord.GenerateId();
            fittingChangeRecord.EquipAccountId = item.EquipAccountId;
            fittingChangeRecord.ItemId = item.ItemId;
            fittingChangeRecord.FittingNo = item.FittingNo.Trim();
            fittingChangeRecord.UnitId = item.EquipUnitId;
            fittingChangeRecord.InstallTime = RepositoryFactory.Find<Fittings.Changes.FittingChangeRecord>().GetDbTime();
            return fittingChangeRecord;
        }

        //配件使用记录只记录拆卸或者安装的记录，不记录保养、检维修的记录
        private void AddFittingRecord(Fittings.Manages.FittingManage fittingManage, Fittings.Changes.ViewModels.FittingChangeDetailViewModel detailView, bool isOld, ref EntityList<Fittings.Manages.FittingRecord> fittingRecordList)//是拆卸配件
        {
            // At most one usage record per part is kept in the list; a second call for the same
            // part is ignored, so the first action recorded wins. isOld selects the dismantle
            // text, otherwise the install text.
            Fittings.Manages.FittingRecord fittingRecordDb = fittingRecordList.FirstOrDefault(w => w.FittingManageId == fittingManage.Id);
            if (fittingRecordDb == null)
            {
                Fittings.Manages.FittingRecord fittingRecord = new Fittings.Manages.FittingRecord();
                fittingRecord.UnitId = detailView.EquipUnitId;
                fittingRecord.EquipAccountId = detailView.EquipAccountId;
                fittingRecord.FittingManageId = fittingManage.Id;
                if (isOld)
                {
                    fittingRecord.ActionStep = "拆卸（原刀）";
                }
                else
                {
                    fittingRecord.ActionStep = "安装（新刀）";
                }
                fittingRecord.ActionTime = RepositoryFactory.Find<Fittings.Manages.FittingRecord>().GetDbTime();
                fittingRecordList.Add(fittingRecord);
            }
        }
        #region 日志记录
        /// <summary>
        /// 获取维修单评分
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns></returns>
        public virtual Norms.RepairScore GetRepairScore(double repairId)
        {
            // Plain load without view properties; null when the order has no score.
            return this.Query<Norms.RepairScore>().Where(o => o.RepairId == repairId).FirstOrDefault();
        }

        /// <summary>
        /// 获取维修单评价
        /// </summary>
        /// <param name="repairId">维修单ID</param>
        /// <returns>维修单评价</returns>
        public virtual Norms.RepairScore GetScore(double repairId)
        {
            // Eager-loads view properties and copies the scorer and fixer names into ScByName and
            // FixByName.
            Norms.RepairScore score = this.Query<Norms.RepairScore>().Where(o => o.RepairId == repairId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (score != null)
            {
                score.ScByName = score.ScBy?.Name;
                score.FixByName = score.FixBy?.Name;
            }
            return score;
        }
        /// <summary>
        /// 获取机修评分评分情况
        /// </summary>
        /// <param name="scoreId">维修评分ID</param>
        /// <returns>维修评分</returns>
        public virtual Norms.RepairScore GetRepairScoreByScoreId(double scoreId)
        {
            return this.Query<Norms.RepairScore>().Where(o => o.Id == scoreId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取机修评分节点测评项
        /// </summary>
        /// <param name="repairScoreId">维修单分数Id</param>
        /// <returns>维修单节点评分</returns>
        public virtual EntityList<Norms.RepairNormScore> GetRepairNormScores(double repairScoreId)
        {
            return this.Query<Norms.RepairNormScore>().Where(p => p.RepairScoreId == repairScoreId).ToList();
        }
        /// <summary>
        /// 获取机修评分标准
        /// </summary>
        /// <returns>维修技术评分</returns>
        public virtual EntityList<Norms.RepairTechScore> GetRepairFixScoreRules()
        {
            // Sorted by LevelName as text, so the order follows string comparison of the names.
            return this.Query<Norms.RepairTechScore>().OrderBy(p => p.LevelName).ToList();
        }

        /// <summary>
        /// 获取机修评分节点测评项
        /// </summary>
        /// <returns>维修单机修评分节点项</returns>
        public virtual EntityList<Norms.RepairNormScoreItem> GetRepairNormScoreItems()
        {
            return this.Query<Norms.RepairNormScoreItem>().ToList();
        }
        /// <summary>
        /// 获取设备响应的评分记录
        /// </summary>
        /// <param name="ResonseMinutes">响应时长</param>
        public virtual Norms.RepairResponseScore GetScoreByResponseScoreRule(int ResonseMinutes)
        {
            // Picks the rule with the smallest LessThanMinute that is at least the response
            // minutes: with rules at 10, 30 and 60, responses of 25 and 30 both get the 30 rule,
            // while 61 finds none and returns null.
            Norms.RepairResponseScore temp = this.Query<Norms.RepairResponseScore>().OrderBy(o => o.LessThanMinute).Where(o => o.LessThanMinute >= ResonseMinutes).FirstOrDefault();
            return temp;
        }
        #endregion 日志记录
        #region 仪器维修
        /// <summary>
        /// 获取仪器维修单
        /// </summary>
        /// <param name="RepairQualityNo">仪器维修单号</param>
        /// <returns>仪器维修信息</returns>
        [ApiService("获取仪器维修")]
        [return: ApiReturn("仪器维修信息")]
        public virtual QualityRepairs.Models.RepairQualityInfo GetRepairQuality([ApiParameter("仪器维修单号")]string RepairQualityNo)
        {
            // The number must be given and must match an instrument repair; the entity is mapped
            // to the info model with labels for state and result.
            if (RepairQualityNo.IsNullOrEmpty())
            {
                throw new ValidationException("仪器维修单号不能为空。".L10N());
            }
            IEntityQueryer<QualityRepairs.RepairQuality> query = this.Query<QualityRepairs.RepairQuality>().Where(p => p.No == RepairQualityNo);
            // Several repairs with the same number would return whichever the list yields first.
            QualityRepairs.RepairQuality repairQuality = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (repairQuality == null)
            {
                throw new ValidationException("仪器维修信息不存在。".L10N());
            }
            QualityRepairs.Models.RepairQualityInfo qualityInfo = this.TransferRepairQualityInfo(repairQuality);
            return qualityInfo;
        }

        /// <summary>
        /// 转换仪器维修信息
        /// </summary>
        private QualityRepairs.Models.RepairQualityInfo TransferRepairQualityInfo(QualityRepairs.RepairQuality repairQuality)
        {
            QualityRepairs.Models.RepairQualityInfo info = new QualityRepairs.Models.RepairQualityInfo
            {
                No = repairQuality.No,
                HappenTime = repairQuality.HappenTime,
                Description = repairQuality.Description,
                Degrade = repairQuality.Degrade,
                RepairInfo = repairQuality.RepairInfo,
                AuditInfo = repairQuality.AuditInfo,
                AuditorName = repairQuality.Auditor?.Name,
                RepareQualityState = repairQuality.RepareQualityState.ToLabel(),
                RepaireResult = repairQuality.RepaireResult.ToLabel(),
                EquipAccountCode = repairQuality.EquipAccountCode,
                EquipAccountName = repairQuality.EquipAccountName,
                ModelName = repairQuality.EquipModelName,
                ResPersonName = repairQuality.EquipResPerson,
                UseDepartmentName = repairQuality.UseDepartmentName,
                UseLevel = repairQuality.UseLevel
            };
            return info;
        }
        /// <summary>
        /// 根据仪器维修单号审核仪器维修
        /// </summary>
        /// <param name="RepairQualityNo">仪器维修单号</param>
        /// <param name="IsPass">审核通过</param>
        /// <param name="AuditInfo">审核结论</param>
        [ApiService("根据仪器维修单号审核仪器维修")]
        public virtual void AuditRepairQuality([ApiParameter("仪器维修单号")]string RepairQualityNo, [ApiParameter("是否审核通过")] bool IsPass, [ApiParameter("审核意见")] string AuditInfo)
        {
            // Number and audit opinion are required. A repair already Repaired cannot be audited
            // again, and only ToAudit or Auditing ones can be audited at all.
            if (RepairQualityNo.IsNullOrEmpty())
            {
                throw new ValidationException("仪器维修单号不能为空。".L10N());
            }
            if (AuditInfo.IsNullOrEmpty())
            {
                throw new ValidationException("审核意见不能为空。".L10N());
            }
            IEntityQueryer<QualityRepairs.RepairQuality> query = this.Query<QualityRepairs.RepairQuality>().Where(p => p.No == RepairQualityNo);
            QualityRepairs.RepairQuality repairQuality = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (repairQuality == null)
            {
                throw new ValidationException("仪器维修信息不存在。".L10N());
            }
            // AuditInfo is set before the state checks but is saved only when they pass.
            repairQuality.AuditInfo = AuditInfo;
            if (repairQuality.RepareQualityState == QualityRepairs.RepareQualityState.Repaired)
            {
                throw new ValidationException("该仪器维修单已审核。不能再审核。".L10N());
            }
            else if (repairQuality.RepareQualityState != QualityRepairs.RepareQualityState.ToAudit && repairQuality.RepareQualityState != QualityRepairs.RepareQualityState.Auditing)
            {
                throw new ValidationException("该仪器维修信息未录入，无法审核。".L10N());
            }
            // Passing marks Repaired and hands over to AuditRepairBill, which saves the repair and
            // updates the equipment in one scope; rejecting marks Reject and saves only the
            // repair.
            if (IsPass)
            {
                //如果审核通过，需要修改设备台账状态
                repairQuality.RepareQualityState = QualityRepairs.RepareQualityState.Repaired;
                this.AuditRepairBill(repairQuality);
            }
            else
            {
                repairQuality.RepareQualityState = QualityRepairs.RepareQualityState.Reject;
                RepositoryFactory.Save(repairQuality);
            }
        }

        /// <summary>
        /// 查询仪器维修列表
        /// </summary>
        /// <returns>仪器维修列表</returns>
        public virtual EntityList<QualityRepairs.RepairQuality> GetRepairQualitys(CYVIVO.ObjectModel.CriteriaQuery query)
        {
            // Applies the caller's criteria, ordering and paging, then sets the same OA-interface
            // flag from config on every row.
            EntityList<QualityRepairs.RepairQuality> entities = this.Query<QualityRepairs.RepairQuality>().Where(query.Criteria).OrderBy(query.OrderInfoList)
                    .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            bool enableOa= ConfigService.GetConfig(new Configs.IsEnableOaInterfaceConfig(), typeof(QualityRepairs.RepairQuality)).IsEnableOaInterface;
            foreach (QualityRepairs.RepairQuality data in entities)
            {
                data.IsEnableOaInterface = enableOa;
            }
            return entities;
        }

        /// <summary>
        /// 获取仪器维修单号
        /// </summary>
        /// <returns>仪器维修单号</returns>
        public virtual string GetRepairQualityNo()
        {
            // 通过设备配置编码规则
            CYVIVO.Common.Configs.CommonConfigs.NoConfigValue config = ConfigService.GetConfig(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(QualityRepairs.RepairQuality));
            // The number rule is the BacodeRule of the NoConfig stored against RepairQuality; the
            // first generated segment is returned.
            if (config == null || config.BacodeRule == null)
            {
                throw new ValidationException("未找到仪器维修单号生成规则,请检查规则配置".L10N());
            }
            string code = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
            return code;
        }

        /// <summary>
        /// 保存仪器维修单
        /// </summary>
        /// <param name="repairQuality"></param>
        public virtual QualityRepairs.RepairQuality Sumbit(QualityRepairs.RepairQuality repairQuality)
        {
            // Saves the given instrument repair as it is, without validation, and returns the same
            // object.
            RepositoryFactory.Save(repairQuality);
            return repairQuality;
        }

        /// <summary>
        /// 审核仪器维修
        /// </summary>
        /// <param name="repairQuality"></param>
        public virtual void AuditRepairBill(QualityRepairs.RepairQuality repairQuality)
        {

            // A scrapped account is never changed. Otherwise Enable makes it repaired, running and
            // in production use; Scrap makes it scrapped and faulted; Degrade marks it degraded
            // and running again and sets the new use level once CheckLowerLevel approves it. Any
            // other result leaves the account fields alone but still saves it.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(repairQuality);
                EquipAccount equipAccount = RF.GetById<EquipAccount>(repairQuality.EquipAccountId);
                //如果设备已经报废，那么不允许再修改设备台账状态
                if (equipAccount.QualityState != Core.Enums.QualityState.Scrap)
                {
                    if (repairQuality.RepaireResult == QualityRepairs.RepaireResult.Enable)
                    {
                        equipAccount.QualityState = Core.Enums.QualityState.Repaired;
                        equipAccount.State = Core.Enums.AccountState.Running;
                        equipAccount.UseState = Core.Enums.AccountUseState.UseingInProduction;
                    }
                    else if (repairQuality.RepaireResult == QualityRepairs.RepaireResult.Scrap)
                    {
                        equipAccount.QualityState = Core.Enums.QualityState.Scrap;
                        equipAccount.State = Core.Enums.AccountState.Faulted;
                        equipAccount.UseState = Core.Enums.AccountUseState.Scrapped;
                    }
                    else if (repairQuality.RepaireResult == QualityRepairs.RepaireResult.Degrade)
                    {
                        equipAccount.IsDegrade = true;
                        equipAccount.QualityState = Core.Enums.QualityState.Repaired;
                        equipAccount.State = Core.Enums.AccountState.Running;
                        equipAccount.UseState = Core.Enums.AccountUseState.UseingInProduction;
                        if (this.CheckLowerLevel(equipAccount.Id, repairQuality))
                        {
                            equipAccount.UseLevel = repairQuality.Degrade;
                        }
                    }
                    RepositoryFactory.Save(equipAccount);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// //使用等级（脚本筛选条件）
        /// </summary>
        /// <param name="repairQuality"></param>
        /// <returns></returns>
        private bool CheckLowerLevel(double id, QualityRepairs.RepairQuality repairQuality)
        {
            // Returns false for anything but Degrade. For a degrade it throws unless the level
            // rule holds: a never-degraded account must move to a strictly lower level, while an
            // already degraded one may stay at or go below its level but not above. With catalog
            // order A, B, C, an undegraded A may go to B but not to A; a degraded B may go to B or
            // C but not to A.
            if (repairQuality.RepaireResult != QualityRepairs.RepaireResult.Degrade)
            {
                return false;
            }
            else
            {
                EquipAccount equipAccount = RF.GetById<EquipAccount>(id);
                Check.AssertNotNull(equipAccount, "设备台账不能为空。".L10N());
                if (equipAccount.IsDegrade && this.IsLowerLevel(equipAccount.UseLevel, repairQuality.Degrade))
                {
                    throw new ValidationException("使用等级[{0}]不可高于原使用等级[{1}]。".L10nFormat(repairQuality.Degrade, equipAccount.UseLevel));
                }
                else if (!equipAccount.IsDegrade && !this.IsLowerLevel(repairQuality.Degrade, equipAccount.UseLevel))
                {
                    throw new ValidationException("使用等级[{0}]要低于原使用等级[{1}]。".L10nFormat(repairQuality.Degrade, equipAccount.UseLevel));
                }
                return true;
            }
        }

        /// <summary>
        /// 第一个参数对应的实体是否比第二个低，低返回true, 高返回false
        /// </summary>
        /// <param name="useLevel1"></param>
        /// <param name="useLevel2"></param>
        /// <returns></returns>
        private bool IsLowerLevel(string useLevel1, string useLevel2)
        {
            // Positions in the USE_LEVEL catalog set the rank, a later position meaning a lower
            // level. A code not in the catalog keeps position 0, the highest, and equal positions
            // return false.
            EntityList<CYVIVO.Common.Catalogs.Catalog> useLevels = AppRuntime.Service.Resolve<CYVIVO.Common.Catalogs.CatalogController>().GetCatalogList("USE_LEVEL");
            int i = 0, j = 0;
            for (int k = 0; k < useLevels.Count; k++)
            {
                if (useLevels[k].Code == useLevel1)
                {
                    i = k;
                }
                if (useLevels[k].Code == useLevel2)
                {
                    j = k;
                }
            }
            if (i > j)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 行灯仪器生成维修单
        /// </summary>
        /// <param name="model"></param>
        public virtual void GenerateRepairQuality(QualityRepairs.Models.GenerateRepairModel model)
        {
            // Creates an instrument repair from the model's description, time and account with a
            // new number and state ToRepair, and saves it without a scope.
            QualityRepairs.RepairQuality repairQuality = new QualityRepairs.RepairQuality()
            {
                Description = model.Description,
                HappenTime = model.HappenTime,
                EquipAccountId = model.EquipAccountId,
            };
            repairQuality.No = this.GetRepairQualityNo();
            repairQuality.RepareQualityState = QualityRepairs.RepareQualityState.ToRepair;
            RepositoryFactory.Save(repairQuality);
        }
        #endregion 仪器维修
        #endregion Methods
    }
}
