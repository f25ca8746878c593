/*
 * Serves register certificate data: lookup by id, the currently valid certificates for one product
 * or for a batch of items, and binding a certificate to a work order. Both list methods treat a
 * certificate as valid when its model matches the item, it is Active, and database time falls
 * inside EffectiveDate to ExpiringDate inclusive.
 */
namespace CYVIVO.MES.RegisterInfos
{
	using CYVIVO.Domain;
	using CYVIVO.Common;
	using System;
	using CYVIVO.Common.Algorithm;
	using CYVIVO.Security;
	using CYVIVO.Items;
	using CYVIVO.MES.WorkOrders;

	public class RegisterInfoController : DomainController
	{
		/// <summary>
		/// 按Id取注册信息，没有时返回 null
		/// </summary>
		public virtual RegisterInfo GetById(double id)
		{
			return GetById<RegisterInfo>(id);
		}

		/// <summary>
		/// 获取注册
		/// </summary>
		/// <param name="productId">料号ID</param>
		/// <param name="pagingInfo">分页对象</param>
		/// <returns>注册</returns>
		public virtual EntityList<RegisterInfo> GetRegisterInfos(double productId, PagingInfo pagingInfo = null)
		{
			Item product = RF.GetById<Item>(productId);
			// Takes the time from the database rather than the local clock, so the validity window
			// is judged against the database's time.
			DateTime dateTime = RepositoryFactory.Find<Item>().GetDbTime();
			return this.Query<RegisterInfo>()
				.Where(p => p.ProductModelId == product.ModelId && p.State == State.Active && p.EffectiveDate <= dateTime && p.ExpiringDate >= dateTime)
			    .ToList(pagingInfo, new EagerLoadOptions()
			        .LoadWithViewProperty()
			    );
		}

		/// <summary>
		/// 更新工单的注册证信息
		/// </summary>
		/// <param name="model">注册视图模型</param>
		/// <param name="id">工单ID</param>
		/// <returns>保存结果</returns>
		public virtual bool UpdateRegisterInfo(RegisterViewModel model, double id)
		{
			// When no certificate is selected nothing is written, but the method still returns
			// true.
			if(model.RegisterInfo != null)
			{
				// Writes straight to the work order row by id without loading it, recording the
				// current identity and the local clock as the bind date.
				DB.Update<WorkOrder>()
				  .Set(p => p.RegisterInfoId, model.RegisterInfoId)
				  .Set(p => p.EffectDay, model.EffectDay)
				  .Set(p => p.EmployeeId, AppRuntime.IdentityId)
				  .Set(p => p.BindDate, DateTime.Now)
				  .Where(p => p.Id == id)
				  .Execute();

				// Each bind also appends a log row, so rebinding an order keeps a record of
				// earlier certificates.
				RegisterBindingLog log = new RegisterBindingLog();
				log.WorkOrderId = id;
				log.RegisterInfoId =  model.RegisterInfoId.Value;
				RepositoryFactory.Save(log);
			}

			return true;
		}

		/// <summary>
		/// 按物料取当前有效的注册（与 GetRegisterInfos 同一规则），以物料Id为键；没有型号的物料不在结果中
		/// </summary>
		/// <param name="itemIds">物料ID</param>
		public virtual System.Collections.Generic.Dictionary<double, EntityList<RegisterInfo>> GetItemRegisterInfos(double[] itemIds)
		{
			var result = new System.Collections.Generic.Dictionary<double, EntityList<RegisterInfo>>();
			if (itemIds == null || itemIds.Length == 0) return result;
			var ids = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(itemIds));
			var items = this.Query<Item>().Where(p => ids.Contains(p.Id)).ToList();
			var modelIds = new System.Collections.Generic.List<double>();
			foreach (var item in items)
			{
				if (item.ModelId.HasValue && !modelIds.Contains(item.ModelId.Value)) modelIds.Add(item.ModelId.Value);
			}
			if (modelIds.Count == 0) return result;
			DateTime dateTime = RepositoryFactory.Find<Item>().GetDbTime();
			var infos = this.Query<RegisterInfo>()
				.Where(p => modelIds.Contains(p.ProductModelId) && p.State == State.Active && p.EffectiveDate <= dateTime && p.ExpiringDate >= dateTime)
				.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			// One query fetched certificates for every collected model; they are grouped here per
			// item. Example: items 1 and 2 of model 10 and item 3 without a model give keys 1 and
			// 2, each listing model 10's certificates, and no key 3.
			foreach (var item in items)
			{
				if (!item.ModelId.HasValue) continue;
				var list = new EntityList<RegisterInfo>();
				foreach (var info in infos)
				{
					if (info.ProductModelId == item.ModelId.Value) list.Add(info);
				}
				result[item.Id] = list;
			}
			return result;
		}
	}
}
