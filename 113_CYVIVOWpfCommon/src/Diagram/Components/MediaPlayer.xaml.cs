/*
 * Media player component that plays a file when run. It keeps the property object returned by
 * UseProperty, and OnRun collapses the grid and starts playback only when File is non-empty.
 */
using System.Windows.Controls;
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    /// <summary>
    /// 媒体播放器
    /// </summary>
    [DesignerIgnore]
    public partial class MediaPlayer : ComponentItem
    {
        private MediaPlayerProperty Property { get; set; }
        public MediaPlayer()
        {
            InitializeComponent();
            Property = this.UseProperty<MediaPlayerProperty>();

        }

        protected override void OnRun()
        {
            grid.Visibility = System.Windows.Visibility.Collapsed;
            if (Property.File.IsNotEmpty())
            {
                Player.Source = new System.Uri(Property.File);
                // Manual mode makes playback start only from the explicit Play call.
                Player.LoadedBehavior = MediaState.Manual;
                Player.Play();
            }
 
        }
    }
}
