/*
 * Android effect that turns off over-scroll feedback on a list by setting its over-scroll mode to
 * Never when attached.
 */
using Android.Widget;
using SmartTracker.Droid.Effects;
using SmartTracker.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportEffect(typeof(SmartTracker.Droid.Effects.OverScrollModeEffect), "OverScrollModeEffect")]
namespace SmartTracker.Droid.Effects
{
    public class OverScrollModeEffect : PlatformEffect
    {
        /// <summary>
        /// The control must be an Android ListView, or the cast throws.
        /// </summary>
        protected override void OnAttached()
        {
            ((Android.Widget.ListView)Control).OverScrollMode = Android.Views.OverScrollMode.Never;
        }

        protected override void OnDetached()
        {
            // NOTHING TO DETACH
        }
    }
}
