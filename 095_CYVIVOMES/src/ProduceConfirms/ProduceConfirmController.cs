/*
 * Manages first-piece three-party confirmation sheets (ProduceConfirm headers, each with
 * ProdConfirmDetail rows) for production notes. GenerateProduceConfirm builds the sheets from a
 * process's prenatal preparation rows, with one header per confirming enterprise, saves them and
 * raises an andon notice. The query methods either return entities or flatten them into
 * ProduceConfirmItem view objects that carry enum values as labels and integers.
 * UpdateProduceConfirm, OneKeyOk, Confirm, CancelConfirm and SaveProdConfirm move a header between
 * the New, Confirming and Completion states and write detail values back by detail id and parent
 * id. The two temperature-choice methods turn the TemplatureChoice enum into Id/Value pairs,
 * filtered through FilterEnum by a caption the client sends.
 */
using CYVIVO.Api;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.Log;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.MES.ProduceConfirms.Common.Entity;
using CYVIVO.MES.ProduceConfirms.Datas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.ProduceConfirms
{
    public partial class ProduceConfirmController : DomainController
    {
        /// <summary>
        /// 根据条件获取工单列表
        /// 参数：需要查询的条件
        /// </summary>
        /// <returns>页面数据源</returns>

        [ApiService("获取首件三方确认列表")]
        [return: ApiReturn("分页工单信息 PagingBaseDataInfo")]
        public virtual ProduceConfirmData GetPagingWorkOrdertInfos([ApiParameter("首件三方确认查询信息")]ProduceConfirmQueryInfo queryInfo)
        {
            // Missing paging fields fall back to page 1 and a page size of int.MaxValue - 1, so a
            // caller that sends neither gets every matching sheet on one page.
            PagingInfo paging = new PagingInfo
            {
                PageNumber = queryInfo.PageNumber ?? 1,
                PageSize = queryInfo.PageSize ?? int.MaxValue - 1,
                IsNeedCount = true
            };
            /* 获取当前操作人信息 */
            Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            //整理获取该人员可用的首件三方确认列表
            EntityList<ProduceConfirm> prodConfirms = GetProduceConfirms(paging, queryInfo.Keyword, queryInfo.ConfirmState, queryInfo.ConfirmEnterprise);
            // The total comes from a separate call with the same keyword, state and enterprise
            // filters but no paging, so it counts every match rather than only the rows on this
            // page.
            int totalCount = GetProduceConfirmsTotall(queryInfo.Keyword, queryInfo.ConfirmState, queryInfo.ConfirmEnterprise);
            //准备数据源
            ProduceConfirmData prodConfirmData = new ProduceConfirmData()
            {
                PageNumber = paging.PageNumber,
                PageSize = paging.PageSize,
                TotalCount = totalCount
            };
            //遍历赋值
            foreach (ProduceConfirm produceConfirm in prodConfirms)
            {
                // Each header is flattened into a view item, so enum fields become display labels
                // and linked note data is read through the eagerly loaded navigation.
                ProduceConfirmItem item = new ProduceConfirmItem();
                item.ProductionNoteNo = produceConfirm.ProductionNoteNo;//通知单号
                item.ComfirmBy = produceConfirm.ComfirmByName;//确认人
                item.ComfirmDate = produceConfirm.ComfirmDate;//确认时间
                // A null confirm date becomes an empty string. Otherwise the date is written with
                // a 24-hour clock and zero padding, so nine past nine in the evening with five
                // seconds prints its time part as "21:09:05".
                item.ComfirmDateStr = produceConfirm.ComfirmDate != null ? Convert.ToDateTime(produceConfirm.ComfirmDate).ToString("yyyy-MM-dd HH:mm:ss") : "";
                // Creation time has no empty-string branch and is always formatted.
                item.CreateDateStr = Convert.ToDateTime(produceConfirm.CreateDate).ToString("yyyy-MM-dd HH:mm:ss");
                // ToLabel turns the enum into its display text. Clients therefore get a label
                // here, not the numeric value.
                item.ConfirmState = produceConfirm.ConfirmState.ToLabel();//确认状态
                item.ColorMasterBatch = produceConfirm.ColorMasterBatch;//色母批号
                item.ContractNo = produceConfirm.ContractNo;//合约号
                item.ConfirmEnterprise = produceConfirm.ConfirmEnterprise.ToLabel();//确认项
                item.CustShortName = produceConfirm.CustShortName;//客户简称
                item.ID = produceConfirm.Id;
                item.MachineId = produceConfirm.MachineId;
                item.MachineCode = produceConfirm.MachineCode;
                item.MachineName = produceConfirm.MachineName;
                item.ProcessId = produceConfirm.ProcessId;
                item.ProcessName = produceConfirm.ProcessName;//工序
                item.ProductBatch = produceConfirm.ProductBatch;//产品批号
                // Quantity and product name depend on the linked production note. Without one they
                // fall back to empty strings instead of dereferencing null.
                item.Qty = produceConfirm.ProductionNote == null ? "" : produceConfirm.ProductionNote.Qty.ToString();//数量
                item.No = produceConfirm.No;//首件三方确认单号
                item.ProductName = produceConfirm.ProductionNote == null ? "" : produceConfirm.ProductionNote.ProductName;//产品编码

                //确认项
                produceConfirm.ProdConfirmDetailList.ForEach(d =>
                {
                    // The list view carries only project, result label and standard for each
                    // detail. The typed values (number, date, text, yes/no, choice) are filled
                    // only by GetProduceConfirmItemById.
                    ProduceConfirmDtlData dtl = new ProduceConfirmDtlData();
                    dtl.DtlId = d.Id;
                    dtl.ProduceConfirmId = produceConfirm.Id;
                    dtl.ConfirmProject = d.ConfirmProject;
                    dtl.ConfirmResult = d.ConfirmResult.ToLabel();
                    dtl.Standard = d.Standard;
                    item.DetailInfos.Add(dtl);
                });
                // Items are appended in the order the paged query returned them.
                prodConfirmData.DataInfos.Add(item);
            }
            // The returned page number and size echo the defaults chosen above when the caller
            // left them empty.
            return prodConfirmData;
        }
        /// <summary>
        /// Returns the TemplatureChoice enum as Id/Value pairs for the caption in upperLevel. Five
        /// captions are recognised here. Any other caption, including null, matches no case, so the
        /// full unfiltered enum list is returned.
        /// </summary>
        [ApiService("获取温度选择")]
        public virtual EntityList<TemplatureChoiceInfo> GetTemplatureChoiceInfoListForPDA(string upperLevel)
        {
            EntityList<TemplatureChoiceInfo> templatureChoices = new EntityList<TemplatureChoiceInfo>();
            TemplatureChoiceInfo tempinfo = new TemplatureChoiceInfo();

            // GetByEnumType yields one view model per enum member, carrying the Category and Label
            // that FilterEnum matches against.
            List<EnumViewModel> models = CYVIVO.Utils.EnumViewModel.GetByEnumType(typeof(CYVIVO.MES.ProduceConfirms.Enum.TemplatureChoice));
            // Each caption maps to one category key handled by FilterEnum. The paged variant below
            // also knows the two line-spacing captions.
            switch (upperLevel)
            {
                case "上风箱":
                    models = FilterEnum("UpperAirBox", models);
                    break;
                case "下风箱":
                    models = FilterEnum("LowerAirBox", models);
                    break;
                case "上烘箱":
                    models = FilterEnum("UpperOven", models);
                    break;
                case "下烘箱":
                    models = FilterEnum("LowerOven", models);
                    break;
                case "底布型号":
                    models = FilterEnum("BaseCloth", models);
                    break;
            }
            foreach (EnumViewModel enumViewModel in models)
            {
                // Id is the member's integer value as a string; a member whose value is 12 gives
                // "12". The client sends that integer back in
                // ProduceConfirmDtlData.TemplatureChoice, and UpdateProduceConfirm casts it back
                // to the enum.
                tempinfo = new TemplatureChoiceInfo
                {
                    Id = Convert.ToInt32(enumViewModel.EnumValue).ToString(),
                    Value = enumViewModel.Label
                };
                // No paging or keyword filter applies in this variant; every filtered member is
                // added.
                templatureChoices.Add(tempinfo);
            }

            return templatureChoices;
        }

        [ApiService("获取首件三方确认列表")]
        [return: ApiReturn("分页工单信息 PagingBaseDataInfo")]
        public virtual ProduceConfirmItem GetProduceConfirmItemById(double Id)
        {
            // The single header is loaded with view properties eagerly, so ProductionNote, the
            // display names and the detail list are available to the mapping below.
            ProduceConfirm produceConfirm = RF.GetById<ProduceConfirm>(Id, new EagerLoadOptions().LoadWithViewProperty());
            ProduceConfirmItem item = new ProduceConfirmItem();
            // The header mapping matches the list method, except that no creation date string is
            // set here.
            item.ProductionNoteNo = produceConfirm.ProductionNoteNo;//通知单号
            item.ComfirmBy = produceConfirm.ComfirmByName;//确认人
            item.ComfirmDate = produceConfirm.ComfirmDate;//确认时间
            item.ComfirmDateStr = produceConfirm.ComfirmDate != null ? Convert.ToDateTime(produceConfirm.ComfirmDate).ToString("yyyy-MM-dd HH:mm:ss") : "";
            item.ConfirmState = produceConfirm.ConfirmState.ToLabel();//确认状态
            item.ColorMasterBatch = produceConfirm.ColorMasterBatch;//色母批号
            item.ContractNo = produceConfirm.ContractNo;//合约号
            item.ConfirmEnterprise = produceConfirm.ConfirmEnterprise.ToLabel();//确认项
            item.CustShortName = produceConfirm.CustShortName;//客户简称
            item.ID = produceConfirm.Id;
            item.MachineId = produceConfirm.MachineId;
            item.MachineCode = produceConfirm.MachineCode;
            item.MachineName = produceConfirm.MachineName;
            item.ProcessId = produceConfirm.ProcessId;
            item.ProcessName = produceConfirm.ProcessName;//工序
            item.ProductBatch = produceConfirm.ProductBatch;//产品批号
            item.Qty = produceConfirm.ProductionNote == null ? "" : produceConfirm.ProductionNote.Qty.ToString();//数量
            item.No = produceConfirm.No;//首件三方确认单号
            item.ProductName = produceConfirm.ProductionNote == null ? "" : produceConfirm.ProductionNote.ProductName;//产品编码

            //确认项
            produceConfirm.ProdConfirmDetailList.ForEach(d =>
            {
                ProduceConfirmDtlData dtl = new ProduceConfirmDtlData();
                dtl.DtlId = d.Id;
                dtl.ProduceConfirmId = produceConfirm.Id;
                dtl.ConfirmProject = d.ConfirmProject;
                // Unlike the list view, a null result gives an empty label instead of calling
                // ToLabel on a null value.
                dtl.ConfirmResult = d.ConfirmResult == null ? "" : d.ConfirmResult.ToLabel();
                dtl.Standard = d.Standard;
                // ConfirmType travels as an int so the client can echo it. UpdateProduceConfirm
                // compares it against (int)ConnfirmTypeEnum members to pick which column to write.
                dtl.ConfirmType = (int)d.ConfirmType;
                dtl.ConfirmTypeStr = d.ConfirmType.ToLabel();
                dtl.ConfirmValue = d.ConfirmValue;
                // For the nullable yes/no and choice fields, null becomes 0 with an empty label. A
                // client that sends back 0 for TemplatureChoice therefore leaves that column
                // unwritten during a save, because the update requires a value above zero.
                dtl.Whether = d.Whether == null ? 0 : (int)d.Whether;
                dtl.WhetherStr = d.Whether == null ? "" : d.Whether.ToLabel();
                // The date is written in the same "yyyy-MM-dd HH:mm:ss" form that the save path
                // parses again with Convert.ToDateTime.
                dtl.DateStr = !d.Date.HasValue ? "" : Convert.ToDateTime(d.Date).ToString("yyyy-MM-dd HH:mm:ss");
                dtl.Text = d.Text;
                dtl.HaveNot = d.HaveNot == null ? 0 : (int)d.HaveNot;
                dtl.HaveNotStr = d.HaveNot == null ? "" : d.HaveNot.ToLabel();
                dtl.TemplatureChoiceStr = d.TemplatureChoice == null ? "" : d.TemplatureChoice.ToLabel();
                dtl.TemplatureChoice = d.TemplatureChoice == null ? 0 : (int)d.TemplatureChoice;
                item.DetailInfos.Add(dtl);
            });
            return item;
        }

        /// <summary>
        /// operateType picks the action. 1 completes the sheet and marks every qualitative detail
        /// OK. 2 stores it temporarily as Confirming with no confirmer. 3 validates, completes the
        /// sheet and writes the client's detail values. 4 returns the sheet to Confirming and
        /// writes the detail values. Any other number writes nothing, and true is still returned.
        /// </summary>
        [ApiService("更新确认数据")]
        [return: ApiReturn("返回 True/False")]
        public virtual bool UpdateProduceConfirm(ProduceConfirmItem produceConfirm, int operateType)
        {
            // The confirmation timestamp comes from the database server rather than the
            // application host, so confirm dates share one clock.
            DateTime dateTime = RF.Find<ProduceConfirm>().GetDbTime();
            if (operateType == 1)
            {
                // Completion is stamped with the database time and the current identity as
                // confirmer.
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Completion)
                .Set(p => p.ComfirmDate, dateTime)
                .Set(p => p.ComfirmById, AppRuntime.IdentityId)
                .Where(p => p.Id == produceConfirm.ID)
                .Execute();
                // Every qualitative detail of this header is set to OK in one statement, whatever
                // the client sent in DetailInfos.
                DB.Update<ProdConfirmDetail>()
                .Set(p => p.ConfirmResult, Enum.ConfirmResult.OK)
                .Where(p => p.ConfirmType == ConnfirmTypeEnum.Qualitative && p.ProduceConfirmId == produceConfirm.ID)
                .Execute();
            }
            //暂存
            else if (operateType == 2)
            {
                // A typed null is needed so that Set writes a database null into the confirm date.
                // The confirmer id is set to 0.
                DateTime? confirmDate = null;
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Confirming)
                .Set(p => p.ComfirmDate, confirmDate)
                .Set(p => p.ComfirmById, 0)
                .Where(p => p.Id == produceConfirm.ID)
                .Execute();
            }
            //保存
            else if (operateType == 3)
            {
                // The check runs before any write, so one qualitative detail with a null result
                // leaves both header and details unchanged. For example, three qualitative rows
                // with results "OK", "OK" and null abort the whole save.
                if (produceConfirm.DetailInfos.Where(p => p.ConfirmType == (int)ConnfirmTypeEnum.Qualitative && p.ConfirmResult == null).Count() > 0)//定性确认时，验证
                {
                    throw new ValidationException("当前首件三方确认单明细存在确认结果为空，请确认数据。".L10N());
                }
                // The header is completed first, and then each detail value is written in the loop
                // below.
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Completion)
                .Set(p => p.ComfirmDate, dateTime)
                .Set(p => p.ComfirmById, AppRuntime.IdentityId)
                .Where(p => p.Id == produceConfirm.ID)
                .Execute();

                // Each detail writes only the column its type uses. Every update also matches the
                // parent id, so a detail id that belongs to another header updates nothing.
                foreach (ProduceConfirmDtlData dtl in produceConfirm.DetailInfos)
                {
                    if (dtl.ConfirmType == (int)ConnfirmTypeEnum.ValueType)//数值类型
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.ConfirmValue, dtl.ConfirmValue)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.Qualitative)//定性类型
                    {
                        // Only the exact string "OK" maps to OK. Any other text, such as "ok" or
                        // an empty string, is stored as UnOK.
                        Enum.ConfirmResult value = (dtl.ConfirmResult == "OK" ? Enum.ConfirmResult.OK : Enum.ConfirmResult.UnOK);
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.ConfirmResult, value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.Determine) //确认
                    {
                        // Determine-type details must carry a Whether value, because .Value on a
                        // null nullable throws and stops the loop partway.
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Whether, (YesNo)dtl.Whether.Value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.DataTime)//时间类型
                    {
                        // An empty date string leaves the stored date untouched. A filled one is
                        // parsed with Convert.ToDateTime under the current culture.
                        if (dtl.DateStr.IsNotEmpty())
                        {
                            DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Date, Convert.ToDateTime(dtl.DateStr))
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                        }
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.TextType)//文本类型
                    {
                        // Text is written as sent, including null or empty text.
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Text, dtl.Text)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.YesNo) //是否存在
                    {
                        // YesNo-type details must carry HaveNot for the same reason as Whether
                        // above.
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.HaveNot, (YesNo)dtl.HaveNot.Value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.TemplatureChoice && dtl.TemplatureChoice > 0)//下拉选类型
                    {
                        // A choice of 0 means unset (see the 0 mapping in
                        // GetProduceConfirmItemById), so such details match no branch and keep
                        // their stored value.
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.TemplatureChoice, (CYVIVO.MES.ProduceConfirms.Enum.TemplatureChoice)dtl.TemplatureChoice)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                }
            }
            //取消确认
            else if (operateType == 4)
            {
                // Only the state changes back to Confirming. Unlike operation 2, the stored
                // confirmer and confirm date remain.
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Confirming)
                .Where(p => p.Id == produceConfirm.ID)
                .Execute();
                // The same per-type dispatch as the save branch writes the client's detail values,
                // without the null-result validation.
                foreach (ProduceConfirmDtlData dtl in produceConfirm.DetailInfos)
                {
                    if (dtl.ConfirmType == (int)ConnfirmTypeEnum.ValueType)//数值类型
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.ConfirmValue, dtl.ConfirmValue)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.Qualitative)//定性类型
                    {
                        Enum.ConfirmResult value = (dtl.ConfirmResult == "OK" ? Enum.ConfirmResult.OK : Enum.ConfirmResult.UnOK);
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.ConfirmResult, value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.Determine) //确认
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Whether, (YesNo)dtl.Whether.Value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.DataTime)//时间类型
                    {
                        if (dtl.DateStr.IsNotEmpty())
                        {
                            DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Date, Convert.ToDateTime(dtl.DateStr))
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                        }
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.TextType)//文本类型
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.Text, dtl.Text)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.YesNo) //是否存在
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.HaveNot, (YesNo)dtl.HaveNot.Value)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                    else if (dtl.ConfirmType == (int)ConnfirmTypeEnum.TemplatureChoice && dtl.TemplatureChoice > 0)//下拉选类型
                    {
                        DB.Update<ProdConfirmDetail>()
                        .Set(p => p.TemplatureChoice, (CYVIVO.MES.ProduceConfirms.Enum.TemplatureChoice)dtl.TemplatureChoice)
                        .Where(p => p.Id == dtl.DtlId && p.ProduceConfirmId == produceConfirm.ID)
                        .Execute();
                    }
                }
            }
            // Reaching this line means no exception occurred, which covers every operateType
            // value, including unrecognised ones.
            return true;
        }
        /// <summary>
        /// 根据Id获取确认清单
        /// </summary>
        /// <param name="produceConfirmId">首件三方确认清单Id</param>
        /// <returns> 首件三方确认清单</returns>
        public virtual ProduceConfirm GetProduceConfirmById(double produceConfirmId)
        {
            // Returns null when no header has this id. Otherwise view properties are loaded
            // eagerly.
            ProduceConfirm produceConfirm = Query<ProduceConfirm>().Where(p => p.Id == produceConfirmId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return produceConfirm;
        }

        /// <summary>
        /// 生产确认清单明细的常用功能——一键ok
        /// </summary>
        /// <param name="prodConfirmDetails">首件三方确认清单明细</param>
        public virtual void OneKeyOk(EntityList<ProdConfirmDetail> prodConfirmDetails)
        {
            //暂时只处理只包含一条明细的
            ProdConfirmDetail prodConfirmDetail = prodConfirmDetails.FirstOrDefault();
            // An empty detail list is rejected before any lookup.
            if (prodConfirmDetail == null)
                throw new ValidationException("【确认项目】为空".L10N());
            // The parent header, and with it the state check, is taken from the first detail only.
            ProduceConfirm produceConfirm = RF.GetById<ProduceConfirm>(prodConfirmDetail.ProduceConfirmId);
            if (produceConfirm == null)
                throw new ValidationException("未找到Id是【{0}】的【首件三方确认】".L10nFormat(prodConfirmDetail.ProduceConfirmId));
            // One-key OK is allowed only while the sheet is New or Confirming. A completed sheet
            // is rejected with its number and state in the message.
            if (produceConfirm.ConfirmState != CYVIVO.MES.ProduceConfirms.Enum.ProConfirmState.New && produceConfirm.ConfirmState != CYVIVO.MES.ProduceConfirms.Enum.ProConfirmState.Confirming)
                throw new ValidationException("【首件三方确认】【{0}】是【{1}】状态，不能一键合格".L10nFormat(produceConfirm.No, produceConfirm.ConfirmState));
            // The detail save and the header state change run in one "MES" transaction.
            // scope.Complete() at the end marks the work for commit, and an exception before it
            // skips that call.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (ProdConfirmDetail dtl in prodConfirmDetails)
                {
                    // Only the three types that have a natural "pass" value are filled: Determine
                    // gets Whether Yes, Qualitative gets result OK, and YesNo gets HaveNot Yes.
                    // Value, text, date and choice details keep whatever they held.
                    if (dtl.ConfirmType == ConnfirmTypeEnum.Determine)
                    {
                        dtl.Whether = CYVIVO.YesNo.Yes;
                    }
                    else if (dtl.ConfirmType == ConnfirmTypeEnum.Qualitative)
                    {
                        dtl.ConfirmResult = CYVIVO.MES.ProduceConfirms.Enum.ConfirmResult.OK;
                    }
                    else if (dtl.ConfirmType == ConnfirmTypeEnum.YesNo)
                    {
                        dtl.HaveNot = CYVIVO.YesNo.Yes;
                    }
                }
                // The modified detail entities are saved as a list, then the header is moved to
                // Confirming rather than Completion, so a separate Confirm call is still needed.
                RF.Save(prodConfirmDetails);
                //改变单据状态
                DB.Update<ProduceConfirm>()
                    .Set(p => p.ConfirmState, CYVIVO.MES.ProduceConfirms.Enum.ProConfirmState.Confirming)
                    .Where(p => p.Id == produceConfirm.Id)
                    .Execute();
                // Reached only when the save and the update both succeeded.
                scope.Complete();
            }
        }
        /// <summary>
        /// 确认的物料是否已经生成首件三方确认单
        /// </summary>
        /// <param name="prodNoteId">通知单Id</param>
        /// <returns>bool 是/否</returns>
        public virtual bool IsExistProduceConfirm(double prodNoteId)
        {
            // Any header for the note counts, whatever its enterprise or process.
            return Query<ProduceConfirm>().Where(p => p.ProductionNoteId == prodNoteId).Count() > 0 ? true : false;
        }
        /// <summary>
        /// 根据条件确认是否已经生成首件三方确认单
        /// </summary>
        /// <param name="prodNoteId">通知单Id</param>
        /// <returns>首件三方确认单</returns>
        public virtual ProduceConfirm GetProduceConfirm(double prodNoteId, ConfirmEnterpriseEnum confirmEnterprise)
        {
            // Null when the note has no header for that enterprise. Otherwise the first match is
            // returned with view properties.
            return Query<ProduceConfirm>().Where(p => p.ProductionNoteId == prodNoteId && p.ConfirmEnterprise == confirmEnterprise).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 验证：所有首检是否确认完成
        /// </summary>
        /// <param name="noteId">通知单Id</param>
        /// <param name="processId">工序Id</param>
        /// <returns>否/是</returns>
        public virtual bool IsAllConfirm(double noteId, double processId)
        {
            // The note's CutType can replace the caller's processId. For NetCut the process named
            // "裁切" is used, for SChang the process named "超市草", and for any other cut type the
            // given processId stands. The lookup is by name across all processes and takes the
            // first match.
            var note = RF.GetById<ProductionNote>(noteId, new EagerLoadOptions().LoadWithViewProperty());
            //如果裁切类型为“网眼裁 超市草裁切” 则查询相应草工序的首件三方确认
            if (note.CutType == CutType.NetCut)
            {
                //获取工序，获取 裁切 工序
                Process process = Query<Process>().Where(p => p.Name == "裁切").FirstOrDefault();
                // A missing process row is reported as a validation error instead of falling back
                // to the caller's process.
                if (process == null)
                    throw new ValidationException("数据异常，工单找不到[裁切]工序。");
                // From here on, the substituted process id is used for the header query.
                processId = process.Id;
            }
            else if (note.CutType == CutType.SChang)
            {
                //获取工序，获取 超市草 工序
                Process process = Query<Process>().Where(p => p.Name == "超市草").FirstOrDefault();
                if (process == null)
                    throw new ValidationException("数据异常，工单找不到[超市草]工序。");
                processId = process.Id;
            }
            // Only the state column is selected, which is all the completeness test below reads.
            EntityList<ProduceConfirm> prodConfirmCheck = Query<ProduceConfirm>()
                        .Where(p => p.ProductionNoteId == noteId && p.ProcessId == processId)
                        .Select(p => p.ConfirmState)
                        .ToList();
            // Without this check, All on an empty list would return true, and a note with no
            // sheets would pass as fully confirmed.
            if (prodConfirmCheck.Count == 0)
                throw new ValidationException("当前通知单、工序没有首件三方确认数据，请检查".L10N());
            // True only when every matching header is Completion. Three headers with one still
            // Confirming give false.
            return prodConfirmCheck.All(p => p.ConfirmState == CYVIVO.MES.ProduceConfirms.Enum.ProConfirmState.Completion);
        }
        /// <summary>
        /// 生成首件三方确认单
        /// </summary>
        /// <param name="prodNoteId">通知单Id</param>
        public virtual void GenerateProduceConfirm(double prodNoteId)
        {
            // An unknown note id returns silently without creating anything.
            ProductionNote prodNote = RF.GetById<ProductionNote>(prodNoteId);
            if (prodNote == null)
                return;
            // The silk work-order link is optional. Without it, the headers get a null
            // WorkOrderId.
            SilkWOProdNote silk = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNote.Id).FirstOrDefault();

            //查询该工序的产前准备单设置， 确认工序_第三方来源
            EntityList<PrenatalPrepara> PrenatalPreparas = Query<PrenatalPrepara>().Where(p => p.ProcessId == prodNote.ProcessId).ToList();
            // This check fails before anything is saved, so a process with no preparation rows
            // gets no sheets.
            if (PrenatalPreparas.Count == 0)
                throw new ValidationException("生成首件三方确认单失败，当前工序没有产前准备清单数据。".L10N());
            //第三方来源枚举值集合
            List<ConfirmEnterpriseEnum> confirmEnterpriseEnums = new List<ConfirmEnterpriseEnum>();
            // Preparation rows are grouped by confirming enterprise. Five rows, three for
            // enterprise A and two for B, give two headers, with three and two details
            // respectively.
            var list = PrenatalPreparas.ToLookup(p => p.ConfirmEnterprise);
            EntityList<ProduceConfirm> produceConfirms = new EntityList<ProduceConfirm>();
            foreach (var prenatalPreparas in list)
            {
                confirmEnterpriseEnums.Add(prenatalPreparas.Key);
                // Each header draws its own number from the shared numbering service and copies
                // the note's process and machine.
                ProduceConfirm produceConfirm = new ProduceConfirm()
                {
                    No = GetService<CommonController>().GetNo<ProduceConfirm>("生产确认清单编号"),
                    ProductionNoteId = prodNoteId,
                    ProcessId = prodNote.ProcessId.Value,
                    MachineId = prodNote.MachineId,
                    ConfirmEnterprise = prenatalPreparas.Key,
                    WorkOrderId = silk?.WorkOrderId
                };
                foreach (var preparas in prenatalPreparas)
                {
                    // Each preparation row becomes one detail with its type, project and standard.
                    // Result fields stay empty until a later confirmation fills them.
                    ProdConfirmDetail confirmDetail = new ProdConfirmDetail()
                    {
                        ConfirmType = preparas.ConfirmType,
                        ConfirmProject = preparas.ConfirmProject,
                        Standard = preparas.Standard
                    };
                    produceConfirm.ProdConfirmDetailList.Add(confirmDetail);
                }
                // The enterprise list and the header list grow together, one entry per group.
                produceConfirms.Add(produceConfirm);
            }
            // All headers are saved in one call before the andon notice, so the notice can quote
            // the generated numbers.
            RF.Save(produceConfirms);
            //过站在状态保存成功后(当作一个事务)   并且与公共模块交互的过程要有容错
            string codeValue = "草丝首件确认";
            // Any exception from the andon call is swallowed, so a notification failure never
            // undoes the sheets already saved.
            try
            {
                // The notice receives the note id, the enterprises and the header numbers joined
                // by commas, for example "A1,A2" for two headers.
                GetService<IAndonManage>().SupGrassCreateAndon(prodNoteId, typeof(SilkWOProdNote), confirmEnterpriseEnums, codeValue, codeValue, string.Join(",", produceConfirms.Select(p => p.No)));
            }
            catch
            {

            }
        }
        /// <summary>
        /// 根据确认清单ID查询
        /// </summary>
        /// <param name="produceConfirmId">确认清单ID</param>
        public virtual EntityList<ProdConfirmDetail> GetProdConfirmDetails(double produceConfirmId, PagingInfo paging, List<OrderInfo> sort)
        {
            // Details of one header, in the caller's sort order and paging, with view properties
            // loaded.
            EntityList<ProdConfirmDetail> prodConfirmDetails = Query<ProdConfirmDetail>().Where(p => p.ProduceConfirmId == produceConfirmId).OrderBy(sort).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
            return prodConfirmDetails;
        }
        /// <summary>
        /// 根据通知单Id和工序Id检索JOB检索首件三方确认
        /// </summary>
        /// <param name="noteId">通知单Id</param>
        /// <param name="processId">工序Id</param>
        /// <param name="paging">分页</param>
        /// <param name="sort">规则</param>
        /// <returns>EntityList<ProdConfirmDetail>JOB</returns>
        public virtual EntityList<ProdConfirmDetail> GetProdConfirmDetails(double noteId, double processId, PagingInfo paging, List<OrderInfo> sort)
        {
            // This filter goes through the parent header, so it returns the details of every sheet
            // for that note and process, across all enterprises.
            EntityList<ProdConfirmDetail> prodCofirmDetails = Query<ProdConfirmDetail>().Where(p => p.ProduceConfirm.ProductionNoteId == noteId && p.ProduceConfirm.ProcessId == processId).OrderBy(sort).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
            return prodCofirmDetails;
        }
        public virtual EntityList<ProdConfirmDetail> GetProdConfirmDetailsByMachineId(double noteId, double processId, double machineId, PagingInfo paging, List<OrderInfo> sort)
        {
            // The base filter is the same as in the overload above, matching on the parent's note
            // and process.
            IEntityQueryer<ProdConfirmDetail> prodConfirmDetailQuery = Query<ProdConfirmDetail>().Where(p => p.ProduceConfirm.ProductionNoteId == noteId && p.ProduceConfirm.ProcessId == processId);
            // Only a machineId of zero or more reaches the machine condition. A negative value
            // skips it.
            if (machineId >= 0)
            {
                prodConfirmDetailQuery.Where(p => p.ProduceConfirm.MachineId == machineId);
            }
            EntityList<ProdConfirmDetail> prodCofirmDetails = prodConfirmDetailQuery.OrderBy(sort).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
            return prodCofirmDetails;
        }
        /// <summary>
        /// 通过Id检索首件确认清单
        /// </summary>
        /// <param name="Id">首件三方确认清单Id</param>
        /// <param name="paging">分页信息</param>
        /// <returns> 首件三方确认清单</returns>
        public virtual EntityList<ProdConfirmDetail> GetProdConfirmDetail(double Id, PagingInfo paging)
        {
            // This ordering is fixed by confirm project instead of taking a caller-supplied sort.
            EntityList<ProdConfirmDetail> prodConfirmDetails = Query<ProdConfirmDetail>().Where(p => p.ProduceConfirmId == Id).OrderBy(p => p.ConfirmProject).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
            return prodConfirmDetails;
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="id">确认清单ID</param>
        /// <returns>是否超市草</returns>
        public virtual bool Confirm(double id)
        {
            // The UpdateDate write comes first inside the transaction, so the row is written
            // before its state is read. Another Confirm, CancelConfirm or SaveProdConfirm on the
            // same id begins with the same write, and that is what the existing lock comment
            // relies on.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ProduceConfirm>().Where(p => p.Id == id).Set(p => p.UpdateDate, DateTime.Now).Execute();//并发锁
                ProduceConfirm confirm = RF.GetById<ProduceConfirm>(id);
                // A qualitative detail counts as unfilled when ConfirmResult, Date, Whether,
                // HaveNot and TemplatureChoice are all null, and either ConfirmValue is null or
                // Text is null or empty. A qualitative row that has only Text filled still counts,
                // because its ConfirmValue is null.
                bool isNewResult = Query<ProdConfirmDetail>().Where(p => p.ProduceConfirmId == id && p.ConfirmResult == null && (p.ConfirmValue == null || (p.Text == ""||p.Text==null))  && p.Date == null && p.Whether == null && p.HaveNot == null && p.TemplatureChoice == null && p.ConfirmType ==ConnfirmTypeEnum.Qualitative).Count() > 0;
                // A New or already completed sheet cannot be confirmed, which in practice means it
                // must be in Confirming first, for example through OneKeyOk or SaveProdConfirm.
                if (confirm.ConfirmState == Enum.ProConfirmState.Completion || confirm.ConfirmState == Enum.ProConfirmState.New)
                    throw new ValidationException("当前首件三方确认单为[{0}]状态，不能提交确认，请刷新界面重新操作。".L10nFormat(confirm.ConfirmState.ToLabel()));
                if (isNewResult)
                    throw new ValidationException("当前首件三方确认单存在未填写的数据，请补充完整后再重新操作。".L10nFormat(confirm.ConfirmState.ToLabel()));
                // The confirm date comes from the database clock, as in UpdateProduceConfirm.
                DateTime dateTime = RF.Find<ProduceConfirm>().GetDbTime();
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Completion)
                .Set(p => p.ComfirmById, AppRuntime.IdentityId)
                .Set(p => p.ComfirmDate, dateTime)
                .Where(p => p.Id == id)
                .Execute();
                // Commit happens before returning, and the return value uses the header loaded
                // earlier in this call.
                scope.Complete();
                // Tells the caller whether the sheet's cut-type category is SupMarket, so it can
                // follow up for that category.
                return confirm.CutTypeCategory == CutTypeCategory.SupMarket;
            }
        }
        /// <summary>
        /// 取消确认
        /// </summary>
        /// <param name="id">确认清单ID</param>
        public virtual void CancelConfirm(double id)
        {
            // The same write-first lock pattern as Confirm guards the state check that follows.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ProduceConfirm>().Where(p => p.Id == id).Set(p => p.UpdateDate, DateTime.Now).Execute();//并发锁
                ProduceConfirm confirm = RF.GetById<ProduceConfirm>(id);
                // Only a completed sheet can be cancelled.
                if (confirm.ConfirmState != Enum.ProConfirmState.Completion)
                    throw new ValidationException("当前首件三方确认单为[{0}]状态，不能取消确认，请刷新界面重新操作。".L10nFormat(confirm.ConfirmState.ToLabel()));
                // Typed nulls let Set clear both the confirmer and the confirm date, so the sheet
                // returns to a Confirming state with no confirmer.
                double? confirmById = null;
                DateTime? confirmDate = null;
                DB.Update<ProduceConfirm>()
                .Set(p => p.ConfirmState, Enum.ProConfirmState.Confirming)
                .Set(p => p.ComfirmById, confirmById)
                .Set(p => p.ComfirmDate, confirmDate)
                .Where(p => p.Id == id)
                .Execute();
                scope.Complete();
            }
        }
        /// <summary>
        /// 保存草丝首件确认
        /// </summary>
        /// <param name="produceConfirm">确认清单</param>
        public virtual void SaveProdConfirm(ProduceConfirm produceConfirm)
        {
            // Locks the row the same way, then refuses to save over a completed sheet.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ProduceConfirm>().Where(p => p.Id == produceConfirm.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();//并发锁
                ProduceConfirm confirm = RF.GetById<ProduceConfirm>(produceConfirm.Id);
                // The check reads the stored state, not the state on the passed entity.
                if (confirm.ConfirmState == Enum.ProConfirmState.Completion)
                    throw new ValidationException("当前首件三方确认单为[{0}]状态，不能提交保存，请刷新界面重新操作。".L10nFormat(confirm.ConfirmState.ToLabel()));
                // Whatever state the caller sent is overwritten with Confirming before the passed
                // entity is saved.
                produceConfirm.ConfirmState = Enum.ProConfirmState.Confirming;
                RF.Save(produceConfirm);
                scope.Complete();
            }
        }

        #region 温度选择
        /// <summary>
        /// 获取温度选择列表
        /// </summary>
        public virtual EntityList<TemplatureChoiceInfo> GetTemplatureChoiceInfoList(string upperLevel,PagingInfo page,string keyword = null)
        {
            // This variant of the PDA list adds the two line-spacing captions, a keyword filter
            // and in-memory paging.
            EntityList<TemplatureChoiceInfo> templatureChoices = new EntityList<TemplatureChoiceInfo>();
            TemplatureChoiceInfo tempinfo = new TemplatureChoiceInfo();

            List<EnumViewModel> models = CYVIVO.Utils.EnumViewModel.GetByEnumType(typeof(CYVIVO.MES.ProduceConfirms.Enum.TemplatureChoice));
            switch (upperLevel)
            {
                case "上风箱":
                    models = FilterEnum("UpperAirBox", models);
                    break;
                case "下风箱":
                    models = FilterEnum("LowerAirBox", models);
                    break;
                case "上烘箱":
                    models = FilterEnum("UpperOven", models);
                    break;
                case "下烘箱":
                    models = FilterEnum("LowerOven", models);
                    break;
                case "底布型号":
                    models = FilterEnum("BaseCloth", models);
                    break;
                // Both line-spacing captions, measured and designed, draw from the same LineSpace
                // category.
                case "行距(实测)":
                    models = FilterEnum("LineSpace", models);
                    break;
                case "行距(设计)":
                    models = FilterEnum("LineSpace", models);
                    break;
            }

            // With a page, the keyword filter and paging apply. Without one, the keyword is
            // ignored and every filtered member is returned.
            if (page != null)
            {
                List<TemplatureChoiceInfo> queryEnmu = null;
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    // The keyword matches either the label or the text form of EnumValue, using a
                    // case-sensitive substring test.
                    queryEnmu = models.Where(p => p.Label.Contains(keyword) || p.EnumValue.ToString().Contains(keyword)).Select(p => new TemplatureChoiceInfo
                    {
                        Id = Convert.ToInt32(p.EnumValue).ToString(),
                        Value = p.Label
                    }).ToList();
                }
                else
                {
                    queryEnmu = models.Select(p => new TemplatureChoiceInfo
                    {
                        Id = Convert.ToInt32(p.EnumValue).ToString(),
                        Value = p.Label
                    }).ToList();
                }
                // For example, page 3 with size 10 skips 20 entries and takes entries 21 to 30.
                List<TemplatureChoiceInfo> pagingEnmu = queryEnmu.Skip((page.PageNumber - 1) * page.PageSize).Take(page.PageSize).ToList();
                templatureChoices.AddRange(pagingEnmu);
                // The total is the filtered count before paging. With 23 matches and size 10, page
                // 3 holds 3 items while the total stays 23.
                templatureChoices.SetTotalCount(queryEnmu.Count);
            }
            else
            {
                foreach (EnumViewModel enumViewModel in models)
                {
                    tempinfo = new TemplatureChoiceInfo
                    {
                        Id = Convert.ToInt32(enumViewModel.EnumValue).ToString(),
                        Value = enumViewModel.Label
                    };
                    templatureChoices.Add(tempinfo);
                }
            }

            // Each Id is again the integer enum value as a string.
            return templatureChoices;
        }

        /// <summary>
        /// 策略模式筛选相应的枚举值
        /// </summary>
        /// <param name="FilterCategoery">筛选方式</param>
        /// <param name="models">枚举值集合</param>
        /// <returns></returns>
        private List<EnumViewModel> FilterEnum(string FilterCategoery, List<EnumViewModel> models)
        {
            // A null or empty category returns the list unchanged.
            if (!string.IsNullOrEmpty(FilterCategoery))
            {
                // When AppRuntime.InvOrg is 1610, the two oven categories are cut down further to
                // the labels in fixed lists. The match is exact, so a label with any other spacing
                // or digits is dropped.
                if (AppRuntime.InvOrg == 1610) { 
                    //CC部对应的上下烘箱
                    if (FilterCategoery == "UpperOven")
                    {
                        List<string> LabelList = new List<string> {
                        "115,115,120,125,135,135,135,130,120,110",
                        "115,115,125,140,140,140,135,130,120,115",
                        "120,120,125,130,135,135,130,130,120,110",
                        "105,110,115,115,115,115,115,110,105,100",
                        "90,90,95,100,100,100,100,95,90,90"};
                        // A member must belong to the category and have its label in the list.
                        models = models.Where(p => FilterCategoery == p.Category && LabelList.Contains(p.Label)).ToList();
                    }
                    else if (FilterCategoery == "LowerOven")
                    {
                        List<string> LabelList = new List<string> {
                            "80,80,80,80,80",
                            "60,60,60,60,60",
                            "45,45,45,45,45",
                            "无"};
                        // The same category-and-label test is applied to the lower-oven list.
                        models = models.Where(p => FilterCategoery == p.Category && LabelList.Contains(p.Label)).ToList();
                    }
                    else {
                        // Other categories keep every member of that category, in enum order.
                        models = models.Where(p => FilterCategoery == p.Category).ToList();
                    }
                }
                else {
                    // Outside that organisation, oven members are sorted by label as strings,
                    // character by character, so "100,…" comes before "90,…".
                    if (FilterCategoery == "UpperOven" || FilterCategoery == "LowerOven")
                    {
                        models = models.Where(p => FilterCategoery == p.Category).OrderBy(p => p.Label).ToList();
                    }
                    else
                    {
                        // Non-oven categories keep enum order.
                        models = models.Where(p => FilterCategoery == p.Category).ToList();
                    }
                }
            }
            // When a category matches no member, an empty list is returned, and the callers then
            // produce no choices.
            return models;
        }
        #endregion
    }
}
