/*
 * Shows the setting's photo and offers take-picture and select-picture buttons, both bound to
 * commands on the shared detail view model. Bindings are created once, when the view first gets a
 * parent, and the image follows the view model's PathImage through ImageSourceConverter.
 */
using System;
using Tracker.Common.Enums.Settings;
using Plugin.Media.Abstractions;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Models;
using SmartTracker.ViewModels.Navigation;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.BaseContents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Keyboard = Xamarin.Forms.Keyboard;
using SmartTracker.Enums;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailChangeImageView : SettingsDetailBaseView
    {
        public SettingsDetailChangeImageView(SettingsDetailViewModel viewmodel) : base(viewmodel)
        {
            InitializeComponent();
        }

        protected override void CreateBindings()
        {
            // Runs first so the base marks the bindings as created before this view adds its own.
            base.CreateBindings();

            this.OneWayBind(ViewModel, vm => vm.PathImage, v => v.ImgPhoto.Source, ImageSourceConverter);
            this.OneWayBind(ViewModel, vm => vm.TakePictureCommand, v => v.TakePicture.Command);
            this.OneWayBind(ViewModel, vm => vm.SelectPictureCommand, v => v.SelectPicture.Command);
        }

        /// <summary>
        /// Maps the view model's (kind, path) pair to an image source; no pair yet yields null,
        /// which leaves the image empty.
        /// </summary>
        private ImageSource ImageSourceConverter(Tuple<TypePath, string> path)
        {
            ImageSource result = null;
            // Local is handled exactly like File: both load from a file path.
            if (path?.Item1 == TypePath.File || path?.Item1 == TypePath.Local)
            {
                result = ImageSource.FromFile(path.Item2);
            }
            else if (path?.Item1 == TypePath.Url)
            {
                // UriKind.Absolute makes a relative or malformed Url string throw
                // UriFormatException here instead of loading nothing.
                result = ImageSource.FromUri(new Uri(path.Item2, UriKind.Absolute));
            }

            return result;
        }
    }
}
