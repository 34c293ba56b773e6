/*
 * Gives a RoundedBoxView a rounded, bordered background on Android by calling the InitializeFrom
 * extension on the renderer's own view. isInitialized records whether the background has been
 * built for the current element. OnElementChanged resets it, so the next property change builds
 * the background again.
 */
using SmartTracker.Droid.Renderers;
using SmartTracker.Droid.Renderers.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SmartTracker.Views.Controls.RoundedBoxView), typeof(SmartTracker.Droid.Renderers.RoundedBoxViewRenderer))]
namespace SmartTracker.Droid.Renderers
{
    using System.ComponentModel;
    using Android.Graphics;
    using Android.OS;
    using SmartTracker.Views.Controls;

    public class RoundedBoxViewRenderer : ViewRenderer<RoundedBoxView, global::Android.Views.View>
    {
        private bool isInitialized;

        /// <summary>
        /// Does nothing when called.
        /// </summary>
        public static void Init()
        {
        }

        private RoundedBoxView formControl => this.Element;

        protected override void OnElementChanged(ElementChangedEventArgs<RoundedBoxView> e)
        {
            base.OnElementChanged(e);

            this.isInitialized = false;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The first property change, BackgroundColor included, builds the background and marks
            // the view initialised. Later colour or CornerRadius changes rebuild it.
            if (e.PropertyName == RoundedBoxView.BackgroundColorProperty.PropertyName && !this.isInitialized)
            {
                this.InitializeFrom(this.formControl);
                this.isInitialized = true;
            }
            else if (e.PropertyName == RoundedBoxView.BackgroundColorProperty.PropertyName && this.isInitialized)
            {
                this.InitializeFrom(this.formControl);
            }
            else if (e.PropertyName == RoundedBoxView.CornerRadiusProperty.PropertyName && this.isInitialized)
            {
                // Each rebuild makes a whole new drawable, so colour, radius and border are all
                // read again from the control. After initialisation only BackgroundColor and
                // CornerRadius changes get here. A later BorderColor, BorderThickness or other
                // change leaves the drawable as it is.
                this.InitializeFrom(this.formControl);
            }
            else if (!this.isInitialized)
            {
                this.InitializeFrom(this.formControl);
                this.isInitialized = true;
            }
        }
    }
}
