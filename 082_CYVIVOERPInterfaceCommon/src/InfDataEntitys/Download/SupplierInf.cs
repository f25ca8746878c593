/*
 * Declares the supplier staging entity. Its fields cover code, name, short name, category, forbid
 * and general status, purchaser, address, creation and modification audit fields, group code and
 * name, and remark. Each is a string Property registered through P<SupplierInf>.Register.
 * SupplierInfConfig maps them all to INF_SUPPLIER and then gives the two free-text columns
 * explicit lengths.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;


namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("供应商中间表")]
    public partial class SupplierInf : DownloadBaseEntity
    {
        [CYVIVO.ObjectModel.Label("编码")]
        public static readonly CYVIVO.Domain.Property<string> NumberProperty = P<SupplierInf>.Register(e => e.Number);

        [CYVIVO.ObjectModel.Label("名称")]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<SupplierInf>.Register(e => e.Name);

        [CYVIVO.ObjectModel.Label("简称")]
        public static readonly CYVIVO.Domain.Property<string> ShortNameProperty = P<SupplierInf>.Register(e => e.ShortName);

        [CYVIVO.ObjectModel.Label("供应商分类")]
        public static readonly CYVIVO.Domain.Property<string> TypeProperty = P<SupplierInf>.Register(e => e.Type);

        /// <summary>
        /// FForbidStatus and Status are independent strings. Nothing here ties one to the other, so
        /// a row may carry any combination of the two.
        /// </summary>
        [CYVIVO.ObjectModel.Label("禁用状态")]
        public static readonly CYVIVO.Domain.Property<string> FForbidStatusProperty = P<SupplierInf>.Register(e => e.FForbidStatus);

        [CYVIVO.ObjectModel.Label("采购员")]
        public static readonly CYVIVO.Domain.Property<string> FEvtatroCgxdProperty = P<SupplierInf>.Register(e => e.FEvtatroCgxd);

        [CYVIVO.ObjectModel.Label("状态")]
        public static readonly CYVIVO.Domain.Property<string> StatusProperty = P<SupplierInf>.Register(e => e.Status);

        [CYVIVO.ObjectModel.Label("地址")]
        public static readonly CYVIVO.Domain.Property<string> ContactAddressProperty = P<SupplierInf>.Register(e => e.ContactAddress);

        /// <summary>
        /// CreateDate and ModifyDate are text, so comparing them as strings orders them correctly
        /// only when every value uses one zero-padded layout. An unpadded month written as "3"
        /// sorts after "10".
        /// </summary>
        [CYVIVO.ObjectModel.Label("创建日期")]
        public static readonly CYVIVO.Domain.Property<string> CreateDateProperty = P<SupplierInf>.Register(e => e.CreateDate);

        /// <summary>
        /// IsActualSupplier is a string rather than a bool, so whatever flag value it carries is
        /// left for the reader to interpret.
        /// </summary>
        [CYVIVO.ObjectModel.Label("实际供应商")]
        public static readonly CYVIVO.Domain.Property<string> IsActualSupplierProperty = P<SupplierInf>.Register(e => e.IsActualSupplier);

        [CYVIVO.ObjectModel.Label("创建人")]
        public static readonly CYVIVO.Domain.Property<string> CreatorProperty = P<SupplierInf>.Register(e => e.Creator);

        [CYVIVO.ObjectModel.Label("修改人")]
        public static readonly CYVIVO.Domain.Property<string> ModifierProperty = P<SupplierInf>.Register(e => e.Modifier);

        [CYVIVO.ObjectModel.Label("修改日期")]
        public static readonly CYVIVO.Domain.Property<string> ModifyDateProperty = P<SupplierInf>.Register(e => e.ModifyDate);

        [CYVIVO.ObjectModel.Label("生效日期")]
        public static readonly CYVIVO.Domain.Property<string> UsedStatusProperty = P<SupplierInf>.Register(e => e.UsedStatus);

        /// <summary>
        /// GroupNumber and GroupName hold the supplier group's code and name side by side. No rule
        /// here keeps them consistent with each other.
        /// </summary>
        [CYVIVO.ObjectModel.Label("组编码")]
        public static readonly CYVIVO.Domain.Property<string> GroupNumberProperty = P<SupplierInf>.Register(e => e.GroupNumber);

        [CYVIVO.ObjectModel.Label("组名称")]
        public static readonly CYVIVO.Domain.Property<string> GroupNameProperty = P<SupplierInf>.Register(e => e.GroupName);

        [CYVIVO.ObjectModel.Label("备注")]
        public static readonly CYVIVO.Domain.Property<string> RemarkProperty = P<SupplierInf>.Register(e => e.Remark);
    }

    internal class SupplierInfConfig : CYVIVO.MetaModel.EntityConfig<SupplierInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_SUPPLIER").MapAllProperties();
            // Only ContactAddress (800) and Remark (4000) get explicit lengths after the bulk
            // mapping. Every other column keeps the framework's default length, so a longer field
            // needs its own override here.
            this.Meta.Property(SupplierInf.ContactAddressProperty).ColumnMeta.HasLength(800);
            this.Meta.Property(SupplierInf.RemarkProperty).ColumnMeta.HasLength(4000);

            this.Meta.EnablePhantoms();
        }
    }
}
