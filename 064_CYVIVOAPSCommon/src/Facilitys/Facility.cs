/*
 * Holds one scheduling resource as a plain serializable object: its workshop, factory, group and
 * permission details, plus an optional list of child resources. The constructor sets the starting
 * values of Visible, FactoryID and FactoryName. IsActivity is not stored; it is computed from
 * Visible and Authorized each time it is read. The class has no behavior beyond that, so callers
 * fill it and walk Childs themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Common.Facilitys
{
    [Serializable]
    public class Facility
    {
        /// <summary>
        /// The [DefaultValue(true)] attribute on Visible only describes a default, so this
        /// assignment is what makes a new instance visible. FactoryID starts at -1 rather than 0,
        /// and FactoryName starts as an empty string rather than null.
        /// </summary>
        public Facility()
        {
            Visible = true;
            FactoryID = -1;
            FactoryName = string.Empty;
        }

        public double ID { get; set; }

        public string Code { get; set; }

        public string FacilityName { get; set; }

        public double WorkShopID { get; set; }

        public string WorkShopName { get; set; }

        public int WorkQty { get; set; }

        /// <summary>
        /// 是否默认授权
        /// </summary>
        [DefaultValue(true)]
        public bool Visible { get; set; }

        /// <summary>
        /// 资源是否激活
        /// 所有可见，且有操作权限的资源
        /// </summary>
        public bool IsActivity => Visible && Authorized.HasValue && Authorized == PermissionType.Edit;


        /// <summary>
        /// 用户授权
        /// </summary>
        public PermissionType? Authorized { get; set; }

        public AlgorithmMarking AlgorithmMarking { get; set; }

        public double ProcessTechTypeId { get; set; }

        public  int Sequence { get; set; }
        /// <summary>
        /// 所属工厂
        /// </summary>
        public double FactoryID { get; set; }

        public string FactoryName { get; set; }

        /// <summary>
        /// 自动化类型
        /// </summary>
        public AutomationType? AutomationType { get; set; }

        /// <summary>
        /// 是否外协
        /// </summary>
        public bool IsOutMade { get; set; }

        /// <summary>
        /// 是否允许并行
        /// </summary>
        public bool IsAllowParallelism { get; set; }
        /// <summary>
        /// 父级资源(为后续分组资源所做准备)
        /// </summary>
        public double ParentId { get; set; }
        /// <summary>
        /// 资源类型（为后续分组资源所做准备）
        /// </summary>
        public string ResourceType { get; set; }

        #region [资源组信息]

        /// <summary>
        ///资源组Id
        /// </summary>
        public double? GroupID { get; set; }
        /// <summary>
        /// 资源组名称
        /// </summary>
        public String GroupName { get; set; }

        /// <summary>
        /// 资源组编码name
        /// </summary>
        public String GroupCode { get; set; }
        #endregion

        /// <summary>
        /// The constructor does not create this list, so it stays null until it is assigned.
        /// </summary>
        public List<Facility> Childs { get; set; }
    }
}
