/*
 * Stores a photo as raw bytes in its own table, EMS_PROJECT_PHOTO. MaintainProject refers to it
 * through the optional ProjectPhotoId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Projects
{
    /// <summary>
    /// 项目照片
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("项目照片")]
    public class ProjectPhoto : DataEntity
    {
        /// <summary>
        /// 照片
        /// </summary>
        [Label("照片")]
        public static readonly Property<byte[]> PhotoProperty = P<ProjectPhoto>.Register(e => e.Photo);
        /// <summary>
        /// The whole image is held as a byte array on the entity.
        /// </summary>
        public byte[] Photo { get { return GetProperty(PhotoProperty); } set { SetProperty(PhotoProperty, value); } }
    }

    internal class ProjectPhotoConfig : EntityConfig<ProjectPhoto>
    {
        protected override void ConfigMeta()
        {
            // Mapped with MapAllProperties; unlike the maintenance entities, phantoms are not
            // enabled here.
            Meta.MapTable("EMS_PROJECT_PHOTO").MapAllProperties();
        }
    }
}
