/*
 * Query controller for production resources and their equipment mappings, built on the base
 * resource controller. Each method builds a query over WipResourceEquipment or WipResource and
 * turns it into a list with ToList. The lookups that pass LoadWithViewProperty also fill the
 * read-only equipment code, name and model columns declared on WipResourceEquipment.
 * IsTwoOrbitResource backs the API method of the same name and reads the orbit type extension
 * property.
 */
namespace CYVIVO.Elec.Core.Equipments
{
    using System;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Resources.WipResources;
    using System.Data;
    using CYVIVO.Elec.Core.WipResources;
    using CYVIVO.Items;
    using System.Collections.Generic;
    using CYVIVO.Api;
    using CYVIVO.Services;

    public class ElecWipResourceController : WipResourceController
    {

        /// <summary>
        /// 获取生产资源设备清单
        /// </summary>
        /// <param name="Id">生产资源Id</param>
        public virtual EntityList<WipResourceEquipment> GetWipResourceEquipmentList(double Id, PagingInfo pagingInfo = null, IList<OrderInfo> orderInfos = null)
        {
            // Filters by owning resource id, and orderInfos and pagingInfo are passed unchanged to
            // OrderBy and ToList.
            return Query<WipResourceEquipment>()
                .Where(p => p.WipResourceId == Id)
                .OrderBy(orderInfos).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 根据联机设备类型Id获取对应的生产资源设备
        /// </summary>
        /// <param name="equipIds">联机类型设备Id集合</param>
        /// <returns></returns>
        public virtual EntityList<WipResourceEquipment> GetWipResourceEquipments(List<double> equipIds)
        {
            // Matches on the linked equipment account id, not the row id, and passes no eager-load
            // options, unlike the id-based overload below.
            return Query<WipResourceEquipment>().Where(p => equipIds.Contains(p.EquipAccountId)).ToList(null, null);
        }

        /// <summary>
        /// 获取集合对应的生产资源设备数据
        /// </summary>
        /// <param name="ids">设备Id集合</param>
        public virtual EntityList<WipResourceEquipment> GetWipResourceEquipmentList(List<double> ids)
        {
            return Query<WipResourceEquipment>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过设备id获取存在联机设备集合
        /// </summary>
        /// <param name="accountIds"></param>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public virtual List<double> IsIntegrationSmt(List<double?> accountIds
            , double resourceId)
        {
            // Returns the ids from accountIds that have no online mapping row on resourceId. For
            // example, accountIds [1,2,3] with only device 2 mapped online returns [1,3]. Input
            // order and duplicates are kept because the loop walks accountIds itself.
            List<double> resultAccountIds = new List<double>();
            IList<double> result = Query<WipResourceEquipment>().Select(p => p.EquipAccountId)
                .Where(p => accountIds.Contains(p.EquipAccountId) && p.WipResourceId == resourceId && p.Online).ToList<double>();

            accountIds.ForEach(p =>
             {
                 if (!result.Any(x => x == p.Value))
                     resultAccountIds.Add(p.Value);
             });
            return resultAccountIds;
        }

        /// <summary>
        /// 获取相关联机资源
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public virtual EntityList<WipResource> GetRelevantWipResource(double resourceId)
        {
            // Returns the resource itself plus the resources whose ParentResourceId points at it,
            // so only one level of children is included.
            return Query<WipResource>().Where(p => p.Id == resourceId || p.ParentResourceId == resourceId).ToList(null, null);
        }

        #region 通过编码名称查询
        /// <summary>
        /// 通过编码名称查询工作中心信息
        /// </summary>
        /// <param name="code">编码</param>
        /// <param name="name">名称</param>
        public virtual List<CYVIVO.Core.TemporaryObject.TwoStringObject> GetWipResourceByCode(string code, string name)
        {
            // A row matches when its code contains code or its name contains name, so one matching
            // filter is enough. Only Code and Name are projected into TwoStringObject.
            var s = Query<WipResource>().Where(p => p.Code.Contains(code) || p.Name.Contains(name)).Select(p => new { p.Code, p.Name }).ToList<CYVIVO.Core.TemporaryObject.TwoStringObject>().ToList();
            return s;

        }
        #endregion

        /// <summary>
        /// 判断是否双轨道产线（生产资源的轨道类型为双轨）
        /// </summary>
        /// <param name="resouceId">产线ID</param>
        public virtual bool IsTwoOrbitResource(double resouceId)
        {
            // Returns false both when no resource has this id and when its orbit type is unset or
            // any value other than DoubleRail.
            var resource = Query<WipResource>().Where(p => p.Id == resouceId).FirstOrDefault();
            return resource != null && resource.GetOrbitType() == Enums.OrbitType.DoubleRail;
        }
    }
}
