/*
 * Android half of a Xamarin.Forms effect: on attach it finds the matching shared effect on the
 * element and paints the native container's background with a color built from that effect's DROID
 * channel values. Nothing is undone on detach.
 */
using System;
using System.Linq;
using SmartTracker.Droid.Effects;
using SmartTracker.Effects;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ResolutionGroupName("com.privalin")]
[assembly: ExportEffect(typeof(SmartTracker.Droid.Effects.BlurTranslucentEffect), "BlurTranslucentEffect")]
namespace SmartTracker.Droid.Effects
{
    public class BlurTranslucentEffect : PlatformEffect
    {
        private SmartTracker.Effects.BlurTranslucentEffect effect;

        protected override void OnAttached()
        {
            // Takes the first effect of the shared type, so only one instance's values are used.
            effect = (SmartTracker.Effects.BlurTranslucentEffect)Element.Effects.Where(e => e is SmartTracker.Effects.BlurTranslucentEffect).FirstOrDefault();
            Container.SetBackgroundColor(GetColor());
        }

        protected override void OnDetached()
        {
        }

        Android.Graphics.Color GetColor()
        {
            // Each channel is scaled by 255 and rounded; a value of 0.5 gives 127.5, which
            // Convert.ToByte rounds to 128, while results outside 0–255 throw.
            byte R = Convert.ToByte(effect.DROIDR * 255);
            byte G = Convert.ToByte(effect.DROIDG * 255);
            byte B = Convert.ToByte(effect.DROIDB * 255);
            byte A = Convert.ToByte(effect.DROIDA * 255);
            return new Android.Graphics.Color(R,G,B,A);
        }
    }
}
