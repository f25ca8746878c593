/*
 * Maintains delivery plans that pair an item and a supplier with an arrival date and a quantity,
 * and keeps them in step with a form in an external ERP. Imports, either direct or through the
 * batch endpoint, insert new rows, set every earlier non-invalid plan fetched by item and supplier
 * to Invalid, and move delivery-detail links to the new rows. A background task then withdraws
 * invalidated plans from the ERP through DoDelete. DoSave numbers and flags edited plans and
 * rejects duplicate enabled plans. DoUploadErp pushes every unsynced plan and stores the FId the
 * ERP echoes back, which DoDelete later sends when withdrawing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Interfaces.Pickup;
using CYVIVO.Interfaces.Pickup.Models;
using CYVIVO.Items;
using CYVIVO.QMS;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload;
using CYVIVO.Util;
using CYVIVO.Util.Auth;
using CYVIVO.WMS.Receipt.Pickup.Configs;
using CYVIVO.WMS.Receipt.Pickup.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Threading;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// 送货计划
    /// </summary>
	public class PickupPlanController : DomainController,IPickupPlanService
	{
        /// <summary>
        /// Form identifier passed to both ERP upload calls and their upload logs.
        /// </summary>
        private string _formId = "evtatro_PMCBZ";

        /// <summary>
        /// The endpoint allows anonymous callers but checks the supplied credentials itself before
        /// touching data.
        /// </summary>
        [AllowAnonymous]
        [Api.ApiService("批量导入送货计划")]
        [return: Api.ApiReturn("导入成功条数")]
        public virtual int BatchImportPickupPlans([Api.ApiParameter("送货计划列表")] List<PickupPlanBatchImportItem> items, [Api.ApiParameter("账号")] string username, [Api.ApiParameter("密码")] string password)
        {
            // A null or empty list is rejected before any authentication or lookup happens.
            if (items == null || !items.Any())
            {
                throw new ValidationException("导入数据不能为空".L10N());
            }

            var loginUser = AuthenticateManager.Current.Authenticate(username, password);
            if (loginUser == null)
            {
                throw new ValidationException("账号或密码不正确！");
            }
            // Installs the authenticated user as the current principal and sets their current
            // inventory organisation, so later queries and saves in this call run under that user.
            CYVIVO.Context.AppContext.CurrentPrincipal = new OutputPrincipal(loginUser.Name, loginUser.EmployeeId.GetValueOrDefault(), loginUser.Id);
            AppRuntime.InvOrg = loginUser.CurInvOrg;

            // Row numbers in the messages are 1-based, so the first item reports as row 1.
            // Validation stops at the first bad row.
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.ItemCode.IsNullOrEmpty())
                {
                    throw new ValidationException("第{0}行物料编码不能为空".L10nFormat(i + 1));
                }
                if (item.Supplier.IsNullOrEmpty())
                {
                    throw new ValidationException("第{0}行供应商编码或名称不能为空".L10nFormat(i + 1));
                }
                if (item.DeliveryQty <= 0)
                {
                    throw new ValidationException("第{0}行送货数量必须大于0".L10nFormat(i + 1));
                }
            }

            // Codes are trimmed and de-duplicated before lookup. SplitContains runs the query over
            // batches of the code list and merges the results.
            var itemCodes = items.Select(t => t.ItemCode.Trim()).Distinct().ToList();
            var existItems = itemCodes.SplitContains(batch =>
                Query<Item>().Where(t => batch.Contains(t.Code)).ToList());
            var itemDict = existItems.ToDictionary(t => t.Code, t => t);

            // Each supplier text may be either a code or a name, so every key yields two (column,
            // keyword) pairs. Those pairs are ORed into one filter.
            var supplierKeys = items.Select(t => t.Supplier.Trim()).Distinct().ToList();
            var searchList = supplierKeys.SelectMany(k => new[]
            {
                ("Code", k),
                ("Name", k)
            }).ToList();
            var filter = ExpressionBuilder.BuildOrExpression<Supplier, (string col, string keyword)>(
                searchList,
                new List<Func<(string col, string keyword), (string col, object value)>>
                {
                    p => (p.col, (object)p.keyword)
                });
            var existSuppliers = Query<Supplier>().Where(filter).ToList();
            // Lookups use the trimmed key, and the dictionary ignores case when it is read later.
            var supplierDict = new Dictionary<string, Supplier>(StringComparer.OrdinalIgnoreCase);
            foreach (var keyword in supplierKeys)
            {
                // A code match wins over a name match. If key "S01" is one supplier's Code and
                // another supplier's Name, the first supplier is used. The comparison here is
                // exact and case-sensitive.
                var supplier = existSuppliers.FirstOrDefault(s => s.Code == keyword)
                    ?? existSuppliers.FirstOrDefault(s => s.Name == keyword);
                if (supplier != null)
                {
                    supplierDict[keyword] = supplier;
                }
            }

            // All missing items and suppliers are collected first, so the caller gets every error
            // in one message joined by ";".
            var errorLogs = new List<string>();
            foreach (var item in itemCodes)
            {
                if (!itemDict.ContainsKey(item))
                {
                    errorLogs.Add("物料编码[{0}]不存在".L10nFormat(item));
                }
            }
            foreach (var item in supplierKeys)
            {
                if (!supplierDict.ContainsKey(item))
                {
                    errorLogs.Add("供应商[{0}]不存在，请输入有效的供应商编码或名称".L10nFormat(item));
                }
            }
            if (errorLogs.Any())
            {
                throw new ValidationException(string.Join(";", errorLogs));
            }

            // Only item, supplier, arrival date and quantity are carried over. Import rebuilds
            // each plan and sets Status again from the received quantity.
            var inputs = new EntityList<PickupPlan>();
            foreach (var dto in items)
            {
                var item = new PickupPlan
                {
                    ItemId = itemDict[dto.ItemCode.Trim()].Id,
                    SupplierId = supplierDict[dto.Supplier.Trim()].Id,
                    ArriveDate = dto.ArriveDate,
                    DeliveryQty = dto.DeliveryQty,
                    Status = PickupPlanStatus.Enable
                };
                inputs.Add(item);
            }

            Import(inputs);
            // Returns the number of input rows, not the number of rows inserted.
            return inputs.Count;
        }

        /// <summary>
        /// 获取送货计划列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList GetPager(PickupPlanCriteria criteria)
        {
            // BuyExecutorId filters through the supplier. A null SeeEnable counts as false, so all
            // statuses are returned.
            var query = Query<PickupPlan>()
                .WhereIf(criteria.BuyExecutorId.HasValue, t => t.Supplier.FEvtatroCgxdId == criteria.BuyExecutorId)
                .WhereIf(criteria.ItemId.HasValue, t => t.ItemId == criteria.ItemId)
                .WhereIf(criteria.SeeEnable.GetValueOrDefault(), t => t.Status == PickupPlanStatus.Enable);
            // Both bounds of the arrival range are inclusive, and either bound may be missing.
            if (criteria.ArriveDateRange != null)
            {
                if (criteria.ArriveDateRange.BeginValue.HasValue)
                {
                    query.Where(t => t.ArriveDate >= criteria.ArriveDateRange.BeginValue);
                }
                if (criteria.ArriveDateRange.EndValue.HasValue)
                {
                    query.Where(t => t.ArriveDate <= criteria.ArriveDateRange.EndValue);
                }
            }
            query.OrderBy(criteria.OrderInfoList);
            // Paging comes from the criteria, and view properties are eager-loaded for display.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions()
                                                         .LoadWithViewProperty());
        }

        /// <summary>
        /// 保存送货计划
        /// </summary>
        /// <param name="entities">更新的数据</param>
        public virtual void DoSave(EntityList<PickupPlan> entities)
        {
            // Numbering, saving and the duplicate check share one transaction. If any step throws,
            // Complete is never reached and the scope does not commit.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // A number rule must be configured before anything is saved, even when no entity
                // is new.
                var configValue = ConfigService.GetConfig(new PickupPlanNoGenerationConfig(), typeof(PickupPlan));
                if (configValue?.NumberRule == null)
                {
                    throw new ValidationException("请送货计划配置项配置编码规则");
                }

                // One number segment is requested for exactly the new entities. With 3 new plans,
                // 3 numbers are generated and handed out in list order.
                var count = entities.Where(t => t.PersistenceStatus == PersistenceStatus.New).Count();
                List<string> noList = new List<string>();
                if (count > 0)
                {
                    noList = AppRuntime.Service.Resolve<NumberRuleController>()
                        .GenerateSegment(configValue.NumberRule.Id, count).ToList();
                }
                var i = 0;
                entities.ForEach(t =>
                {
                    // Dates are truncated to the day, so the duplicate check below compares
                    // calendar days.
                    t.ArriveDate = t.ArriveDate.Date;
                    t.DeliveryDate = t.DeliveryDate?.Date;
                    // A plan already synced and now modified is flagged WaitUpdate so the next
                    // upload resends it with its FId. Every other entity becomes NotSync. New
                    // entities always take the else branch, so i advances exactly count times.
                    if (t.PersistenceStatus == PersistenceStatus.Modify && t.ErpSyncStatus == ErpSyncStatus.Sync)
                    {
                        t.ErpSyncStatus = ErpSyncStatus.WaitUpdate;
                    }
                    else
                    {
                        t.ErpSyncStatus = ErpSyncStatus.NotSync;
                        if (t.PersistenceStatus == PersistenceStatus.New)
                        {
                            t.No = noList[i];
                            i++;
                        }
                    }
                });
                RepositoryFactory.Save(entities);

                // After saving, all enabled plans for the touched items are reloaded with item and
                // supplier. This catches duplicates against rows that were not in this save list.
                var distinctKey = entities.Select(t => t.ItemId).Distinct().ToList();
                var itemSupplierList = distinctKey.SplitContains(temp => Query<PickupPlan>()
                    .Where(t => t.Status == PickupPlanStatus.Enable)
                    .Where(t => temp.Contains(t.ItemId))
                    .ToList(null, new EagerLoadOptions().LoadWith(PickupPlan.ItemProperty)
                        .LoadWith(PickupPlan.SupplierProperty)));
                List<string> errors = new List<string>();
                // Enabled plans sharing item, supplier and arrival day form one group. Two such
                // plans for item A and supplier B on the same day produce an error naming A, B and
                // the date.
                itemSupplierList.GroupBy(t => new { t.Item, t.Supplier, ArriveDate = t.ArriveDate.Date }).ForEach(t =>
                {
                    if (t.ToList().Count > 1)
                    {
                        errors.Add(string.Format("物料[{0}]+供应商[{1}]的到货日期[{2}]有重复有效状态数据，请检查".L10N(),
                            t.Key.Item.Code, t.Key.Supplier.Name, t.Key.ArriveDate));
                    }
                });
                if (errors.Any())
                {
                    throw new ValidationException(string.Join(";", errors));
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// 导入送货计划
        /// </summary>
        /// <param name="entities"></param>
        public virtual void Import(EntityList<PickupPlan> entities)
        {
            // The number-rule check runs before the transaction is opened.
            var configValue = ConfigService.GetConfig(new PickupPlanNoGenerationConfig(), typeof(PickupPlan));
            if (configValue?.NumberRule == null)
            {
                throw new ValidationException("请在充电任务单配置项配置编码规则");
            }
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Loads the non-invalid plans matched by the ItemId and SupplierId of the incoming
                // entities. Every row loaded here is set Invalid further down.
                var hasInsertBefore = entities.SplitContains(temp =>
                {
                    var filter = ExpressionBuilder.BuildOrExpression<PickupPlan, PickupPlan>(temp,
                        new List<Func<PickupPlan, (string col, object value)>>
                        {
                            p => (nameof(p.ItemId), p.ItemId),
                            p => (nameof(p.SupplierId), p.SupplierId)
                        });
                    return Query<PickupPlan>().Where(filter)
                        .Where(t => t.Status != PickupPlanStatus.Invalid).ToList();
                });

                EntityList<PickupPlan> saveList = new EntityList<PickupPlan>();

                // Maps the Id of each replaced plan to the Id of its new plan, so delivery details
                // can be moved afterwards.
                Dictionary<double, double> onlineDic = new Dictionary<double, double>();

                foreach (var p in entities)
                {
                    var entity = new PickupPlan
                    {
                        ItemId = p.ItemId,
                        SupplierId = p.SupplierId,
                        ArriveDate = p.ArriveDate,
                        DeliveryDate = p.DeliveryDate,
                    };
                    // The Id is generated now because it is needed as a dictionary value before
                    // the batch insert.
                    entity.GenerateId();
                    // An earlier plan is carried over only when item, supplier and exact arrival
                    // date all match.
                    var exist = hasInsertBefore.FirstOrDefault(t => t.ItemId == entity.ItemId && t.SupplierId == entity.SupplierId && t.ArriveDate == entity.ArriveDate);
                    if (exist != null)
                    {
                        // The replacement takes over the received quantity and ERP FId of the old
                        // plan, plus a number derived from the old number. The old row loses its
                        // FId, so the background withdrawal below skips it.
                        entity.ReciptQty = exist.ReciptQty;
                        entity.FId = exist.FId;
                        GenerateNo(entity, exist);
                        onlineDic.Add(exist.Id, entity.Id);
                        exist.FId = null;
                        RepositoryFactory.Save(exist);
                    }
                    entity.DeliveryQty = p.DeliveryQty;
                    // Example: a carried-over ReciptQty of 50 against a DeliveryQty of 40 gives
                    // Completed, and a DeliveryQty of 60 gives Enable.
                    if (entity.ReciptQty >= entity.DeliveryQty)
                    {
                        entity.Status = PickupPlanStatus.Completed;
                    }
                    else
                    {
                        entity.Status = PickupPlanStatus.Enable;
                    }
                    saveList.Add(entity);
                }

                // Only plans that did not inherit a number draw from a freshly generated segment.
                // The segment has one number per such plan, assigned in order.
                var nos = saveList.Where(e => string.IsNullOrEmpty(e.No)).ToList();
                if (nos.Any())
                {
                    var numbers = AppRuntime.Service.Resolve<NumberRuleController>()
                        .GenerateSegment(configValue.NumberRule.Id, nos.Count).ToList();
                    for (int i = 0; i < nos.Count; i++)
                    {
                        if (nos[i].No.IsNullOrEmpty())
                        {
                            nos[i].No = numbers[i];
                        }
                    }
                }

                RepositoryFactory.BatchInsert(saveList);

                // Invalidates every earlier plan loaded above, including ones with no same-date
                // replacement. The update runs in batches of ids.
                var ids = hasInsertBefore.Select(t => t.Id);
                DataProcessEx.SplitDataExecute(ids.ToList(), batch =>
                {
                    DB.Update<PickupPlan>()
                        .Where(x => batch.Contains(x.Id))
                        .Set(x => x.Status, PickupPlanStatus.Invalid)
                        .Execute();
                });

                // Repoints delivery details from each replaced plan to its replacement.
                onlineDic.ForEach(temp =>
                {
                    DB.Update<AsnDeliveryDetail>().Where(x => x.PickupPlanId == temp.Key).Set(x => x.PickupPlanId, temp.Value).Execute();
                });
                ts.Complete();
            }

            //异步操作ERP
            AsyncHelper.InvokeSafe(() =>
            {
                var list = Query<PickupPlan>().Where(t => t.Status == PickupPlanStatus.Invalid && t.FId != null && t.FId != "").ToList();
                DoDelete(list, false);
            });
        }

        /// <summary>
        /// The new number keeps the part before the first dash and adds one to the numeric part
        /// after it. "P100" becomes "P100-1", and "P100-1" becomes "P100-2".
        /// </summary>
        private static void GenerateNo(PickupPlan item, PickupPlan exist)
        {
            var nos = exist.No.Split('-');
            if (nos.Length > 1)
                // 后缀有横线
                item.No = nos[0] + "-" + (int.Parse(nos[1]) + 1).ToString();
            else
                item.No = exist.No + "-1";
        }

        /// <summary>
        /// 获取可用的送货计划
        /// </summary>
        /// <param name="supplierDic"></param>
        /// <returns></returns>
        public virtual List<PickupPlanModel> GetExistPickupPlans(List<KeyValuePair<double, double>> supplierDic)
        {
            // Uses the database clock's date, not the server's, as the cut-off for "today".
            var now = RepositoryFactory.Find<PickupPlan>().GetDbTime().Date;
            var results = supplierDic.SplitContains(temp =>
            {
                // Each pair is Key = ItemId and Value = SupplierId.
                var filter = ExpressionBuilder.BuildOrExpression<PickupPlan, KeyValuePair<double, double>>(temp,
                    new List<Func<KeyValuePair<double, double>, (string col, object value)>>
                    {
                        p => (nameof(PickupPlan.ItemId), p.Key),
                        p => (nameof(PickupPlan.SupplierId), p.Value)
                    });

                // Returns only enabled plans arriving today or later, with Item loaded so ItemName
                // can be filled.
                return Query<PickupPlan>().Where(filter)
                    .Where(t => t.ArriveDate >= now)
                    .Where(t => t.Status == PickupPlanStatus.Enable)
                    .ToList(null, new EagerLoadOptions().LoadWith(PickupPlan.ItemProperty));
            });
            return results.Select(t => new PickupPlanModel
            {
                Id = t.Id,
                No = t.No,
                ItemId = t.ItemId,
                ItemName = t.ItemName,
                SupplierId = t.SupplierId,
                ArriveDate = t.ArriveDate
            }).ToList();
        }

        /// <summary>
        /// 批量更新送货计划到货数量
        /// </summary>
        /// <param name="values"></param>
        public virtual void UpdateReciptQty(Dictionary<double,decimal> values)
        {
            // Overwrites ReciptQty with the given value rather than adding to it, using one update
            // per entry.
            values.ForEach(t =>
            {
                DB.Update<PickupPlan>().Where(x => x.Id == t.Key).Set(x => x.ReciptQty, t.Value).Execute();
            });

            var ids = values.Select(t => t.Key).Distinct().ToList();
            // Enabled plans whose received quantity now reaches the delivery quantity become
            // Completed. A Completed plan is not set back to Enable when the quantity drops.
            DataProcessEx.SplitDataExecute(ids, temp =>
            {
                DB.Update<PickupPlan>().Where(x => temp.Contains(x.Id)).Where(x => x.ReciptQty >= x.DeliveryQty)
                    .Where(x => x.Status == PickupPlanStatus.Enable)
                    .Set(x => x.Status, PickupPlanStatus.Completed).Execute();
            });
        }

        /// <summary>
        /// Every failure, including a rejected transport call, is returned as a message string
        /// instead of being thrown.
        /// </summary>
        public virtual string DoUploadErp()
        {
            try
            {
                // Collects every non-invalid plan that is not yet synced, whether its state is
                // NotSync or WaitUpdate.
                var param = CreateSaveParam(out var notSyncData);
                if (!notSyncData.Any())
                {
                    return "没有未上传的送货计划。";
                }

                var nos = notSyncData.Select(t => t.No);
                UploadLog uploadLog = new UploadLog("送货计划-新增/修改", _formId, "");

                var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(_formId, 15, uploadLog, param);
                if (!result.IsSuccess)
                    throw new ValidationException(result.ResponseMessage);
                var erpResponse = JsonConvert.DeserializeObject<ErpResponse>(
                    result.ResponseStr,
                    new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });
                // The ERP echoes the plan id back in F_evtatro_MOMSJID. Only plans that are echoed
                // back get an FId and the Sync status, and the rest remain pending for the next
                // upload.
                if (erpResponse.Result?.ResponseStatus?.IsSuccess ?? false)
                {
                    if (erpResponse.Result.NeedReturnData.IsNotEmpty())
                    {
                        erpResponse.Result.NeedReturnData.ForEach(t =>
                        {
                            DB.Update<PickupPlan>()
                                .Where(x => x.Id == t.F_evtatro_MOMSJID)
                                .Set(x => x.FId, t.FID)
                                .Set(x => x.ErpSyncStatus, ErpSyncStatus.Sync)
                                .Execute();
                        });
                    }
                    // The count reported is the number of plans sent, not the number echoed back.
                    return string.Format("上传成功，共处理{0}条数据。".L10N(), notSyncData.Count);
                }

                // Reached when the ERP replies but marks the request as failed. The ERP error
                // messages are joined with "；".
                return "上传失败：".L10N() +
                       "原因：" +
                       string.Join("；", erpResponse.Result?.ResponseStatus?.Errors?.Select(t => t.Message));
            }
            catch (Exception ex)
            {
                return "上传失败：".L10N() + ex.Message;
            }
        }

        /// <summary>
        /// Withdraws plans from the ERP and then applies a local action. With isDelete true the
        /// plan is removed; with false only its FId is cleared.
        /// </summary>
        public virtual void DoDelete(EntityList<PickupPlan> entities, bool isDelete)
        {
            if (!entities.Any())
                return;
            Action<PickupPlan> action;
            if (isDelete)
            {
                action = item =>
                {
                    item.PersistenceStatus = PersistenceStatus.Removed;
                    RepositoryFactory.Save(item);
                };
            }
            else
            {
                action = item =>
                {
                    item.FId = null;
                    RepositoryFactory.Save(item);
                };
            }
           
            // Only plans with an FId exist in the ERP. Their FIds are sent together, comma-joined:
            // FIds "100" and "101" give "100,101".
            var needUpload = entities.Where(t => !string.IsNullOrEmpty(t.FId));
            if (needUpload.Any())
            {
                var withdrawn = false;
                try
                {
                    var deleteParam =
                        CreateDeleteParam(string.Join(",", needUpload.Select(t => t.FId)));

                    var nos = entities.Select(t => t.No);
                    UploadLog UploadLog = new UploadLog("送货计划-禁用", _formId, "");
                    var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(_formId, 16, UploadLog, deleteParam);

                    var erpResponse = JsonConvert.DeserializeObject<ErpResponse>(
                        result.ResponseStr,
                        new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });
                    // An explicit IsSuccess of false throws. A response with no status counts as
                    // success and sets withdrawn.
                    if (erpResponse.Result?.ResponseStatus?.IsSuccess == false)
                    {
                        throw new ValidationException("删除失败，原因：" +
                                                      string.Join("；",
                                                          erpResponse?.Result?.ResponseStatus?.Errors?.Select(t =>
                                                              t.Message)));
                    }
                    withdrawn = true;
                }
                finally
                {
                    // The local action runs for ERP plans only after the withdrawal was accepted.
                    // If the call throws, the exception propagates and no plan in the list is
                    // changed locally.
                    if (withdrawn)
                    {
                        needUpload.ForEach(t =>
                        {
                            action.Invoke(t);
                        });
                    }
                }
            }
            var needInvoke = entities.Where(t =>
                !needUpload.Select(x => x.Id).Contains(t.Id));
            foreach (var item in needInvoke)
            {
                action.Invoke(item);
            }
        }
        /// <summary>
        /// Wraps the comma-joined FIds into the delete request body.
        /// </summary>
        private DeleteParam CreateDeleteParam(string fids)
        {
            return new DeleteParam
            {
                Ids = fids,
            };
        }

        private UpLoadParam<List<PickupPlanUploadErpModel>> CreateSaveParam(out EntityList<PickupPlan> notSyncData)
        {
            // Uses the same selection as the upload status check. Item is eager-loaded so its code
            // can be sent.
            notSyncData = Query<PickupPlan>()
                .Where(t => t.Status != PickupPlanStatus.Invalid)
                .Where(t => t.ErpSyncStatus != ErpSyncStatus.Sync)
                .ToList(null, new EagerLoadOptions().LoadWith(PickupPlan.ItemProperty));
            // The plan Id is sent as text, and the ERP echoes it back to identify which plans to
            // mark synced. Dates use yyyy-MM-dd, and a missing delivery date is sent as null.
            return new PickupPlanUploadParam<List<PickupPlanUploadErpModel>>(notSyncData.Select(t =>
                new PickupPlanUploadErpModel
                {
                    F_evtatro_MOMSJID = t.Id.ToString(),
                    FID = t.FId,
                    F_evtatro_shsl = t.DeliveryQty,
                    F_evtatro_dhrq = t.ArriveDate.ToString("yyyy-MM-dd"),
                    F_evtatro_shrq = t.DeliveryDate?.ToString("yyyy-MM-dd"),
                    F_evtatro_yssl = t.ReciptQty,
                    F_evtatro_wlbm = new F_Evtatro_Wlbm()
                    {
                        FNumber = t.Item?.Code,
                    }
                }).ToList());
        }
    }
}
