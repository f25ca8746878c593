/*
 * Manages the per-batch process settings of a production note. These are versioned
 * ProductBatchCraft records, each holding a list of ProductBatchPara equipment parameters and
 * pointing at a StandardCraftCard. InitDetailsByStd seeds parameters from a standard card, and
 * GetStandardCraftCardList picks candidate cards from the note's process name. Save,
 * UpdateProductBatchPara and SavedProductBatchCraft persist edits and derive two speed ratios.
 * ReviewProductBatchCraft submits a batch craft: it builds a to-be-audited standard card one
 * version above the highest of its code and a new current batch craft version, and marks the old
 * one as history. NeedApproval is the shared state: review sets it to 是 and blocks a second
 * submission, while Save and UpdateProductBatchPara reset it to 否.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.StandardCraftCards.Enum;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.Fixtures;
using CYVIVO.MES.ProductionNotes.Silks;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductBatchCraftController : DomainController
    {
        /// <summary>
        /// Submits a batch craft for review by turning its parameters into a new standard card
        /// version and rolling the batch craft forward one version. Every check runs before
        /// anything is built, so a failed check writes nothing.
        /// </summary>
        public virtual void ReviewProductBatchCraft(double id)
        {
            ProductBatchCraft productBatchCraft = this.Query<ProductBatchCraft>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productBatchCraft == null)
            {
                throw new ValidationException("没有找到Id为[{0}]的批次工艺".L10nFormat(id));
            }
            // A batch craft already flagged 是 has been submitted. It can be submitted again only
            // after Save or UpdateProductBatchPara reset the flag to 否.
            if (productBatchCraft.NeedApproval == YesNo.是)
            {
                throw new ValidationException("当前版本已送审，不允许重复送审！".L10N());
            }

            if (!productBatchCraft.StCraftCardId.HasValue)
            {
                throw new ValidationException("工艺卡不能为空！".L10N());
            }

            StandardCraftCard sCard = this.Query<StandardCraftCard>().Where(p => p.Id == productBatchCraft.StCraftCardId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (sCard == null)
            {
                throw new ValidationException("没有找到Id为[{0}]的标准工艺卡".L10nFormat(productBatchCraft.StCraftCardId));
            }
            string standardCraftCardCode = sCard.Code;
            // All versions sharing the selected card's code. They are used both to block
            // overlapping reviews and to find the next version number.
            EntityList<StandardCraftCard> standardCraftCardList = this.Query<StandardCraftCard>().Where(p => p.Code == standardCraftCardCode).ToList();
            // Any other version of the same code still in Audit or ToBeAudit state counts as an
            // unfinished review. The selected card itself is excluded, so its own state never
            // blocks the submission.
            List<StandardCraftCard> noAuditCardList =
                standardCraftCardList.Where(p => p.Id != productBatchCraft.StCraftCardId
                && (p.State == CraftCardState.Audit || p.State == CraftCardState.ToBeAudit)).ToList();
            if (noAuditCardList.Count > 0){
                throw new ValidationException("当前工艺卡存在未审核完的版本，不允许送审！".L10N());
            }
            // The maximum is taken over every version of the code, not just the selected one. For
            // example, versions 1, 2 and 5 with version 2 selected give a new card at version 6.
            // The list cannot be empty here because it contains sCard, which has this code.
            decimal version = standardCraftCardList.Max(p => p.Version);
            StandardCraftCard newCard = new StandardCraftCard();
            newCard.GenerateId();
            newCard.Code = standardCraftCardCode;
            newCard.Name = sCard.Name;
            newCard.Version = version + 1;
            newCard.State = CraftCardState.ToBeAudit;
            newCard.IsHistoryVer = false;
            newCard.ResourceId = sCard.ResourceId;
            newCard.Resource = sCard.Resource;
            newCard.ProcessId = sCard.ProcessId;
            newCard.Process = sCard.Process;
            newCard.Remark = sCard.Remark;
            // Card items (ItemId and SpinPlateId) are carried over unchanged from the existing
            // standard card.
            foreach (var item in sCard.CardItemList)
            {
                CraftCardItem cardItem = new CraftCardItem();
                cardItem.CraftCardId = newCard.Id;
                cardItem.ItemId = item.ItemId;
                cardItem.SpinPlateId = item.SpinPlateId;
                newCard.CardItemList.Add(cardItem);
            }
            // Equipment parameters come from the batch craft under review, not from the standard
            // card. The edited batch values therefore become the new card's parameters.
            foreach (var item in productBatchCraft.ProductBatchParatList)
            {
                CraftCardEquPara equPara = new CraftCardEquPara();
                equPara.CraftCardId = newCard.Id;
                equPara.EquipAccountId = item.EquipAccountId;
                equPara.PararCode = item.PararCode;
                equPara.ParaName = item.ParaName;
                equPara.Color = item.Color;
                equPara.SpinPlateId = item.SpinPlateId;
                equPara.SpinPlate = item.SpinPlate;
                equPara.UnitId = item.UnitId;
                equPara.Unit = item.Unit;
                equPara.StandardValue = item.StandardValue;
                equPara.Tolerance = item.Tolerance;
                equPara.ParaRange = item.ParaRange;
                equPara.LimitUpper = item.LimitUpper;
                equPara.LimitMaxCompare = item.LimitMaxCompare;
                equPara.LimitLower = item.LimitLower;
                equPara.LimitLowCompare = item.LimitLowCompare;
                equPara.Remark = item.Remark;
                newCard.CardEquipParaList.Add(equPara);
            }
            // The submitted record keeps NeedApproval 是 and becomes history further down, while
            // the new current version starts at 否.
            productBatchCraft.NeedApproval = YesNo.是;
            ProductBatchCraft newEntity = new ProductBatchCraft();
            newEntity.GenerateId();
            // For example, CraftVersion 3 yields a new record at version 4. The new record still
            // refers to the same StCraftCardId, not to newCard.
            newEntity.CraftVersion = productBatchCraft.CraftVersion + 1;
            newEntity.IsHistoryVer = false;
            newEntity.StCraftCardId = productBatchCraft.StCraftCardId;
            newEntity.StCraftCard = productBatchCraft.StCraftCard;
            newEntity.NeedApproval = YesNo.否;
            newEntity.ProductionNoteId = productBatchCraft.ProductionNoteId;
            newEntity.ProductionNote = productBatchCraft.ProductionNote;
            newEntity.PersistenceStatus = PersistenceStatus.New;
            // Each parameter is copied field by field under a freshly generated id into the new
            // version's list.
            foreach (var item in productBatchCraft.ProductBatchParatList)
            {
                ProductBatchPara productBatchPara = new ProductBatchPara();
                productBatchPara.GenerateId();
                productBatchPara.ProductBatchCraftId = productBatchCraft.Id;
                productBatchPara.EquipAccountId = item.EquipAccountId;
                productBatchPara.PararCode = item.PararCode;
                productBatchPara.ParaName = item.ParaName;
                productBatchPara.Color = item.Color;
                productBatchPara.SpinPlateId = item.SpinPlateId;
                productBatchPara.SpinPlate = item.SpinPlate;
                productBatchPara.UnitId = item.UnitId;
                productBatchPara.Unit = item.Unit;
                productBatchPara.StandardValue = item.StandardValue;
                productBatchPara.Tolerance = item.Tolerance;
                productBatchPara.ParaRange = item.ParaRange;
                productBatchPara.LimitUpper = item.LimitUpper;
                productBatchPara.LimitMaxCompare = item.LimitMaxCompare;
                productBatchPara.LimitLower = item.LimitLower;
                productBatchPara.LimitLowCompare = item.LimitLowCompare;
                productBatchPara.Remark = item.Remark;
                newEntity.ProductBatchParatList.Add(productBatchPara);
            }
            productBatchCraft.IsHistoryVer = true;

            // All three saves share one transaction on the "master" connection. Either the new
            // batch version, the history flag on the old one and the new card are all stored, or
            // none is.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("master", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(newEntity);
                RepositoryFactory.Save(productBatchCraft);
                RepositoryFactory.Save(newCard);
                transactionScope.Complete();
            }
        }
        /// <summary>
        /// 根据工艺卡参数初始化生产批次工艺参数
        /// </summary>
        /// <param name="stCraftCardId">标准工艺卡Id</param>
        /// <param name="productBatchCraftId">生产批次工艺Id</param>
        /// <returns></returns>
        public virtual EntityList<ProductBatchPara> InitDetailsByStd(double stCraftCardId, double productBatchCraftId)
        {
            // Returns unsaved parameter objects with new ids, tied to productBatchCraftId. An
            // unknown card, or one without parameters, gives an empty list. Unlike the copies in
            // ReviewProductBatchCraft and Save, this one also fills EquipAccountName and
            // EquipAccountCode.
            EntityList<CraftCardEquPara> craftCardEquParaList = this.Query<CraftCardEquPara>().Where(p => p.CraftCardId == stCraftCardId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            EntityList<ProductBatchPara> productBatchParaList = new EntityList<ProductBatchPara>();
            foreach (var equPara in craftCardEquParaList)
            {
                ProductBatchPara productBatchPara = new ProductBatchPara();
                productBatchPara.GenerateId();
                productBatchPara.ProductBatchCraftId = productBatchCraftId;
                productBatchPara.EquipAccountId = equPara.EquipAccountId;
                productBatchPara.EquipAccountName = equPara.EquipAccountName;
                productBatchPara.EquipAccountCode = equPara.EquipAccountCode;
                productBatchPara.PararCode = equPara.PararCode;
                productBatchPara.ParaName = equPara.ParaName;
                productBatchPara.Color = equPara.Color;
                productBatchPara.SpinPlateId = equPara.SpinPlateId;
                productBatchPara.SpinPlate = equPara.SpinPlate;
                productBatchPara.UnitId = equPara.UnitId;
                productBatchPara.Unit = equPara.Unit;
                productBatchPara.StandardValue = equPara.StandardValue;
                productBatchPara.Tolerance = equPara.Tolerance;
                productBatchPara.ParaRange = equPara.ParaRange;
                productBatchPara.LimitUpper = equPara.LimitUpper;
                productBatchPara.LimitMaxCompare = equPara.LimitMaxCompare;
                productBatchPara.LimitLower = equPara.LimitLower;
                productBatchPara.LimitLowCompare = equPara.LimitLowCompare;
                productBatchPara.Remark = equPara.Remark;
                productBatchParaList.Add(productBatchPara);
            }
            return productBatchParaList;
        }

        /// <summary>
        /// Returns candidate standard cards for a production note. When the note exists, the search
        /// depends on its ProcessName. When no note has that id, a general keyword search is used
        /// instead.
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardList(double productionNoteId, string keyword, PagingInfo info)
        {
            EntityList<StandardCraftCard> standardCraftCardList = new EntityList<StandardCraftCard>();
            ProductionNote productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote != null)
            {
                string processName = productionNote.ProcessName;
                List<string> colorMaster = new List<string>() { "色母", "母粒", "废丝造粒" };
                List<string> wireDraw = new List<string>() { "拉丝", "曲丝" };
                List<string> twist = new List<string>() { "加捻", "环锭", "网丝" };
                // An empty ProcessName, or one that matches none of the branches below, leaves the
                // returned list empty.
                if (!processName.IsNullOrEmpty())
                {
                    // List.Contains compares whole strings, so a process name that merely includes
                    // one of these words does not match. The order of the checks decides which
                    // lookup wins when several could apply.
                    if (colorMaster.Contains(processName))  //色母
                    {
                        standardCraftCardList = GetStandardCraftCardsByColorMaster(productionNote, info, keyword);
                    }
                    else if (wireDraw.Contains(processName))//拉丝
                    {
                        standardCraftCardList = GetStandardCraftCardsByWireDraw(productionNote, info, keyword);
                    }
                    else if (twist.Contains(processName) || processName.ToUpper().Contains("KDK"))//加捻
                    {
                        standardCraftCardList = GetStandardCraftCardsByTwisting(productionNote, info, keyword);
                    }
                    else if (processName.Contains("背胶"))
                    {
                        standardCraftCardList = GetStandardCraftCardsByAdhesiveBack(productionNote, info, keyword);
                    }
                }
            }
            else
            {
                // Without a note, the fallback returns every non-history, audited card whose code
                // or name matches the keyword, paged by info.
                standardCraftCardList = this.Query<StandardCraftCard>()
                             .Where(a => a.IsHistoryVer == false && a.State == CraftCardState.Audited)
                            .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"))
                            .ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            }


            return standardCraftCardList;
        }
        /// <summary>
        /// Lists current audited cards for a twisting process, highest version first and paged by
        /// info. A note missing either ProcessId or MachineId yields an empty list without
        /// querying.
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardsByTwisting(ProductionNote productionNote, PagingInfo info, string keyword)
        {
            EntityList<StandardCraftCard> standardCraftCardList = new EntityList<StandardCraftCard>();
            double processId = -1;
            double resourceId = -1;
            if (productionNote.ProcessId.HasValue && productionNote.MachineId.HasValue)
            {
                processId = productionNote.ProcessId.Value;
                resourceId = productionNote.MachineId.Value;
                // The base filter keeps non-history, Audited cards and, when a keyword is given,
                // those whose code or name matches it.
                var query =  this.Query<StandardCraftCard>().Where(a => a.IsHistoryVer == false && a.State == CraftCardState.Audited)
                            .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));
                if (productionNote.ProcessId.HasValue)
                {
                    query.Where(p=>p.ProcessId == productionNote.ProcessId.Value);
                }
                if (productionNote.MachineId.HasValue)
                {
                    query.Where(p => p.ResourceId == productionNote.MachineId.Value);
                }
                standardCraftCardList = query.OrderByDescending(p => p.Version)
                                            .ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            }
            return standardCraftCardList;
        }
        /// <summary>
        /// Returns the parameters of one batch craft ordered by PararCode. An unknown id gives an
        /// empty list.
        /// </summary>
        public virtual EntityList<ProductBatchPara> GetProductBatchParas(double productBatchCraftId)
        {
            return this.Query<ProductBatchPara>().Where(p => p.ProductBatchCraftId == productBatchCraftId)
                .OrderBy(p => p.PararCode)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Saves an edited batch craft. If the incoming entity is a history version, the stored
        /// record stays and a new current version is built from the incoming data. Otherwise the
        /// entity is saved in place with its approval flag cleared.
        /// </summary>
        public virtual void Save(ProductBatchCraft productBatchCraft)
        {
            var option = new EagerLoadOptions();
            // The parameter list is eager-loaded along with the view properties of the stored
            // record.
            option.LoadWith(ProductBatchCraft.ProductBatchParatListProperty);
            var target = this.Query<ProductBatchCraft>().Where(p => p.Id == productBatchCraft.Id).FirstOrDefault(option.LoadWithViewProperty());
            // The transaction runs on the "MES" connection and commits only when Complete is
            // reached. A validation exception thrown inside leaves it uncommitted.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                if (productBatchCraft.IsHistoryVer)
                {
                    // Upgrading needs the stored record, because that record is the one flagged
                    // and saved as history. The incoming object serves only as the source of
                    // values.
                    if (target == null) throw new ValidationException("数据不存在,无法升级!".L10N());

                    ProductBatchCraft newEntity = new ProductBatchCraft();
                    newEntity.GenerateId();
                    // The new number is based on the incoming CraftVersion, not on the highest
                    // stored one. For example, editing history version 2 creates version 3.
                    newEntity.CraftVersion = productBatchCraft.CraftVersion + 1;
                    newEntity.IsHistoryVer = false;
                    newEntity.StCraftCardId = productBatchCraft.StCraftCardId;
                    newEntity.StCraftCard = productBatchCraft.StCraftCard;
                    newEntity.NeedApproval = YesNo.否;
                    newEntity.ProductionNoteId = productBatchCraft.ProductionNoteId;
                    newEntity.ProductionNote = productBatchCraft.ProductionNote;
                    newEntity.PersistenceStatus = PersistenceStatus.New;
                    // Unlike the copy in ReviewProductBatchCraft, this copy also carries the
                    // EquipAccount reference.
                    foreach (var item in productBatchCraft.ProductBatchParatList)
                    {
                        ProductBatchPara productBatchPara = new ProductBatchPara();
                        productBatchPara.GenerateId();
                        productBatchPara.ProductBatchCraftId = productBatchCraft.Id;
                        productBatchPara.EquipAccountId = item.EquipAccountId;
                        productBatchPara.EquipAccount = item.EquipAccount;
                        productBatchPara.PararCode = item.PararCode;
                        productBatchPara.ParaName = item.ParaName;
                        productBatchPara.Color = item.Color;
                        productBatchPara.SpinPlateId = item.SpinPlateId;
                        productBatchPara.SpinPlate = item.SpinPlate;
                        productBatchPara.UnitId = item.UnitId;
                        productBatchPara.Unit = item.Unit;
                        productBatchPara.StandardValue = item.StandardValue;
                        productBatchPara.Tolerance = item.Tolerance;
                        productBatchPara.ParaRange = item.ParaRange;
                        productBatchPara.LimitUpper = item.LimitUpper;
                        productBatchPara.LimitMaxCompare = item.LimitMaxCompare;
                        productBatchPara.LimitLower = item.LimitLower;
                        productBatchPara.LimitLowCompare = item.LimitLowCompare;
                        productBatchPara.Remark = item.Remark;
                        newEntity.ProductBatchParatList.Add(productBatchPara);
                    }
                    target.IsHistoryVer = true;
                    RepositoryFactory.Save(target);
                    RepositoryFactory.Save(newEntity);
                }
                else
                {
                    // Saving a current version clears NeedApproval, which lets
                    // ReviewProductBatchCraft submit it again.
                    productBatchCraft.NeedApproval = YesNo.否;
                    RepositoryFactory.Save(productBatchCraft);
                }
                
                tran.Complete();
            }
        }
        /// <summary>
        /// 保存后特殊处理 如折伸率
        /// </summary>
        /// <param name="productBatchCraft">批次工艺</param>
        public virtual void SavedProductBatchCraft(ProductBatchCraft productBatchCraft)
        {
            // These speed values are picked up from the parameters by name and stay null when no
            // parameter has that name.
            decimal? speedBefore = null, speedAfter = null,speedAfterPuxi=null; //牵引辊速,牵伸辊速度,冷定型辊
            decimal? qiuShengRate= null,huiSuoRate = null;
            // Reads the stored parameters rather than the passed entity's list, so the method must
            // run after those parameters are saved.
            EntityList<ProductBatchPara> productBatchParaList = this.Query<ProductBatchPara>().Where(p => p.ProductBatchCraftId == productBatchCraft.Id).ToList();
            // Each name is compared with its localized text. If a name appears more than once, the
            // last one in the list wins. The last two names both feed speedAfterPuxi, so whichever
            // comes later in the list overrides the other.
            foreach (var item in productBatchParaList)
            {
                if (item.ParaName == "牵引辊速".L10N())
                {
                    speedBefore = item.StandardValue;
                }
                else if (item.ParaName == "牵伸辊速度".L10N())
                {
                    speedAfter = item.StandardValue;
                }
                else if (item.ParaName == "冷定型辊".L10N())
                {
                    speedAfterPuxi = item.StandardValue;
                }
                else if (item.ParaName == "定型辊".L10N())
                {
                    speedAfterPuxi = item.StandardValue;
                }

            }
            // Ratios are rounded to two decimals with Math.Round's default round-to-even rule. For
            // example, before 100 and after 350 give 3.5. A zero or missing divisor leaves the
            // ratio null.
            if (speedBefore.HasValue && speedAfter.HasValue && speedBefore.Value > 0)
                qiuShengRate = Math.Round(speedAfter.Value / speedBefore.Value, 2);
            // For example, speedAfterPuxi 340 over speedAfter 350 is 0.9714…, which is stored as
            // 0.97.
            if (speedAfterPuxi.HasValue && speedAfter.HasValue && speedAfter.Value > 0)
                huiSuoRate = Math.Round(speedAfterPuxi.Value / speedAfter.Value, 2);
            // This is a direct update, so a ratio that cannot be computed overwrites any earlier
            // stored value with null.
            DB.Update<ProductBatchCraft>()
                .Where(p => p.Id == productBatchCraft.Id)
                .Set(p => p.QianShengRate, qiuShengRate)
                .Set(p => p.HuiSuoRate, huiSuoRate)
                .Execute();
        }
        /// <summary>
        /// Updates the limit fields of one parameter row directly by id, then clears the approval
        /// flag on its parent batch craft.
        /// </summary>
        public virtual void UpdateProductBatchPara(ProductBatchPara productBatchPara)
        {

            // Only these five columns change; any other values in the passed object are ignored.
            DB.Update<ProductBatchPara>()
                .Where(p => p.Id == productBatchPara.Id)
                .Set(p => p.StandardValue, productBatchPara.StandardValue)
                .Set(p => p.LimitUpper, productBatchPara.LimitUpper)
                .Set(p => p.LimitLower, productBatchPara.LimitLower)
                .Set(p => p.Tolerance, productBatchPara.Tolerance)
                .Set(p => p.ParaRange, productBatchPara.ParaRange)
                .Execute();

            // Every parameter edit resets the owning batch craft to 否, so a submitted craft can be
            // submitted again. The two updates run as separate statements in this method.
            DB.Update<ProductBatchCraft>()
                .Where(p => p.Id == productBatchPara.ProductBatchCraftId)
                .Set(p => p.NeedApproval, YesNo.否)
                .Execute();
        }
    }
}
