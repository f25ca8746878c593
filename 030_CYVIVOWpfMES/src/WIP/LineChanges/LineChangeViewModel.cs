/*
 * Holds the state edited in the line-change dialog: a nullable reference to a WipResource and a
 * LineChangeType. The resource is exposed twice, as an id property and as an entity property
 * registered on top of that id. Both constructors set the change type to its default value, and
 * the second one also takes the resource id to start from.
 */
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.Wpf.MES.WIP.LineChanges
{
    /// <summary>
    /// 产线换型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产线换型")]
    public class LineChangeViewModel : ViewModel
    {
        public LineChangeViewModel()
        {
            // The default value gives the radio editor a selected option as soon as the dialog
            // opens.
            this.ChangeType = LineChangeType.产线换型;
        }

        public LineChangeViewModel(double? resourceId)
            : this()
        {
            // A null resourceId leaves no resource selected, and the confirm step in
            // ChangeLineCommand then refuses to save.
            this.ChangeResourceId = resourceId;
        }

        #region Properties 属性

        /// <summary>
        /// 换型产线Id
        /// </summary>
        [Label("换型产线")]
        public static readonly IRefIdProperty ChangeResourceIdProperty = P<LineChangeViewModel>.RegisterRefId<double>(e => e.ChangeResourceId, ReferenceType.Default);

        /// <summary>
        /// 换型产线
        /// </summary>
        public double? ChangeResourceId
        {
            // The id is registered as a double reference but read back as nullable, so an unset
            // reference comes back as null rather than 0.
            get { return (double?)this.GetRefNullableId(ChangeResourceIdProperty); }
            set { this.SetRefNullableId(ChangeResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered against ChangeResourceIdProperty, so the entity and the id describe the same
        /// reference. The lookup sets the entity, while ChangeLineCommand saves the id.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ChangeResourceProperty = P<LineChangeViewModel>.RegisterRef(e => e.ChangeResource, ChangeResourceIdProperty);
        /// <summary>
        /// 换型产线
        /// </summary>
        public WipResource ChangeResource
        {
            // ChangeLineCommand checks this property for null to tell whether a resource was
            // chosen.
            get { return this.GetRefEntity(ChangeResourceProperty); }
            set { this.SetRefEntity(ChangeResourceProperty, value); }
        }


        /// <summary>
        /// 换型方式
        /// </summary>
        [Label("换型方式")]
        public static readonly Property<LineChangeType> ChangeTypeProperty =
            P<LineChangeViewModel>.Register(e => e.ChangeType);
        /// <summary>
        /// 换型方式
        /// </summary>
        public LineChangeType ChangeType
        {
            // Starts as the default assigned in the parameterless constructor until the radio
            // editor changes it.
            get { return GetProperty(ChangeTypeProperty); }
            set { this.SetProperty(ChangeTypeProperty, value); }
        }



        #endregion

    }
}
