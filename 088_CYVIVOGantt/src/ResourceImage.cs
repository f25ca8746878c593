/*
 * Loads embedded PNG images from the assembly's manifest resources and resizes them to fixed pixel
 * sizes. Each image is cached in a static field the first time its property is read, so later
 * reads return the same Image instance.
 */
using System.Drawing;
using System.Reflection;

namespace CYVIVO.Gantt {
    public static class ResourceImage {

        private static Image imgFinish, imgWaring, imgAccept, imgWaringAndAccept, imgLock,imgReview;

        public static Image GetResourceImage(string name, int width, int height) {
            // GetCallingAssembly is the assembly that calls this method, so the properties here
            // search this assembly; a name with no matching resource gives a null stream and
            // loading fails.
            using (var imgStream = Assembly.GetCallingAssembly().GetManifestResourceStream(name)) {
                // The resized Bitmap is a separate copy, so it stays usable after the stream is
                // disposed.
                return new Bitmap(Image.FromStream(imgStream), width, height);
            }
        }

        /// <summary>
        /// 完成标记资源
        /// </summary>
        public static Image ImgFinish => imgFinish ?? (imgFinish = GetResourceImage("CYVIVO.Gantt.Images.finish.png", 10, 10));

        /// <summary>
        /// 警报标示资源
        /// </summary>
        public static Image ImgWaring => imgWaring ?? (imgWaring = GetResourceImage("CYVIVO.Gantt.Images.alert2.png", 10, 10));

        /// <summary>
        /// 接受标示资源
        /// </summary>
        public static Image ImgAccept => imgAccept ?? (imgAccept = GetResourceImage("CYVIVO.Gantt.Images.accept.png", 16, 16));

        /// <summary>
        /// 警报加接受标示
        /// </summary>
        public static Image ImgWaringAndAccept => imgWaringAndAccept ?? (imgWaringAndAccept = GetResourceImage("CYVIVO.Gantt.Images.infoAndaccept.png", 16, 16));

        /// <summary>
        /// 锁定标志
        /// </summary>
        public static Image ImgLock => imgLock ?? (imgLock = GetResourceImage("CYVIVO.Gantt.Images.lock.png", 7, 8));

        /// <summary>
        /// 已被审核标志
        /// </summary>
        public static Image ImgReview => imgReview ?? (imgReview = GetResourceImage("CYVIVO.Gantt.Images.Review.png", 16, 16));
    }
}
