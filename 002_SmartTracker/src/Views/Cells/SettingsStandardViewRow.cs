using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartTracker.Views.Cells
{
    /// <summary>
    /// A settings row showing OptionText; tapping it runs Command.
    /// </summary>
    public class SettingsStandardViewRow : ContentView
    {
        public static readonly BindableProperty OptionTextProperty =
            BindableProperty.Create(nameof(OptionText), typeof(string), typeof(SettingsStandardViewRow), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SettingsStandardViewRow)b).label.Text = (string)n);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SettingsStandardViewRow), null,
                propertyChanged: (b, o, n) => ((SettingsStandardViewRow)b).tap.Command = (ICommand)n);

        private readonly Label label = new Label { Margin = new Thickness(15, 12), VerticalOptions = LayoutOptions.Center };
        private readonly TapGestureRecognizer tap = new TapGestureRecognizer();

        public SettingsStandardViewRow()
        {
            Content = label;
            GestureRecognizers.Add(tap);
        }

        public string OptionText
        {
            get { return (string)GetValue(OptionTextProperty); }
            set { SetValue(OptionTextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    /// <summary>
    /// A section header between settings rows.
    /// </summary>
    public class SettingsHeaderViewRow : ContentView
    {
        public SettingsHeaderViewRow()
        {
            Content = new BoxView { HeightRequest = 20 };
        }
    }

    /// <summary>
    /// A settings row showing the image at ImageUrl (an absolute URL or a local file); tapping it runs Command.
    /// </summary>
    public class SettingsImageViewRow : ContentView
    {
        public static readonly BindableProperty ImageUrlProperty =
            BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(SettingsImageViewRow), null,
                propertyChanged: (b, o, n) => ((SettingsImageViewRow)b).image.Source = ToImageSource((string)n));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SettingsImageViewRow), null,
                propertyChanged: (b, o, n) => ((SettingsImageViewRow)b).tap.Command = (ICommand)n);

        private readonly Image image = new Image { HeightRequest = 80, WidthRequest = 80, Margin = new Thickness(15, 10) };
        private readonly TapGestureRecognizer tap = new TapGestureRecognizer();

        public SettingsImageViewRow()
        {
            Content = image;
            GestureRecognizers.Add(tap);
        }

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static ImageSource ToImageSource(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile ? ImageSource.FromUri(uri) : ImageSource.FromFile(url);
        }
    }
}
