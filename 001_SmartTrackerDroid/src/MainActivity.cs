using Android.App;
using Android.Content;
using Android.OS;

namespace SmartTracker.Droid
{
    /// <summary>
    /// The launcher activity: it starts Xamarin.Forms and loads the shared app.
    /// </summary>
    [Activity(Label = "SmartTracker", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// The running main activity, which services started from shared code use as their context.
        /// </summary>
        public static Context mainActivityContext;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mainActivityContext = this;

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            SmartTracker.Services.SharedServices.RegisterPlatformServices = Services.Platform.PlatformServices.Register;
            LoadApplication(new App());
        }
    }
}
