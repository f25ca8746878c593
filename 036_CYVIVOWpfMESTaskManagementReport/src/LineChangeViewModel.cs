/*
 * View model for a production-line changeover form. It holds the target line both as a nullable
 * reference id and as the resolved WipResource entity, plus a LineChangeType for the changeover
 * mode. The constructor defaults that mode, and the id-taking overload also presets the line.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    [RootEntity]
    [Serializable]
    [Label("产线换型")]
    public class LineChangeViewModel : ViewModel
    {
        [Label("换型产线")]
        public static readonly IRefIdProperty ChangeResourceIdProperty = P<LineChangeViewModel>.RegisterRefId(e => e.ChangeResourceId);
        public double? ChangeResourceId
        {
            get { return (double?)GetRefNullableId(ChangeResourceIdProperty); }
            set { SetRefNullableId(ChangeResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered against ChangeResourceIdProperty, pairing this entity with the id property
        /// above.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ChangeResourceProperty = P<LineChangeViewModel>.RegisterRef(e => e.ChangeResource, ChangeResourceIdProperty);

        public WipResource ChangeResource
        {
            get { return GetRefEntity(ChangeResourceProperty); }
            set { SetRefEntity(ChangeResourceProperty, value); }
        }

        [Label("换型方式")]
        public static readonly Property<LineChangeType> ChangeTypeProperty = P<LineChangeViewModel>.Register(e => e.ChangeType);
        public LineChangeType ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { SetProperty(ChangeTypeProperty, value); }
        }

        public LineChangeViewModel() : base()
        {
            // Every instance starts in LineChange mode; the id-taking constructor chains here
            // through this() before assigning the id.
            ChangeType = LineChangeType.LineChange;
        }

        public LineChangeViewModel(double? resourceId) : this ()
        {
            this.ChangeResourceId = resourceId;
        }

    }
}
