/*
 * Maintains the yarn-loading way for each product specification. Each UpShangType row pairs a
 * ProductType string with a ShangTypeEnum value, and its config maps the entity to a database
 * table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.SilkWorkOrders.Enum;

namespace CYVIVO.MES.UpShangTypes
{
    /// <summary>
    /// 上纱方式
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("上纱方式维护")]
    public class UpShangType : DataEntity
    {
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public readonly static Property<string> ProductTypeProperty =
            P<UpShangType>.Register(e => e.ProductType);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ProductType
        {
            // ProductType is free text; this class does not require it to be unique or non-empty.
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }


        /// <summary>
        /// 上纱方式
        /// </summary>
        [Label("上纱方式")]
        public readonly static Property<ShangTypeEnum> ShangTypeProperty =
            P<UpShangType>.Register(e => e.ShangType);
        /// <summary>
        /// 上纱方式
        /// </summary>
        public ShangTypeEnum ShangType
        {
            get { return GetProperty(ShangTypeProperty); }
            set { SetProperty(ShangTypeProperty, value); }
        }
    }

    class UpShangTypeConfig : EntityConfig<UpShangType>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to the UP_SHANG_TYPE table and maps every registered property, so
            // both ProductType and ShangType are persisted.
            this.Meta.MapTable("UP_SHANG_TYPE").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
