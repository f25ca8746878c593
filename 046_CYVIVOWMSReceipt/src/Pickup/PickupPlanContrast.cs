/*
 * Keeps one PMC requirement record per item and pushes it to the ERP material form. External
 * callers post rows to SyncPickupPlanContrast, which authenticates the account, sets the principal
 * and inventory organization, then calls SyncByItemId to validate rows, resolve item codes and
 * insert or update one record per item in a single transaction. DoUploadErp later sends every
 * record not marked Sync through UploadErp and CreateSaveParam and stores success or the failure
 * text. An update to an already synced record moves it to WaitUpdate, so the next upload resends
 * it.
 */
using CYVIVO.Api;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Services;
using CYVIVO.Util.Auth;
using CYVIVO.WMS.Receipt.Pickup.Jobs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// 物料送货计划对照表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料送货计划对照表")]
    [CriteriaQuery]
    public class PickupPlanContrast : DataEntity
    {
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PickupPlanContrast>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PickupPlanContrast>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("需求")]
        public static readonly Property<string> RequirementProperty = P<PickupPlanContrast>.Register(e => e.Requirement);
        public string Requirement
        {
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }

        [Label("同步状态")]
        public static readonly Property<ErpSyncStatus> ErpSyncStatusProperty = P<PickupPlanContrast>.Register(e => e.ErpSyncStatus);
        public ErpSyncStatus ErpSyncStatus
        {
            get { return GetProperty(ErpSyncStatusProperty); }
            set { SetProperty(ErpSyncStatusProperty, value); }
        }

        [Label("上传失败原因")]
        public static readonly Property<string> ErrorProperty = P<PickupPlanContrast>.Register(e => e.Error);
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PickupPlanContrast>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PickupPlanContrast>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
    }
    public class PickupPlanContrastConfig : EntityConfig<PickupPlanContrast>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("WMS_PICKUP_PLAN_CONTRAST").MapAllProperties();
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }
    public class PickupPlanContrastController : DomainController
    {
        /// <summary>
        /// Anonymous API entry point; the caller proves identity with the username and password
        /// parameters instead of a session.
        /// </summary>
        [ApiService("物料PMC需求")]
        [AllowAnonymous]
        [return: ApiReturn("同步成功条数")]
        public virtual int SyncPickupPlanContrast([ApiParameter("物料PMC需求")] List<Models.PickupPlanContrastSyncItem> items, [ApiParameter("账号")] string username, [ApiParameter("密码")] string password)
        {
            if (items == null || items.Count == 0)
                throw new Domain.Validation.ValidationException("同步数据不能为空".L10N());
            // Authentication runs only after the empty-list check, and a null user result becomes
            // a validation error, so nothing is written for bad credentials.
            var user = AuthenticateManager.Current.Authenticate(username, password)
                       ?? throw new Domain.Validation.ValidationException("账号或密码不正确！");
            // Principal and inventory organization are set before SyncByItemId so its queries and
            // saves run as the authenticated user under that user's current organization; a
            // missing EmployeeId is passed as 0.
            Context.AppContext.CurrentPrincipal = new OutputPrincipal(user.Name, user.EmployeeId ?? 0, user.Id, null);
            AppRuntime.InvOrg = user.CurInvOrg;
            SyncByItemId(items);
            // Returns the number of posted rows, not distinct items: two rows with the same code
            // count as 2 though they touch one record.
            return items.Count;
        }

        public virtual EntityList GetPager(PagingInfo pagingInfo)
        {
            // Loads one page with view properties eagerly loaded, so ItemCode and ItemName come
            // back with each record.
            return Query<PickupPlanContrast>().ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void SyncByItemId(List<Models.PickupPlanContrastSyncItem> items)
        {
            if (items == null || !items.Any())
                throw new Domain.Validation.ValidationException("同步数据不能为空".L10N());
            // 校验：物料编码+需求均不能为空
            for (var i = 0; i < items.Count; i++)
            {
                // All rows are checked before any query or write, and the message uses a 1-based
                // row number: a blank code at index 0 reports row 1.
                if (items[i].ItemCode.IsNullOrEmpty())
                    throw new Domain.Validation.ValidationException("第{0}行物料编码不能为空".L10nFormat(i + 1));
                if (items[i].Requirement.IsNullOrEmpty())
                    throw new Domain.Validation.ValidationException("第{0}行需求不能为空".L10nFormat(i + 1));
            }
            // 获取所有对应编码物料ID
            var codeList = items.Select(t => t.ItemCode.Trim()).Distinct().ToList();
            // 根据物料编码查询出物料
            var itemList = codeList.SplitContains(codes => Query<Item>().Where(t => codes.Contains(t.Code)).ToList());
            // Keyed by item Code; codes were trimmed above, so the lookup in the loop must trim as
            // well.
            var itemDict = itemList.ToDictionary(t => t.Code, t => t);
            // 编码不存在则抛出异常
            var missing = codeList.Where(c => !itemDict.ContainsKey(c)).ToList();
            // Any unknown code rejects the whole batch, with every missing code joined by "、" in
            // one message, before the transaction opens.
            if (missing.Any())
                throw new Domain.Validation.ValidationException("物料编码不存在：{0}".L10nFormat(string.Join("、", missing)));
            // 已存在的对照记录
            var itemIdList = itemDict.Values.Select(t => t.Id).ToList();
            var exists = itemIdList.SplitContains(ids => Query<PickupPlanContrast>().Where(t => ids.Contains(t.ItemId)).ToList());
            // Keyed by ItemId, which assumes at most one contrast record per item.
            var existsDict = exists.ToDictionary(t => t.ItemId, t => t);

            using (var trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var sync in items)
                {
                    // Cannot fail: every trimmed code was confirmed present in itemDict above.
                    var item = itemDict[sync.ItemCode.Trim()];
                    if (existsDict.TryGetValue(item.Id, out var contrast))
                    {
                        // 更新
                        contrast.Requirement = sync.Requirement;
                        // 如果已同步则标记为待更新
                        if (contrast.ErpSyncStatus == ErpSyncStatus.Sync)
                            contrast.ErpSyncStatus = ErpSyncStatus.WaitUpdate;
                        // Only Sync moves to WaitUpdate; NotSync and WaitUpdate records keep their
                        // status and are still picked up by the next DoUploadErp.
                        RepositoryFactory.Save(contrast);
                    }
                    else
                    {
                        // 新增
                        var newEntity = new PickupPlanContrast
                        {
                            ItemId = item.Id,
                            Requirement = sync.Requirement,
                            ErpSyncStatus = ErpSyncStatus.NotSync,
                        };
                        RepositoryFactory.Save(newEntity);
                        // Registering the new record lets a later row with the same code update it
                        // instead of inserting a second one: rows A="x" then A="y" leave one
                        // NotSync record with requirement "y".
                        existsDict[item.Id] = newEntity;
                    }
                }
                // Reached only after every row is saved, so an exception in the loop skips
                // Complete for the whole batch.
                trans.Complete();
            }
        }

        public virtual string DoUploadErp()
        {
            var faildIds = new List<double>();
            // 提取所有未同步成功的记录
            var faildRecords = Query<PickupPlanContrast>()
                .Where(t => t.ErpSyncStatus != ErpSyncStatus.Sync)
                .ToList(null, new EagerLoadOptions().LoadWith(PickupPlanContrast.ItemProperty));
            foreach (var pickupPlanContrast in faildRecords)
            {
                try
                {
                    // 获取上传结果
                    var erpResult = UploadErp(pickupPlanContrast.Item, pickupPlanContrast.Requirement);

                    var upLoadRst = Newtonsoft.Json.JsonConvert.DeserializeObject<EventMessages.ErpUpdaLoad.Data.ErpResult>(erpResult.ResponseStr);
                    var result = upLoadRst?.Result;
                    // A response that does not parse into a result with a ResponseStatus is
                    // treated as failure, and the raw response text is stored as the error.
                    if (result == null || result.ResponseStatus == null)
                    {
                        pickupPlanContrast.Error = erpResult.ResponseStr;
                    }
                    else if (!result.ResponseStatus.IsSuccess)
                    {
                        // 记录错误信息
                        var erros = result.ResponseStatus.Errors.IsNotEmpty() ? string.Join(",", result.ResponseStatus.Errors.Select(p => p.Message)) : null;
                        // Joins the ERP error messages with commas, falling back to the raw
                        // response when there are none; the sync status is left unchanged so the
                        // record is retried on the next run.
                        pickupPlanContrast.Error = erros.IsNotEmpty() ? erros : erpResult.ResponseStr;
                    }
                    else
                    {
                        pickupPlanContrast.ErpSyncStatus = ErpSyncStatus.Sync;
                        pickupPlanContrast.Error = null;
                    }
                    RepositoryFactory.Save(pickupPlanContrast);
                }
                catch (Exception ex)
                {
                    // Any exception, from the upload, parsing or the save above, is stored as the
                    // record's error and saved, so one bad record does not stop the rest.
                    pickupPlanContrast.Error = ex.Message;
                    RepositoryFactory.Save(pickupPlanContrast);
                }
                finally
                {
                    // A record counts as failed exactly when it ends with a non-empty Error, which
                    // the success branch clears.
                    if (pickupPlanContrast.Error.IsNotEmpty())
                    {
                        faildIds.Add(pickupPlanContrast.Id);
                    }
                }
            }
            var errorCount = faildRecords.Select(t => t.Id).Intersect(faildIds).Count();
            // For 5 records of which 2 end with an error, the message reports 5 processed, 3
            // succeeded and 2 failed.
            var message = string.Format("上传完成，共处理[{0}]条数据，成功[{1}]条，失败[{2}]条", faildRecords.Count, faildRecords.Count - errorCount, errorCount);
            return message;
        }

        /// <summary>
        /// The requirement text is sent as the remark; the log carries the item's code and id and
        /// saves only its main part.
        /// </summary>
        private EventMessages.ErpUpdaLoad.Data.ErpUpLoadResult UploadErp(Item item, string remark)
        {
            // 构造参数
            var upLoadParam = CreateSaveParam(item, remark);
            // 记录日志
            var uploadLog = new EventMessages.ErpUpdaLoad.Data.UploadLog("物料PMC备注更新", _formId, item.Code, item.Id)
            {
                LogSaveType = EventMessages.ErpUpdaLoad.Data.UploadLog.UploadLogSaveType.MainOnly,
            };
            // The uploader is resolved from the service container on every call and given the form
            // id, 0 and the prepared log and parameters.
            return AppRuntime.Service.Resolve<EventMessages.ErpUpdaLoad.IErpUpload>()
                .ErpUpload(_formId, 0, uploadLog, upLoadParam);
        }

        private EventMessages.ErpUpdaLoad.Data.UpLoadParam<SaveItemParam> CreateSaveParam(Item item, string remark)
        {
            // Identifies the ERP material by the item's SourceKey, not its local Id, and stamps
            // the update time from the local clock as "yyyy-MM-dd HH:mm:ss".
            var param = new EventMessages.ErpUpdaLoad.Data.UpLoadParam<SaveItemParam>(new SaveItemParam
            {
                FMATERIALID = item.SourceKey,
                F_evtatro_pmcremark = remark,
                F_evtatro_pmcUpdatedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            })
            {
                IsAutoSubmitAndAudit = "false",//是否自动提交/审核
                IsUserModelInit = true//true代表用当前用户为默认用户初始化
            };
            return param;
        }

        /// <summary>
        /// Used both as the form id of the upload call and in the upload log.
        /// </summary>
        private readonly string _formId = "BD_MATERIAL";
    }
}
