using Xamarin.Forms;

namespace SmartTracker.Effects
{
    /// <summary>
    /// Forms side of the Android effect "com.privalin.BlurTranslucentEffect": the background colour
    /// channels, each from 0 to 1.
    /// </summary>
    public class BlurTranslucentEffect : RoutingEffect
    {
        public BlurTranslucentEffect() : base("com.privalin.BlurTranslucentEffect")
        {
        }

        public double DROIDR { get; set; }
        public double DROIDG { get; set; }
        public double DROIDB { get; set; }
        public double DROIDA { get; set; }
    }

    /// <summary>
    /// Forms side of the Android effect "com.privalin.OverScrollModeEffect"; for ListViews only.
    /// </summary>
    public class OverScrollModeEffect : RoutingEffect
    {
        public OverScrollModeEffect() : base("com.privalin.OverScrollModeEffect")
        {
        }
    }
}
