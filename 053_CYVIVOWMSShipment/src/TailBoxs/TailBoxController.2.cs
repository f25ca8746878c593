using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.TailBoxs;
using CYVIVO.WMS.Shipment.TailBoxs.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.TailBoxs.ViewModels;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.TailBoxs
{
	public class TailBoxController:DomainController
	{
		/// <summary>
		/// Each filter is added only when its criterion is set, so empty criteria return all tail
		/// boxes, paged and ordered as requested.
		/// </summary>
		public virtual EntityList<TailBox> GetTailBoxForCriter(TailBoxCriteria criteria)
		{
			var query = this.Query<TailBox>().As("A0");
			if(!string.IsNullOrEmpty(criteria.No))
			{
			   query.Where(p=>p.No.Contains(criteria.No));
			}
			if(!string.IsNullOrEmpty(criteria.InterPackingPlanNo))
			{
			   query.Where(p=>p.InterPackingPlanNo.Contains(criteria.InterPackingPlanNo));
			}
			if(!string.IsNullOrEmpty(criteria.PackingRequireBillNo))
			{
			   query.Where(p=>p.PackingRequireBill.No.Contains(criteria.PackingRequireBillNo));
			}
			if(!string.IsNullOrEmpty(criteria.CustomerCode))
			{
			   query.Where(p=>p.InterPackingPlan.ShippingNoticePlan.Customer.Code.Contains(criteria.CustomerCode));
			}
			if(!string.IsNullOrEmpty(criteria.CustomerName))
			{
			   query.Where(p=>p.InterPackingPlan.ShippingNoticePlan.Customer.Name.Contains(criteria.CustomerName));
			}
			if(!string.IsNullOrEmpty(criteria.ItemCode))
			{
			   query.Where(p=>p.InterPackingPlan.ShippingNoticePlan.Item.Code.Contains(criteria.ItemCode));
			}
			if(!string.IsNullOrEmpty(criteria.ItemName))
			{
			   query.Where(p=>p.InterPackingPlan.ShippingNoticePlan.Item.Name.Contains(criteria.ItemName));
			}
			if(!string.IsNullOrEmpty(criteria.SpecificationModel))
			{
			   query.Where(p=>p.InterPackingPlan.ShippingNoticePlan.Item.SpecificationModel.Contains(criteria.SpecificationModel));
			}
			if(criteria.HasNotPackQty)
			{
			   query.Where(p=>p.NotPackQty > 0);
			}
			
			// A creator id of 0 or less is treated as no filter.
			if(criteria.CreateById.HasValue && criteria.CreateById > 0)
			{
				query.Where(p=>p.CreateBy == criteria.CreateById.Value);
			}
			if (criteria.CreateDate.BeginValue.HasValue)
				query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
			if (criteria.CreateDate.EndValue.HasValue)
				query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);

			var eagerLoad = new EagerLoadOptions();
			eagerLoad.LoadWithViewProperty();
			
			query.OrderBy(criteria.OrderInfoList);
			return query.ToList(criteria.PagingInfo,eagerLoad);
		}
		/// <summary>
		/// 获取尾箱号，基于当前单据的单号规则生成
		/// </summary>
		public virtual string GetTailBoxNo()
		{
			var Config = ConfigService.GetConfig<TailBoxNoConfigValue>(new TailBoxNoConfig(), typeof(TailBox));
			if (Config?.PackingNoRule == null)
				 throw new ValidationException("未找到尾箱处理单号生成规则,请检查规则配置".L10N());
			// This uses PackingNoRuleId.Value, so the rule id must be set whenever PackingNoRule
			// is.
			var no = this.Resolve<NumberRuleController>().GenerateSegment(Config.PackingNoRuleId.Value,1,null).FirstOrDefault(); 
			return no;
		}
		/// <summary>
		/// 获取尾箱号，基于当前单据的单号规则生成。需要多少个单号就生成多少。
		/// </summary>
		public virtual List<string> GetTailBoxNos(int number)
		{
			var Config = ConfigService.GetConfig<TailBoxNoConfigValue>(new TailBoxNoConfig(), typeof(TailBox));
			if (Config?.PackingNoRule == null)
				throw new ValidationException("未找到尾箱处理单号生成规则,请检查规则配置".L10N());
			var no = this.Resolve<NumberRuleController>().GenerateSegment(Config.PackingNoRuleId.Value, number, null).ToList();
			return no;
		}
		public virtual EntityList<TailBox> GetTailBoxes(List<double> ids)
		{
			// SplitContains runs the Contains query in batches of ids, so a long id list is not
			// sent as a single IN clause.
			return ids.SplitContains(id => Query<TailBox>().Where(p => id.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
		}
		/// <summary>
		/// 删除 尾箱处理单
		/// </summary>
		/// <param name="nos">出货计划中间装箱计划单号集合</param>
		public virtual void DeleteTailBox(List<string> nos)
		{
			// The tail boxes are matched by InterPackingPlanNo, not by their own No. Every tail
			// box of each given plan is marked removed and saved in one call.
			var tailBoxs = nos.SplitContains(noList => Query<TailBox>().Where(p => noList.Contains(p.InterPackingPlanNo)).ToList());
			foreach (var tailBox in tailBoxs)
			{
				tailBox.PersistenceStatus = PersistenceStatus.Removed;
			}
			RepositoryFactory.Save(tailBoxs);
		}
		/// <summary>
		/// 新增纸箱装箱
		/// </summary>
		public virtual void NewAddCartonToRequireBill(SelectCartonPackSpecViewModel model)
		{
			var cartonPackSpec = Query<CartonPackSpecification>().Where(p => p.Id == model.CartonPackSpecificationId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			if (cartonPackSpec == null) throw new ValidationException("请选择纸箱装箱规格".L10N());
			//获取尾箱
			var ids = model.Ids.Split(',').Select(x => double.Parse(x)).ToList();
			var list = GetTailBoxes(ids);
			// Rows with Qty 0 or less are dropped before validation, so they are neither packed
			// nor counted toward the rule that at least one row must be selected.
			list = list.Where(p=>p.Qty>0).AsEntityList();
			//校验
			//1.选取对象必须勾选尾箱的装箱数量不是0的明细
			if (list.Count() <= 0) throw new ValidationException("至少勾选一个尾箱装箱数量大于0的【尾箱处理单】明细才能执行【新增纸箱装箱】".L10N());
			// Every selected row must share one tail box No, because they all go into the first
			// row's packing require bill.
			if (list.GroupBy(p => p.No).Count() > 1) throw new ValidationException("必须勾选同一个【尾箱处理单】的明细才能执行【新增纸箱装箱】，不允许合并".L10N());
			//获取要装入的包装要求单
			var bill = list[0].PackingRequireBill;
			//判断装箱要求单是否存在
			var isNewBill = false;
			if (bill == null)
			{
				// A tail box with no packing require bill gets a new unsaved bill. It is saved and
				// linked to the plan in the transaction below.
				bill = this.TailBoxCreatePackingRequireBill(list[0]);
				isNewBill = true;
			}
			//装箱要求根据纸箱装箱规格来装
			//首先获取最大的箱号
			var maxNo = 0;
			// The new carton takes the next box number after the highest EndAt on the bill. With
			// no details it starts at 1.
			if (bill.DetailList.Count() > 0)
				maxNo = bill.DetailList.Max(p => p.EndAt);
			maxNo++;
			var detail = new PackingRequireDetail()
			{
				BoxDefinition = maxNo.ToString(),
				//箱数量
				BoxQty = 1,
				//开始箱号
				StartAt = maxNo,
				//结束箱号
				EndAt = maxNo,
				//纸箱装箱规格Id
				CartonPackSpecificationId = model.CartonPackSpecificationId,
				//包装后每箱产品重量
				FullBubbleWeight = cartonPackSpec.BubbleWeight.GetValueOrDefault()
			};
			//遍历产品
			foreach (var key in list)
			{
				var item = new RequireDetailItem()
				{
					ItemId = key.ItemId,
					Qty = key.Qty,
					BoxQty = key.Qty,
					BomNumber = key.BomNumber,
					Weight = key.Qty * key.ItemWeight.GetValueOrDefault(),
					BoxWeight = key.Qty * key.ItemWeight.GetValueOrDefault()
				};
				//明细，尾箱没有漏电抽样明细 
				detail.DetailList.Add(item);
				// Every selected tail box is packed in full: its Qty moves from NotPackQty to
				// PackQty, and Qty is then reset to what is still unpacked. For example NotPackQty
				// 10 and Qty 4 give NotPackQty 6, PackQty +4 and Qty 6.
				key.NotPackQty = key.NotPackQty - key.Qty;
				key.PackQty = key.PackQty + key.Qty;
				key.Qty = key.NotPackQty;
			}
			//包括重量
			detail.Weight = detail.DetailList.Sum(p => p.Weight);
			bill.DetailList.Add(detail);
			//包装后总的只数
			bill.PackingNum = bill.DetailList.Sum(p => p.BoxQty);
			//包装后总箱重
			bill.Weight = bill.DetailList.Sum(p => p.Weight);
			//包装后总的气泡重量
			bill.BubbleWeight = bill.DetailList.Sum(p => p.FullBubbleWeight);
			//保存
			using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
			{
				//保存单据
				RepositoryFactory.Save(bill);
				//尾箱处理单保存
				RepositoryFactory.Save(list);
				// The bill is saved before this point, so bill.Id is assigned by the time the plan
				// is linked. Only a newly created bill is linked to the inter packing plan; an
				// existing bill is already linked.
				if (isNewBill)
				{
					var planNo = list[0].InterPackingPlanNo;//中间装箱计划单号
					//更新中间装箱计划单
					DB.Update<InterPackingPlan>().Set(p => p.PackingRequireBillId, bill.Id).Where(p => p.No == planNo).Execute();
				}
				transaction.Complete();
			}
		}
		//尾箱也创建包装要求单
		public virtual PackingRequireBill TailBoxCreatePackingRequireBill(TailBox tailBox)
		{
			//创建包装要求单
			var bill = new PackingRequireBill()
			{
				No = this.Resolve<PackingRequireBillController>().GetPackingRequireBillNo(),//包装要求单号
				InterPackingPlanNo = tailBox.InterPackingPlanNo,													//中间装箱计划单
				SourceCode = "装箱计划",																			//来源单据编号
				PackingState = PackingState.Create,																	//包装状态
				UploadState = YesNo.No,																				//上传状态
				CustomerId = tailBox.CustomerId.GetValueOrDefault()
			};
			return bill;
		}
		public virtual void AddRequireCommand(AddRequireData data)
		{
			var tailBoxs = GetTailBoxes(data.IdList);
			// Each tail box's Qty is split evenly across the chosen require details, so it must
			// divide by their count. For example Qty 12 over 3 details puts 4 in each, while Qty
			// 10 over 3 is rejected. An empty DetailId list makes the modulo divide by zero.
			if(tailBoxs.Any(p=>p.Qty%data.DetailId.Count!=0)) throw new ValidationException("装箱数量无法被箱数整除！".L10N());
			//获取包装要求单
			var requireDtls = Query<PackingRequireDetail>().Where(p=>data.DetailId.Contains(p.Id)).ToList();
			// The bill is taken from the first matched detail, so all chosen details are assumed
			// to belong to one bill. If no detail matches, requireDtls[0] throws.
			var bill = Query<PackingRequireBill>().Where(p=>p.Id==requireDtls[0].PackingRequireBillId).FirstOrDefault();
			foreach(var tailBox in tailBoxs)
			{
				var qty=tailBox.Qty/data.DetailId.Count;
				foreach(var requireDtl in requireDtls)
				{
					var requireItem=requireDtl.DetailList.FirstOrDefault(p=>p.ItemId==tailBox.ItemId&&p.BomNumber==tailBox.BomNumber);
					if(requireItem==null)
					{
						requireItem=new RequireDetailItem() { ItemId=tailBox.ItemId,Qty=qty,BoxQty=qty/requireDtl.BoxQty,BomNumber=tailBox.BomNumber,Weight=qty*tailBox.ItemWeight.GetValueOrDefault(),BoxWeight=qty*tailBox.ItemWeight.GetValueOrDefault()/requireDtl.BoxQty };
						requireDtl.DetailList.Add(requireItem);
					}
					else
					{
						requireItem.Qty+=qty;
						// BoxQty and BoxWeight are per-box values, so they are recomputed from the
						// accumulated Qty divided by the detail's box count, not added to.
						requireItem.BoxQty=requireItem.Qty/requireDtl.BoxQty;
						requireItem.Weight=requireItem.Qty*tailBox.ItemWeight.GetValueOrDefault();
						requireItem.BoxWeight=requireItem.Qty*tailBox.ItemWeight.GetValueOrDefault()/requireDtl.BoxQty;
					}
					// Only the change in this detail's weight is applied to the bill, so
					// bill.Weight stays consistent without summing every detail again.
					// detailSubWeight is old minus new, so subtracting it adds the increase.
					var weight=requireDtl.Weight;
					requireDtl.Weight=requireDtl.DetailList.Sum(p=>p.Weight);
					var detailSubWeight=weight-requireDtl.Weight;
					bill.Weight-=detailSubWeight;
				}
				tailBox.NotPackQty=tailBox.NotPackQty-tailBox.Qty;
				tailBox.PackQty=tailBox.PackQty+tailBox.Qty;
				tailBox.Qty=tailBox.NotPackQty;
			}
			using(var transaction=DbAccesserFactory.TransactionScope("WMS"))
			{
				RepositoryFactory.Save(bill);
				RepositoryFactory.Save(requireDtls);
				RepositoryFactory.Save(tailBoxs);
				// This runs after the saves, so new details and items already have their Ids when
				// they are matched to box rows by PackingRequireDetailId.
				requireDtls.ForEach(e=>{
				var boxProduct=bill.BoxDetailList.Where(p=>p.PackingRequireDetailId==e.Id).FirstOrDefault();
				if(boxProduct!=null)
				{
					this.Resolve<PackingRequireBillController>().UpdateRequireItemsBoxState(e.DetailList,boxProduct.Id,null);
				}
				});
				transaction.Complete();
			}
		}
	}
}
