/*
 * Holds the inputs of the production report screen. These are the weighing type, the auxiliary
 * material choices as AssistWeight values, the pallet and partition weights, the machine direction
 * and the production lot. The constructor stores the work card and the type passed in, and
 * defaults the lot to what ProductLotController.GetNewerProductLot returns for the card's note.
 * Every other value starts unset. No weight is derived here; each weight is an independent bound
 * value, and the material types do not fill the weights.
 */
using System;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Items.AuxWeights;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 生产报工：称重方式、辅材（托盘、铁芯、隔离层、缠绕膜）与生产批次
    /// </summary>
    [Serializable, RootEntity]
    public class ProductReportViewModel : ReturnPreviousViewModel
    {
        /// <summary>
        /// vm must carry a SilkWOProdNote, since the lot lookup dereferences it without a null
        /// check.
        /// </summary>
        public ProductReportViewModel(BaseProcessViewModel vm, ProductReportType type)
        {
            this.DataContext = vm;
            // The type passed in is only the starting value; ReportType stays settable afterwards.
            this.ReportType = type;
            // The newest lot of the note is the default batch.
            this.ProductLot = AppRuntime.Service.Resolve<ProductLotController>().GetNewerProductLot(vm.SilkWOProdNote.ProductionNoteId);
        }

        [Label("称重方式")]
        public static readonly Property<ProductReportType> ReportTypeProperty = P<ProductReportViewModel>.Register(e => e.ReportType);
        public ProductReportType ReportType
        {
            get { return GetProperty(ReportTypeProperty); }
            set { SetProperty(ReportTypeProperty, value); }
        }

        [Label("托盘类型")]
        public static readonly Property<AssistWeight> FixtureTypeProperty = P<ProductReportViewModel>.Register(e => e.FixtureType);
        public AssistWeight FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }

        /// <summary>
        /// Not linked to FixtureType by this class; both are set independently.
        /// </summary>
        [Label("托盘重量")]
        public static readonly Property<decimal> FixtureWeightProperty = P<ProductReportViewModel>.Register(e => e.FixtureWeight);
        public decimal FixtureWeight
        {
            get { return GetProperty(FixtureWeightProperty); }
            set { SetProperty(FixtureWeightProperty, value); }
        }

        /// <summary>
        /// IngotCylinderType, like StretchFilmType, has no matching weight property in this class,
        /// unlike pallet and partition.
        /// </summary>
        [Label("铁芯类型")]
        public static readonly Property<AssistWeight> IngotCylinderTypeProperty = P<ProductReportViewModel>.Register(e => e.IngotCylinderType);
        public AssistWeight IngotCylinderType
        {
            get { return GetProperty(IngotCylinderTypeProperty); }
            set { SetProperty(IngotCylinderTypeProperty, value); }
        }

        [Label("隔离层类型")]
        public static readonly Property<AssistWeight> PartitionTypeProperty = P<ProductReportViewModel>.Register(e => e.PartitionType);
        public AssistWeight PartitionType
        {
            get { return GetProperty(PartitionTypeProperty); }
            set { SetProperty(PartitionTypeProperty, value); }
        }

        /// <summary>
        /// Set independently of PartitionType; nothing here computes it from the chosen type.
        /// </summary>
        [Label("隔离层重量")]
        public static readonly Property<decimal> PartitionWeightProperty = P<ProductReportViewModel>.Register(e => e.PartitionWeight);
        public decimal PartitionWeight
        {
            get { return GetProperty(PartitionWeightProperty); }
            set { SetProperty(PartitionWeightProperty, value); }
        }

        [Label("缠绕膜类型")]
        public static readonly Property<AssistWeight> StretchFilmTypeProperty = P<ProductReportViewModel>.Register(e => e.StretchFilmType);
        public AssistWeight StretchFilmType
        {
            get { return GetProperty(StretchFilmTypeProperty); }
            set { SetProperty(StretchFilmTypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so "not chosen" is distinct from every HostDirection value. It stays null
        /// until set.
        /// </summary>
        [Label("机台方向")]
        public static readonly Property<HostDirection?> HostDirectionProperty = P<ProductReportViewModel>.Register(e => e.HostDirection);
        public HostDirection? HostDirection
        {
            get { return GetProperty(HostDirectionProperty); }
            set { SetProperty(HostDirectionProperty, value); }
        }

        /// <summary>
        /// Defaults to the lot found for the note at construction and can be replaced afterwards
        /// through the setter.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<ProductLot> ProductLotProperty = P<ProductReportViewModel>.Register(e => e.ProductLot);
        public ProductLot ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }
    }
}
