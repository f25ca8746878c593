/*
 * A flat view entity that carries one supermarket grass note's id and a set of display values. It
 * does not derive from ProductionNote and declares no references. Several of its fields mirror
 * properties that SupermarketGrassNote excludes from column mapping: work order number, product
 * code and name, gauge, stitch rate, and the finish and NG quantities. Those values therefore
 * cannot be read from the note's own columns and have to be filled in by whatever code builds this
 * view model.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.Common.Configs;
using CYVIVO.MES.LawnWorkOrders.Configs;


namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// 超市草通知单视图实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class SupermarketGrassNoteViewModel : ViewModel
    {
        #region 属性

        /// <summary>
        /// 通知单Id
        /// </summary>
        [Label("通知单Id")]
        public static readonly Property<double> ProductionNoteIdProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.ProductionNoteId);
        /// <summary>
        /// This is a plain registered double, not a reference property like
        /// SupGrassRequirement.ProductionNoteId, so setting it never loads or links a note entity.
        /// </summary>
        public double ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }
         

        /// <summary>
        /// 关联业务资料工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// ProductionNote.WorkOrderNoProperty is unmapped on SupermarketGrassNote, so this value
        /// cannot be copied from a stored note column.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.ProductCode);
        /// <summary>
        /// This matches the ProductCode filter on SupermarketGrassCriteria. On the note itself,
        /// ProductCode is also excluded from column mapping.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> ProductNameProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.ProductName);
        /// <summary>
        /// The note's ProductName is unmapped as well, so this field must be populated by the code
        /// that builds the view.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.Gauge);
        /// <summary>
        /// This mirrors SupermarketGrassNote.Gauge, which has no stored column.
        /// </summary>
        public string Gauge
        {
            get { return GetProperty(GaugeProperty); }
            set { SetProperty(GaugeProperty, value); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.StitchRate);
        /// <summary>
        /// This mirrors SupermarketGrassNote.StitchRate, which is also unmapped.
        /// </summary>
        public string StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
            set { SetProperty(StitchRateProperty, value); }
        }

        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustShortNameProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.CustShortName);
        /// <summary>
        /// Unlike the fields above, this corresponds to a mapped note column, which the note config
        /// widens to length 2000.
        /// </summary>
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
            set { SetProperty(CustShortNameProperty, value); }
        }
        /// <summary>
        /// 背胶完工数量
        /// </summary>
        [Label("背胶完工数量")]
        public static readonly Property<string> SuperFinishQtyProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.SuperFinishQty);
        /// <summary>
        /// The backing quantity is declared as a string, so any numeric value is carried as text
        /// and has to be formatted or parsed by its users.
        /// </summary>
        public string SuperFinishQty
        {
            get { return GetProperty(SuperFinishQtyProperty); }
            set { SetProperty(SuperFinishQtyProperty, value); }
        }

        /// <summary>
        /// 背胶不合格数
        /// </summary>
        [Label("背胶不合格数")]
        public static readonly Property<string> SuperNgQtyProperty = P<SupermarketGrassNoteViewModel>.Register(e => e.SuperNgQty);
        /// <summary>
        /// This is also a string, like SuperFinishQty. It mirrors the note's SuperNgQty, which is
        /// excluded from column mapping.
        /// </summary>
        public string SuperNgQty
        {
            get { return GetProperty(SuperNgQtyProperty); }
            set { SetProperty(SuperNgQtyProperty, value); }
        }
        #endregion
    }
}
