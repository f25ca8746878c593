/*
 * Declares the persisted entity for a document linked to a repair application, together with its
 * table mapping. Each RepairRelateBill records the linked document's LinkTableType and number,
 * plus a parent reference to the owning Repair. RepairRelateBillConfig maps all properties to
 * EMS_REPAIR_RELATE_BILL and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 维修关联单据。
    /// </summary>
    [Serializable]
    [CYVIVO.Domain.RootEntity]
    [Label("维修关联单据")]
    public class RepairRelateBill : DataEntity
    {
        #region Property LinkTableType

        /// <summary>
        /// 关联单据类型。
        /// </summary>
        [Label("关联单据类型")]
        public static readonly CYVIVO.Domain.Property<LinkTableType> LinkTableTypeProperty
            = P<RepairRelateBill>.Register<LinkTableType>(e => e.LinkTableType);
        /// <summary>
        /// 关联单据类型。
        /// </summary>
        public LinkTableType LinkTableType
        {
            // Stored as a LinkTableType enum value, which gives the kind of document that TableNo
            // refers to.
            get { return this.GetProperty(LinkTableTypeProperty); }
            set { this.SetProperty(LinkTableTypeProperty, value); }
        }
        #endregion

        #region Property TableNo

        /// <summary>
        /// 单据号。
        /// </summary>
        [Label("单据号")]
        public static readonly CYVIVO.Domain.Property<string> TableNoProperty
            = P<RepairRelateBill>.Register<string>(e => e.TableNo);
        /// <summary>
        /// 单据号。
        /// </summary>
        public string TableNo
        {
            // The document number of the linked bill; the config below applies no length setting
            // to it.
            get { return this.GetProperty(TableNoProperty); }
            set { this.SetProperty(TableNoProperty, value); }
        }
        #endregion

        #region Property RepairId

        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        [Label("所属维修申请单 Repair")]
        public static readonly CYVIVO.Domain.IRefIdProperty RepairIdProperty
            = P<RepairRelateBill>.RegisterRefId<double>(e => e.RepairId, ReferenceType.Parent);
        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public double RepairId
        {
            // ReferenceType.Parent marks the owning Repair; the id is cast to double, so every
            // bill is expected to belong to one repair.
            get { return (double)GetRefId(RepairIdProperty); }
            set { this.SetRefId(RepairIdProperty, value); }
        }

        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty
            = P<RepairRelateBill>.RegisterRef<Repair>(e => e.Repair, RepairIdProperty);
        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public Repair Repair
        {
            // Resolved through RepairProperty, which is registered on RepairIdProperty, so it
            // names the same repair as RepairId.
            get { return this.GetRefEntity<Repair>(RepairProperty); }
            set { this.SetRefEntity(RepairProperty, value); }
        }
        #endregion


    }

    /// <summary>
    /// 维修关联单据。
    /// </summary>
    internal class RepairRelateBillConfig : CYVIVO.MetaModel.EntityConfig<RepairRelateBill>
    {
        protected override void ConfigMeta()
        {
            // Only the table mapping is set here; unlike RepairNotice, no column is adjusted
            // afterwards.
            Meta.MapTable("EMS_REPAIR_RELATE_BILL").MapAllProperties();

            //--由CodeConfigDescriptionClassWriter输出开始--

            this.Meta.EnablePhantoms();//生成Phantom代码

            //--由CodeConfigDescriptionClassWriter输出结束--
        }
    }
}
