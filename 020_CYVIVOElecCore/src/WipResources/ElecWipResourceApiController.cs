/*
 * Exposes production resource queries as API services. IsTwoOrbitResource resolves
 * ElecWipResourceController and hands the call to it. GetScadaWipResourceInfos reads
 * ScadaWipResource rows through CommonController and maps each one to a flat ScadaWipResourceInfo
 * object. The SCADA list is marked AllowAnonymous.
 */
namespace CYVIVO.Elec.Core.WipResources
{
    using System;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Elec.Core.Equipments;
    using CYVIVO.Api;
    using CYVIVO.Services;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Elec.Core.Items;
    using CYVIVO.Elec.Core.PCB;
    using CYVIVO.Elec.Core.WipResources.Models;
    using CYVIVO.Security;

    /// <summary>
    /// ELEC 生产资源目录服务
    /// </summary>
    public class ElecWipResourceApiController : DomainController
    {
        #region API方法

        /// <summary>
        /// 判断是否双轨道产线
        /// </summary>
        [ApiService("判断是否双轨道产线")]
        [return: ApiReturn("双轨道产线返回true，否则返回false")]
        public virtual bool IsTwoOrbitResource([ApiParameter("产线ID")]double resouceId)
        {
            var wipResourceController = AppRuntime.Service.Resolve<ElecWipResourceController>();
            return wipResourceController.IsTwoOrbitResource(resouceId);
        }

        /// <summary>
        /// 获取ScadaWipResource表数据
        /// </summary>
        [ApiService("获取SCADA生产资源列表")]
        [AllowAnonymous]
        [return: ApiReturn("SCADA接口生产资源信息列表 List<ScadaWipResourceInfo>", SampleValueProvider = typeof(ScadaWipResourceInfoValueProvider))]
        public virtual List<ScadaWipResourceInfo> GetScadaWipResourceInfos()
        {
            //生产资源状态列表
            List<int> stateList = new List<int> { 1 };
            // Only rows whose ResourceState is 1 and whose SourceType is 0 are returned; both are
            // cast to int so they can be compared with these lists through Contains.
            List<int> typeList = new List<int> { 0 };
            Expression<Func<ScadaWipResource, bool>> expression = p => stateList.Contains((int)p.ResourceState) && typeList.Contains((int)p.SourceType);
            EntityList<ScadaWipResource> scadaWipResourceList = AppRuntime.Service.Resolve<CommonController>().GetDatas(expression);

            List<ScadaWipResourceInfo> scadaWipResourceInfos = new List<ScadaWipResourceInfo>();
            // VirtualLine becomes true only for YesNo.Yes, so an unset value maps to false. A
            // missing WorkShopId becomes 0 through GetValueOrDefault.
            scadaWipResourceList.ForEach(e => scadaWipResourceInfos.Add(new ScadaWipResourceInfo
            {
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                VirtualLine = e.GetVirtualLine() == YesNo.Yes ? true : false,
                WorkShopId = e.WorkShopId.GetValueOrDefault(),
                InvOrgId = e.InvOrgId
            }));
            return scadaWipResourceInfos;
        }

        #endregion
    }

    /// <summary>
    /// Supplies an empty ScadaWipResourceInfo as the sample return value named in the ApiReturn
    /// attribute of GetScadaWipResourceInfos.
    /// </summary>
    internal class ScadaWipResourceInfoValueProvider : IApiSampleValueProvider
    {
        public object GetValue()
        {
            return new ScadaWipResourceInfo();
        }
    }

}
