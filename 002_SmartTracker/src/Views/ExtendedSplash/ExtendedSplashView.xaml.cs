/*
 * Builds the splash page. On iOS only, it points the splash image at a folder chosen from the
 * environment name: Release maps to DEFAULT, and any other name is used as the folder itself.
 */
using SmartTracker.Environments;
using SmartTracker.ViewModels.ExtendedSplash;
using SmartTracker.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.ExtendedSplash
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedSplashView : BaseReactiveContentPage<ExtendedSplashViewModel>
    {

        public ExtendedSplashView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                var imageFolder = string.Empty;
                switch (AppInfo.EnvironmentName)
                {
                    case "Release":
                        imageFolder = "DEFAULT";
                        break;
                    default:
                        imageFolder = AppInfo.EnvironmentName;
                        break;
                }

                    ImgSplash.Source = imageFolder + "/Default-568h@2x.png";
            }
        }
    }
}
