/*
 * A settings row that shows a title label and a switch, driven by two bindable properties. Setting
 * Text or SwitchIsTrue stores the value through the bindable-property system, whose change
 * callback casts the sender back to the row and copies the new value into LblTitleText or
 * MainSwitch. The copy runs one way, from property to control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Cells
{
    public partial class SettingsSwitchViewRow : ContentView
    {
        /// <summary>
        /// No default is given, so Text starts as null and the label keeps its markup text until a
        /// value is set.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string),
                                                                                typeof(SettingsSwitchViewRow),
                                                                                propertyChanged: TextPropertyChanged);

        /// <summary>
        /// Because change callbacks fire only when the value actually changes, binding false at
        /// first leaves MainSwitch in its markup state.
        /// </summary>
        public static readonly BindableProperty SwitchIsTrueProperty = BindableProperty.Create("SwitchIsTrue", typeof(bool),
                                                                              typeof(SettingsSwitchViewRow),
                                                                              defaultValue: false,
                                                                              propertyChanged: SwitchIsTruePropertyChanged);



        public SettingsSwitchViewRow()
        {
            // Must run first, because it creates LblTitleText and MainSwitch, which the change
            // callbacks write to. Only the inner grid binds to this row, so the row itself keeps
            // the page's binding context for its own Text and SwitchIsTrue.
            InitializeComponent();
            MainStack.BindingContext = this;
        }

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }

        public bool SwitchIsTrue
        {
            set { SetValue(SwitchIsTrueProperty, value); }
            get { return (bool)GetValue(SwitchIsTrueProperty); }
        }


        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SettingsSwitchViewRow row = (SettingsSwitchViewRow)bindable;
            row.LblTitleText.Text = (string)newValue;
        }

        private static void SwitchIsTruePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SettingsSwitchViewRow row = (SettingsSwitchViewRow)bindable;
            // The unboxing cast is sound because the property is declared as bool.
            row.MainSwitch.IsToggled = (bool)newValue;
        }
    }
}
