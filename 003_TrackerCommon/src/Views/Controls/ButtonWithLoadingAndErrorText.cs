using System.Windows.Input;
using Xamarin.Forms;

namespace Tracker.Common.Views.Controls
{
    /// <summary>
    /// A rounded button that shows a running activity indicator instead of its text while
    /// IsExecuting, and its error text on the error background after a failed run
    /// (IsExecutingSucceed false).
    /// </summary>
    public class ButtonWithLoadingAndErrorText : ContentView
    {
        public static readonly BindableProperty CommandProperty = Create(nameof(Command), typeof(ICommand), null);
        public static readonly BindableProperty IsExecutingProperty = Create(nameof(IsExecuting), typeof(bool), false);
        public static readonly BindableProperty IsExecutingSucceedProperty = Create(nameof(IsExecutingSucceed), typeof(bool), true);
        public static readonly BindableProperty ButtonTextProperty = Create(nameof(ButtonText), typeof(string), null);
        public static readonly BindableProperty ButtonErrorTextProperty = Create(nameof(ButtonErrorText), typeof(string), null);
        public static readonly BindableProperty ButtonTextColorProperty = Create(nameof(ButtonTextColor), typeof(Color), Color.White);
        public static readonly BindableProperty ButtonBackgroundColorProperty = Create(nameof(ButtonBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ButtonErrorBackgroundColorProperty = Create(nameof(ButtonErrorBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ActivityIndicatorColorProperty = Create(nameof(ActivityIndicatorColor), typeof(Color), Color.White);
        public static readonly BindableProperty ButtonTextFontSizeProperty = Create(nameof(ButtonTextFontSize), typeof(double), 14d);
        public static readonly BindableProperty ButtonErrorTextFontSizeProperty = Create(nameof(ButtonErrorTextFontSize), typeof(double), 14d);
        public static readonly BindableProperty ButtonCornerRadiusProperty = Create(nameof(ButtonCornerRadius), typeof(int), 0);

        private readonly Button button = new Button();
        private readonly ActivityIndicator activityIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public ButtonWithLoadingAndErrorText()
        {
            Content = new Grid { Children = { button, activityIndicator } };
            Refresh();
        }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public bool IsExecuting { get => (bool)GetValue(IsExecutingProperty); set => SetValue(IsExecutingProperty, value); }
        public bool IsExecutingSucceed { get => (bool)GetValue(IsExecutingSucceedProperty); set => SetValue(IsExecutingSucceedProperty, value); }
        public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
        public string ButtonErrorText { get => (string)GetValue(ButtonErrorTextProperty); set => SetValue(ButtonErrorTextProperty, value); }
        public Color ButtonTextColor { get => (Color)GetValue(ButtonTextColorProperty); set => SetValue(ButtonTextColorProperty, value); }
        public Color ButtonBackgroundColor { get => (Color)GetValue(ButtonBackgroundColorProperty); set => SetValue(ButtonBackgroundColorProperty, value); }
        public Color ButtonErrorBackgroundColor { get => (Color)GetValue(ButtonErrorBackgroundColorProperty); set => SetValue(ButtonErrorBackgroundColorProperty, value); }
        public Color ActivityIndicatorColor { get => (Color)GetValue(ActivityIndicatorColorProperty); set => SetValue(ActivityIndicatorColorProperty, value); }
        public double ButtonTextFontSize { get => (double)GetValue(ButtonTextFontSizeProperty); set => SetValue(ButtonTextFontSizeProperty, value); }
        public double ButtonErrorTextFontSize { get => (double)GetValue(ButtonErrorTextFontSizeProperty); set => SetValue(ButtonErrorTextFontSizeProperty, value); }
        public int ButtonCornerRadius { get => (int)GetValue(ButtonCornerRadiusProperty); set => SetValue(ButtonCornerRadiusProperty, value); }

        private static BindableProperty Create(string name, System.Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(ButtonWithLoadingAndErrorText), defaultValue,
                                           propertyChanged: (b, o, n) => ((ButtonWithLoadingAndErrorText)b).Refresh());
        }

        private void Refresh()
        {
            bool failed = !IsExecuting && !IsExecutingSucceed;

            button.Command = Command;
            button.Text = IsExecuting ? string.Empty : failed ? ButtonErrorText : ButtonText;
            button.FontSize = failed ? ButtonErrorTextFontSize : ButtonTextFontSize;
            button.TextColor = ButtonTextColor;
            button.BackgroundColor = failed ? ButtonErrorBackgroundColor : ButtonBackgroundColor;
            button.CornerRadius = ButtonCornerRadius;
            activityIndicator.Color = ActivityIndicatorColor;
            activityIndicator.IsRunning = activityIndicator.IsVisible = IsExecuting;
        }
    }
}
