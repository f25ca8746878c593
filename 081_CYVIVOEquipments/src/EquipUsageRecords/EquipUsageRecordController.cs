/*
 * Serves the equipment usage-record API: it lists, reads, submits, adds and voids usage entries
 * (EquipUsageRecordUse) under a category record (EquipUsageRecord), and searches, deletes and
 * archives those category records. Reads go through Query<T>() with eager-load options and are
 * mapped into EquipUsageRecordData / EquipUsageRecordUseData DTOs. Writes go through RF.Save for
 * entities or DB.Update/DB.Delete for set-based changes. Timestamps mostly come from the database
 * clock via GetDbTime, while the "not after today" checks use the application server's
 * DateTime.Today. Archiving marks every use of a record as Filed and publishes one
 * EquipUsageRecordViewModel per record on the message bus; AutoArchive and HandleArchive both feed
 * HandleArchiveEquipUsageRecord.
 */
using CYVIVO.Api;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipUsageRecords.Configs;
using CYVIVO.Equipments.EquipUsageRecords.Datas;
using CYVIVO.Equipments.Enums;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CYVIVO.Core;
using System.Net.Http;
using Newtonsoft.Json;
using CYVIVO.Common;

namespace CYVIVO.Equipments.EquipUsageRecords
{
    /// <summary>
    /// 是一些关于<b>设备使用记录</b>的应用服务。
    /// </summary>
    public class EquipUsageRecordController : DomainController
    {
        /// <summary>
        /// 获取记录分类号前缀快码信息
        /// </summary>
        [ApiService("获取记录分类号前缀快码信息")]
        [ApiReturn("记录分类号前缀快码信息")]
        public virtual List<string> GetCategoryNoPrefix()
        {
            // Reads the CATEGORY_NO_PREFIX catalog entries; only their Name values are returned.
            EntityList<Catalog> catalogs = Resolve<CatalogController>().GetCatalogList("CATEGORY_NO_PREFIX");
            // Distinct keeps the first occurrence of each name in catalog order. For example,
            // names A, B, A become A, B.
            List<string> cataglogNames = catalogs.Select(c => c.Name).Distinct().ToList();
            var names = new List<string>();
            // Copies the distinct names into a fresh list. The result is the same content and
            // order as cataglogNames.
            foreach (var name in cataglogNames)
            {
                names.Add(name);
            }
            return names;
        }

        /// <summary>
        /// 分页获取分类记录号
        /// </summary>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">每页数据量</param>
        /// <returns>设备分类记录号</returns>
        [ApiService("获取分类记录号信息")]
        [ApiReturn("分类记录号列表信息")]
        public virtual List<EquipUsageRecordData> GetEquipUsageRecordDataList([ApiParameter("每页数据量")]int pageSize, [ApiParameter("页码")]int pageNumber)
        {
            // Both paging arguments must be at least 1; zero or negative values are rejected
            // before any query runs.
            if (pageSize <= 0)
            {
                throw new ValidationException("[每页数据量]必须大于0");
            }
            if (pageNumber <= 0)
            {
                throw new ValidationException("[页码]必须大于0");
            }

            // 分页对象
            var pagingInfo = new PagingInfo() { PageSize = pageSize, PageNumber = pageNumber, IsNeedCount = true };
            var datas = new List<EquipUsageRecordData>();

            // The window starts seven days before today at midnight and ends before tomorrow's
            // midnight, so it covers eight calendar days including today. If today is day 10,
            // UseDate must fall in [day 3 00:00, day 11 00:00).
            var today = DateTime.Today;   //当天时间
            var sevenDaysAgo = today.AddDays(-7);   //七日前时间
            // Only entries whose CreateBy equals this identity are listed.
            var user = AppRuntime.IdentityId;   //当前用户

            // The join keeps only uses whose parent category record is still Normal. Paging is
            // applied by ToList(pagingInfo), and the OrderBy runs afterwards in memory, so it
            // sorts within the fetched page only. Entries without an EndDate get key 0 and come
            // first; finished ones get key 1. Because LINQ OrderBy is stable, rows with equal keys
            // keep their query order.
            var records = Query<EquipUsageRecordUse>().
                Join<EquipUsageRecord>((x, y) => x.EquipUsageRecordId == y.Id && y.RecordStatus == Equipments.Enums.RecordStatus.Normal) //过滤掉分类记录号已归档的数据
                .Where(p => p.UseDate >= sevenDaysAgo && p.UseDate < today.AddDays(1) //近七日
                && p.InvalidState != Equipments.Enums.InvalidState.Scrap //未被报废
                && p.CreateBy == user).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()) //当前登录人创建
                .OrderBy(p => p.EndDate.HasValue ? 1 : 0).ToList();

            // Each use becomes one DTO carrying its parent's CategoryNo and equipment list. If the
            // parent's account list is null, accountDatas stays null. UsePurpose and Status are
            // sent as labels, and null UseDate or UserId become their default values.
            datas = records.Select(@record => new EquipUsageRecordData()
            {
                CategoryNo = @record.EquipUsageRecord.CategoryNo,
                accountDatas = @record.EquipUsageRecord.EquipUsageRecordAccountList?.Select(x => new EquipUsageRecordAccountData()
                {
                    EquipAccountCode = x.EquipAccount.Code,
                    EquipAccountName = x.EquipAccount.Name,
                }).ToList(),
                recordUseData = new EquipUsageRecordUseData()
                {
                    RecordUseId = @record.Id,
                    RecordCategoryNo = @record.RecordCategoryNo,
                    UsePurpose = @record.UsePurpose?.ToLabel(),
                    StartDate = @record.StartDate,
                    EndDate = @record.EndDate,
                    UseDate = @record.UseDate.GetValueOrDefault(),
                    IsOvernight = @record.IsOvernight,
                    Remark = @record.Remerk,
                    SampleInformation = @record.SampleInformation,
                    Status = @record.Status?.ToLabel(),
                    UserId = @record.UserId.GetValueOrDefault(),
                }
            }).ToList();

            return datas;
        }

        /// <summary>
        /// 根据使用记录Id获取使用记录信息
        /// </summary>
        /// <param name="recordUseId">记录使用Id</param>
        /// <returns>设备分类记录号</returns>
        [ApiService("根据id获取使用记录信息")]
        [ApiReturn("使用记录信息")]
        public virtual EquipUsageRecordData GetEquipUsageRecordData([ApiParameter("使用记录ID")]double recordUseId)
        {
            // Looks up a single use by id. Scrapped entries count as not found and raise the same
            // validation error as a missing id.
            var data = new EquipUsageRecordData();

            var @record = Query<EquipUsageRecordUse>().Where(p => p.Id == recordUseId
            && p.InvalidState != Equipments.Enums.InvalidState.Scrap).FirstOrDefault();  //未报废

            if (@record == null)
            {
                throw new ValidationException("设备记录信息不存在".L10N());
            }

            // ServerDate is the database clock formatted as yyyy-MM-dd, so the client can use the
            // server's notion of today rather than its own.
            data.ServerDate = RF.Find<EquipUsageRecordAccount>().GetDbTime().ToString("yyyy-MM-dd");
            data.CategoryNo = @record.EquipUsageRecord.CategoryNo;
            // The mapping below matches the list method, so both endpoints return the same DTO
            // shape.
            data.accountDatas = @record.EquipUsageRecord.EquipUsageRecordAccountList?.Select(x => new EquipUsageRecordAccountData()
            {
                EquipAccountCode = x.EquipAccount.Code,
                EquipAccountName = x.EquipAccount.Name,
            }).ToList();
            data.recordUseData = new EquipUsageRecordUseData()
            {
                RecordUseId = @record.Id,
                RecordCategoryNo = @record.RecordCategoryNo,
                UsePurpose = @record.UsePurpose?.ToLabel(),
                StartDate = @record.StartDate,
                EndDate = @record.EndDate,
                UseDate = @record.UseDate.GetValueOrDefault(),
                IsOvernight = @record.IsOvernight,
                Remark = @record.Remerk,
                SampleInformation = @record.SampleInformation,
                Status = @record.Status?.ToLabel(),
                UserId = @record.UserId.GetValueOrDefault(),
            };

            return data;
        }

        /// <summary>
        /// 提交设备使用记录
        /// </summary>
        /// <param name="data">使用记录信息</param>
        /// <returns>无返回</returns>
        [ApiService("提交设备使用记录信息")]
        [ApiReturn("null")]
        public virtual void SubmitEquipUsageRecord([ApiParameter("设备使用记录信息")]EquipUsageRecordData data)
        {
            // recordUseData is required. accountDatas is read further down without a null check.
            if (data == null || data.recordUseData == null)
            {
                throw new ValidationException("提交信息不能为空".L10N());
            }
            // The target category record must exist by CategoryNo and still be Normal; archived
            // records cannot receive new uses.
            var equipUsageRecord = Query<EquipUsageRecord>().Where(p => p.CategoryNo == data.CategoryNo && p.RecordStatus == Equipments.Enums.RecordStatus.Normal).FirstOrDefault(); //过滤掉已归档的
            if (equipUsageRecord == null)
            {
                throw new ValidationException("分类号{0}不存在或已归档，不允许提交".L10nFormat(data.CategoryNo));
            }
            // This compares only the number of equipment lines the client saw against the stored
            // list. A change that keeps the count the same is not detected here.
            if (data.accountDatas.Count != equipUsageRecord.EquipUsageRecordAccountList.Count)
            {
                throw new ValidationException("分类号{0}信息发生改变，不允许提交".L10nFormat(data.CategoryNo));
            }
            // UseDate may not be later than the application server's today. Earlier dates are
            // accepted.
            if (data.recordUseData.UseDate.Date > DateTime.Today.Date)
            {
                throw new ValidationException("日期只能小于等于当天!".L10N());
            }

            // The database clock is used for StartDate and EndDate below.
            var dbtime = RF.Find<EquipUsageRecordUse>().GetDbTime();
            // A matching RecordUseId means this submit targets an existing entry. The only allowed
            // follow-up is closing an overnight entry that has no EndDate yet; any other existing
            // entry is rejected as already submitted.
            var equipUsageRecordUse = Query<EquipUsageRecordUse>().Where(p => p.Id == data.recordUseData.RecordUseId).FirstOrDefault();
            if (equipUsageRecordUse != null)
            {
                if (equipUsageRecordUse.IsOvernight.GetValueOrDefault() && !equipUsageRecordUse.EndDate.HasValue)
                {
                    equipUsageRecordUse.EndDate = dbtime;
                }
                else
                {
                    throw new ValidationException("该数据已经提交完成了，不允许再次提交".L10N());
                }
            }
            else
            {
                // No existing entry was found, so a new use is built from the DTO. RecordUseId
                // from the client is not copied onto it.
                equipUsageRecordUse = new EquipUsageRecordUse();
                equipUsageRecordUse.UseDate = data.recordUseData.UseDate;
                if (data.recordUseData.Status.IsNotEmpty())
                {
                    // Enum.Parse expects the enum member name. A string that matches no member
                    // throws ArgumentException, not a ValidationException.
                    equipUsageRecordUse.Status = (Condition)Enum.Parse(typeof(Condition), data.recordUseData.Status);
                }
                equipUsageRecordUse.SampleInformation = data.recordUseData.SampleInformation;
                if (data.recordUseData.UsePurpose.IsNotEmpty())
                {
                    equipUsageRecordUse.UsePurpose = (UsePurpose)Enum.Parse(typeof(UsePurpose), data.recordUseData.UsePurpose);
                }
                // These purpose checks run after parsing. If UsePurpose was empty, the property
                // keeps its default, and neither rule fires unless that default equals the checked
                // member.
                if (equipUsageRecordUse.UsePurpose == UsePurpose.Others && data.recordUseData.Others.IsNullOrEmpty())
                {
                    throw new ValidationException("当使用目的为其他时，其他文本内容不能为空!".L10N());
                }
                if (equipUsageRecordUse.UsePurpose == UsePurpose.Inspect && data.recordUseData.RecordCategoryNo.IsNullOrEmpty())
                {
                    throw new ValidationException("当使用目的为检测时，记录分类号不能为空!".L10N());
                }
                // RecordCategoryNo is copied as a whole string. The prefix and suffix fields are
                // not split out here, unlike in AddEquipUsageRecordUse.
                equipUsageRecordUse.RecordCategoryNo = data.recordUseData.RecordCategoryNo;
                equipUsageRecordUse.UserId = data.recordUseData.UserId;
                equipUsageRecordUse.Others = data.recordUseData.Others;
                equipUsageRecordUse.Remerk = data.recordUseData.Remark;
                equipUsageRecordUse.EquipUsageRecordId = equipUsageRecord.Id;
                // New uses start Unfiled, which is the state AutoArchive counts toward its
                // threshold.
                equipUsageRecordUse.EquipUsageRecordStatus = EquipUsageRecordStatus.Unfiled;
                // An overnight use is opened with only StartDate set and is closed by a later
                // submit with the same RecordUseId. A same-day use gets StartDate equal to
                // EndDate, both at submit time.
                if (data.recordUseData.IsOvernight.GetValueOrDefault())
                {
                    equipUsageRecordUse.IsOvernight = true;
                    equipUsageRecordUse.StartDate = dbtime;
                }
                else
                {
                    equipUsageRecordUse.IsOvernight = false;
                    equipUsageRecordUse.StartDate = dbtime;
                    equipUsageRecordUse.EndDate = dbtime;
                }
            }
            // RF.Save persists either the updated existing entry or the newly built one.
            RF.Save(equipUsageRecordUse);
        }

        /// <summary>
        /// 获取当前环境配置的打印模板id
        /// </summary>
        /// <returns>模板id</returns>
        [ApiService]
        public virtual double GetConfigTemplateId()
        {
            // Reads the print configuration registered for EquipUsageRecord. A missing
            // configuration or an unset BtCmdPrintId throws, so callers always get a concrete
            // template id.
            var eqpUsageRecordPrintCfgValue = ConfigService.GetConfig(new EquipUsageRecordPrintConfig(), typeof(EquipUsageRecord));
            if (eqpUsageRecordPrintCfgValue == null || eqpUsageRecordPrintCfgValue.BtCmdPrintId == null)
            {
                throw new ValidationException("模板打印失败，请配置打印模板");
            }

            return eqpUsageRecordPrintCfgValue.BtCmdPrintId.Value;
        }

        /// <summary>
        /// 根据Id查找记录
        /// </summary>
        /// <param name="ids">id集合</param>
        /// <returns>记录集合</returns>
        public virtual EntityList<EquipUsageRecord> GetEquipUsageRecords(List<double> ids)
        {
            // The lambda receives a set of ids through SplitContains. It loads those records
            // together with their equipment account lines and each line's back-reference to its
            // record.
            return ids.SplitContains<EquipUsageRecord, double>(tempCodes =>
            {
                var query = Query<EquipUsageRecord>().Where(p => tempCodes.Contains(p.Id));
                return query.ToList(null, new EagerLoadOptions().
                    LoadWith(EquipUsageRecord.EquipUsageRecordAccountListProperty).
                    LoadWith(EquipUsageRecordAccount.EquipUsageRecordProperty));
            });
        }

        /// <summary>
        /// 按查询条件查找记录
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>记录集合</returns>
        public virtual EntityList<EquipUsageRecord> GetEquipUsageRecords(EquipUsageRecordCriteria criteria)
        {
            // Filters are added only for criteria that are set. CategoryNo and RecordCategoryNo
            // use substring matching, while Year and RecordStatus use equality. The date ranges
            // are inclusive on both ends.
            var query = Query<EquipUsageRecord>();
            // Each criterion that is set calls Where on query; the returned value is not
            // reassigned.
            if (criteria.Year.IsNotEmpty())
                query.Where(p => p.Year == criteria.Year);
            if (criteria.CategoryNo.IsNotEmpty())
                query.Where(p => p.CategoryNo.Contains(criteria.CategoryNo));
            if (criteria.RecordStatus.HasValue)
                query.Where(p => p.RecordStatus == criteria.RecordStatus.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.UpdateDate != null && criteria.UpdateDate.BeginValue.HasValue)
                query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue.Value);
            if (criteria.UpdateDate != null && criteria.UpdateDate.EndValue.HasValue)
                query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue.Value);
            // 设备条件、记录分类号条件在明细上：先取满足条件的记录Id
            if (criteria.EquipAccountId.HasValue || criteria.EquipAccountName.IsNotEmpty())
            {
                // Equipment id and name live on the account lines, so the matching lines are
                // loaded first and reduced to their distinct parent record ids. The main query is
                // then restricted to those ids. If no line matches, recordIds is empty.
                var accountQuery = Query<EquipUsageRecordAccount>();
                if (criteria.EquipAccountId.HasValue)
                    accountQuery.Where(p => p.EquipAccountId == criteria.EquipAccountId.Value);
                if (criteria.EquipAccountName.IsNotEmpty())
                    accountQuery.Where(p => p.EquipAccount.Name.Contains(criteria.EquipAccountName));
                // ToList here materialises all matching account lines before projecting ids, so
                // the id list is built in memory.
                var recordIds = accountQuery.ToList().Select(p => p.EquipUsageRecordId).Distinct().ToList();
                query.Where(p => recordIds.Contains(p.Id));
            }
            if (criteria.RecordCategoryNo.IsNotEmpty())
            {
                // The same two-step approach applies to RecordCategoryNo, which lives on the use
                // entries. Parent ids of uses whose number contains the search text are collected.
                var recordIds = Query<EquipUsageRecordUse>().Where(p => p.RecordCategoryNo.Contains(criteria.RecordCategoryNo))
                    .ToList().Select(p => p.EquipUsageRecordId).Distinct().ToList();
                query.Where(p => recordIds.Contains(p.Id));
            }
            // Ordering and paging come from the criteria object, and view properties are
            // eager-loaded for display.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取年份
        /// </summary>
        /// <returns>当前年份</returns>
        public virtual string GetCurrentYear()
        {
            // Uses the application server's local clock rather than GetDbTime, so the year can
            // differ from the database's around the turn of the year.
            string year = string.Empty;
            year = DateTime.Now.Year.ToString();
            return year;
        }

        /// <summary>
        /// 自动存档：未归档的分类记录号中，未存档的使用记录达到"自动存档条数"的，存档其使用记录；
        /// 自动存档条数不大于 0 时不存档
        /// </summary>
        public virtual void AutoArchive()
        {
            // A missing configuration or a Qty of zero or less returns without archiving anything.
            var config = ConfigService.GetConfig(new EquipUsageRecordQtyConfig(), typeof(EquipUsageRecord));
            if (config == null || config.Qty <= 0) return;

            // All Normal records are loaded, and each record's use list is then counted in memory.
            var records = Query<EquipUsageRecord>().Where(p => p.RecordStatus == Equipments.Enums.RecordStatus.Normal).ToList();
            var datas = new EntityList<EquipUsageRecord>();
            foreach (var record in records)
            {
                // A record qualifies when its Unfiled uses reach Qty. With Qty 50, a record
                // holding 50 Unfiled uses is archived and one holding 49 is not.
                if (record.EquipUsageRecordUseList.Count(o => o.EquipUsageRecordStatus == EquipUsageRecordStatus.Unfiled) >= config.Qty)
                {
                    datas.Add(record);
                }
            }
            if (datas.Count > 0)
            {
                // The handler marks the uses Filed and publishes events. The records' RecordStatus
                // and ArchiveDate are not changed by this path.
                this.HandleArchiveEquipUsageRecord(datas, new EntityList<EquipUsageRecordAttachment>());
            }
        }

        /// <summary>
        /// 归档处理校验
        /// </summary>
        public virtual void HandleArchive(EquipUsageRecordUse entity)
        {
            // Loads the parent of the given use by id and counts its Unfiled uses against the
            // configured Qty.
            var equipUsageRecord = RF.GetById<EquipUsageRecord>(entity.EquipUsageRecordId);
            EntityList<EquipUsageRecord> datas = new EntityList<EquipUsageRecord>();

            var config = ConfigService.GetConfig(new EquipUsageRecordQtyConfig(), typeof(EquipUsageRecord));
            // The archive call runs only when the Unfiled count is below Qty. config is
            // dereferenced here without the null check that AutoArchive performs.
            if (equipUsageRecord.EquipUsageRecordUseList.Where(o => o.EquipUsageRecordStatus == EquipUsageRecordStatus.Unfiled).Count() < config.Qty)
            {
                datas.Add(equipUsageRecord);
                // The call goes through a resolved controller instance rather than this, passing
                // an empty attachment list.
                Resolve<EquipUsageRecordController>().HandleArchiveEquipUsageRecord(datas, new EntityList<EquipUsageRecordAttachment>());
            }
        }

        /// <summary>
        /// 删除分类记录号
        /// </summary>
        /// <param name="ids">id集合</param>
        public virtual void DeleteEquipUsageRecordList(List<double> ids)
        {
            // All requested records are loaded first. If any one of them already has use entries,
            // the whole batch is rejected and nothing is deleted.
            var records = Query<EquipUsageRecord>().Where(p => ids.Contains(p.Id)).ToList();  //要删除的分类记录号
            if (records.Any(p => p.EquipUsageRecordUseList.Count > 0))  //如果已经产生 则不予以删除
            {
                throw new ValidationException("数据已产生使用记录，不允许进行删除!".L10N());
            }
            // Each record is marked Deleted and the whole list is saved in one RF.Save call.
            records.ForEach(p=> { p.PersistenceStatus = PersistenceStatus.Deleted; });
            RF.Save(records);
        }

        /// <summary>
        /// 删除分类记录号子集
        /// </summary>
        /// <param name="ids">id集合</param>
        public virtual void DeleteEquipUsageRecordAccountList(List<double> ids)
        {
            // Loads the account lines to delete. If none match, the method does nothing.
            var accounts = Query<EquipUsageRecordAccount>().Where(p => ids.Contains(p.Id)).ToList();  //要删除设备档案
            if (accounts.Count > 0)    //获取分类记录号
            {
                // Only the parent record of the first loaded line is checked. Lines belonging to
                // other parents in the same id list are not examined.
                var records = accounts.Select(p => p.EquipUsageRecord).FirstOrDefault();
                if (records.RecordStatus == Equipments.Enums.RecordStatus.Archive)  //已归档 则不允许删除
                {
                    throw new ValidationException("数据已归档，不允许删除设备!".L10N());
                }
                // A Normal parent that already has use entries blocks deletion, just as in
                // DeleteEquipUsageRecordList.
                if (records.RecordStatus == Equipments.Enums.RecordStatus.Normal && records.EquipUsageRecordUseList.Count > 0)   //未归档并且有使用记录
                {
                    throw new ValidationException("数据已产生使用记录，不允许进行删除!".L10N());
                }
                // Deletion is a direct set-based DB.Delete on the requested ids rather than saving
                // the loaded entities.
                DB.Delete<EquipUsageRecordAccount>().Where(p => ids.Contains(p.Id)).Execute();
            }
        }

        /// <summary>
        /// 根据分类记录号Id获取使用记录
        /// </summary>
        /// <param name="equipUsageRecordId">分类记录号Id</param>
        /// <returns>使用记录</returns>
        public virtual EntityList<EquipUsageRecordUse> GetUseRecordById(double equipUsageRecordId)
        {
            // Returns every use of the record regardless of InvalidState or filing status.
            var query = Query<EquipUsageRecordUse>().Where(e => e.EquipUsageRecordId == equipUsageRecordId);
            return query.ToList();
        }

        /// <summary>
        /// 归档方法
        /// </summary>
        public virtual void ArchiveEquipUsageRecord(EntityList<EquipUsageRecord> equipUsageRecords, EntityList<EquipUsageRecordAttachment> attachment)
        {
            // One database timestamp is taken up front and shared as ArchiveDate by all records in
            // this call.
            var dbtime = RF.Find<EquipUsageRecord>().GetDbTime();
            foreach (var equip in equipUsageRecords)
            {
                // Each record is switched to Archive with the shared time, and all its uses are
                // marked Filed. These are direct updates, one pair per record.
                DB.Update<EquipUsageRecord>().Set(p => p.ArchiveDate, dbtime)
                    .Set(p => p.RecordStatus, Equipments.Enums.RecordStatus.Archive).
                    Where(p => p.Id == equip.Id).Execute();
                DB.Update<EquipUsageRecordUse>().Set(p => p.EquipUsageRecordStatus, EquipUsageRecordStatus.Filed).
                    Where(p => p.EquipUsageRecordId == equip.Id).Execute();

                // One message per record carries that record's id and the current inventory
                // organisation. PublishAsync is started without awaiting its result.
                var model = new EquipUsageRecordViewModel()
                {
                    EquipUsageRecords = new List<double>() { equip.Id },
                    InvOrg = AppRuntime.InvOrg
                };
                AppRuntime.MQueueEventBus.PublishAsync(model);
            }
        }

        /// <summary>
        /// 逾期未处理归档处理方法
        /// </summary>
        /// <param name="equipUsageRecords">设备分类记录号</param>
        /// <param name="attachment">附件</param>
        public virtual void HandleArchiveEquipUsageRecord(EntityList<EquipUsageRecord> equipUsageRecords, EntityList<EquipUsageRecordAttachment> attachment)
        {
            // Unlike ArchiveEquipUsageRecord, this only marks uses Filed and publishes events; the
            // record itself stays in its current RecordStatus. The dbtime value and the attachment
            // argument are not used below.
            var dbtime = RF.Find<EquipUsageRecord>().GetDbTime();
            foreach (var equip in equipUsageRecords)
            {
                DB.Update<EquipUsageRecordUse>().Set(p => p.EquipUsageRecordStatus, EquipUsageRecordStatus.Filed).Where(p => p.EquipUsageRecordId == equip.Id).Execute();

                var model = new EquipUsageRecordViewModel()
                {
                    EquipUsageRecords = new List<double>() { equip.Id },
                    InvOrg = AppRuntime.InvOrg
                };
                AppRuntime.MQueueEventBus.PublishAsync(model);
            }
        }

        /// <summary>
        /// 根据限定名获取打印模板
        /// </summary>
        /// <param name="qualifiedName">限定名</param>
        /// <returns>打印模板</returns>
        public virtual PrintTemplate GetPrintTemplate(string qualifiedName)
        {
            // Keeps templates whose State, cast to int, equals 1 and whose EntityType contains
            // qualifiedName as a substring. The first match is returned, or null if none match.
            return Query<PrintTemplate>().Where(p => (int)p.State == 1 && p.EntityType.Contains(qualifiedName)).FirstOrDefault();
        }

        /// <summary>
        /// 根据限定名获取打印模板
        /// </summary>
        /// <param name="qualifiedName">限定名</param>
        /// <returns>打印模板</returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplates(string qualifiedName)
        {
            // Same filter as GetPrintTemplate, but returns every match instead of the first.
            return Query<PrintTemplate>().Where(p => (int)p.State == 1 && p.EntityType.Contains(qualifiedName)).ToList();
        }

        /// <summary>
        /// 新增设备使用记录
        /// </summary>
        /// <param name="equipUsageRecordId">分类记录号id</param>
        /// <param name="status">使用记录表</param>
        /// <param name="date">日期</param>
        /// <param name="information">检测样品信息</param>
        /// <param name="recordCategoryNoPrefix">记录分类号前缀</param>
        /// <param name="recordCategoryNoSuffix">记录分类号编码</param>
        /// <param name="usePurpose">使用目的</param>
        /// <param name="others">其他</param>
        /// <param name="userId">使用人</param>
        /// <param name="remark">备注</param>
        /// <param name="invalidState">作废状态</param>
        public virtual void AddEquipUsageRecordUse(double equipUsageRecordId, DateTime date, Condition status, string information, string recordCategoryNoPrefix,string recordCategoryNoSuffix, UsePurpose usePurpose, string others,
            double userId, string remark, InvalidState invalidState)
        {
            // The only rules checked here are a date that is not after the application server's
            // today and a non-empty Others text when the purpose is Others. No check is made that
            // the parent record exists or is Normal.
            if (date.Date > DateTime.Today.Date)
            {
                throw new ValidationException("日期只能小于等于当天!".L10N());
            }
            if(usePurpose==UsePurpose.Others && others.IsNullOrEmpty())
            {
                throw new ValidationException("当使用目的为其他时，其他文本内容不能为空!".L10N());
            }

            // The full number joins prefix and suffix with a hyphen: prefix A and suffix 001 give
            // A-001. Both parts are also stored separately.
            var recordCategoryNo = recordCategoryNoPrefix + "-" + recordCategoryNoSuffix;
            var equipUsageRecordUse = new EquipUsageRecordUse();
            // The id is generated before saving, so the entity has its key before RF.Save.
            equipUsageRecordUse.GenerateId();
            equipUsageRecordUse.UseDate = date;
            equipUsageRecordUse.Status = status;
            equipUsageRecordUse.SampleInformation = information;
            equipUsageRecordUse.RecordCategoryNoPrefix = recordCategoryNoPrefix;
            equipUsageRecordUse.RecordCategoryNoSuffix = recordCategoryNoSuffix;
            equipUsageRecordUse.RecordCategoryNo = recordCategoryNo;
            equipUsageRecordUse.UsePurpose = usePurpose;
            equipUsageRecordUse.Others = others;
            equipUsageRecordUse.UserId = userId;
            equipUsageRecordUse.Remerk = remark;
            equipUsageRecordUse.InvalidState = invalidState;
            equipUsageRecordUse.EquipUsageRecordId = equipUsageRecordId;
            equipUsageRecordUse.EquipUsageRecordStatus = EquipUsageRecordStatus.Unfiled;
            // StartDate and EndDate use the application server's clock, not GetDbTime, and are
            // read in two separate calls, so they can differ slightly.
            equipUsageRecordUse.StartDate = DateTime.Now;
            equipUsageRecordUse.EndDate = DateTime.Now;

            RF.Save(equipUsageRecordUse);
        }

        /// <summary>
        /// 设备使用记录作废
        /// </summary>
        /// <param name="ids">id集合</param>
        /// <param name="invalidReason">作废原因</param>
        public virtual void ScrapEquipUsageRecordUse(List<double> ids, string invalidReason)
        {
            // Loads the matching uses, then issues one update per record to set the reason and the
            // Scrap state. Ids that match nothing are ignored.
            var records = Query<EquipUsageRecordUse>().Where(p => ids.Contains(p.Id)).ToList(); //被作废的使用记录
            records.ForEach(x =>
            {
                DB.Update<EquipUsageRecordUse>().Set(p => p.InvalidReason, invalidReason).
                Set(p => p.InvalidState, InvalidState.Scrap).Where(p => p.Id == x.Id).Execute();
            });
        }


        /// <summary>
        /// 根据id获取指定的设备分类记录号
        /// </summary>
        /// <param name="billIds">id集合</param>
        /// <param name="elo">贪婪加载选项</param>
        /// <returns>设备分类记录号</returns>
        public virtual EntityList<EquipUsageRecord> GetEquipUsageRecordsByIds(List<double> billIds, EagerLoadOptions elo = null)
        {
            // The lambda loads the records for each id set it receives from SplitContains. elo
            // defaults to null, which is passed straight through to ToList.
            return billIds.SplitContains<EquipUsageRecord, double>(ids =>
            {
                var query = Query<EquipUsageRecord>().Where(p => ids.Contains(p.Id));
                return query.ToList(elo);
            });
        }
    }
}
