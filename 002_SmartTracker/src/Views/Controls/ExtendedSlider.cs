/*
 * Slider subclass that snaps its value to multiples of StepValue. Both constructors subscribe to
 * ValueChanged, and the handler rounds each new value to the nearest step.
 */
using System;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class ExtendedSlider : Slider
    {

        public static readonly BindableProperty StepValueProperty
            = BindableProperty.Create(nameof(StepValue),
                                      typeof(double),
                                      typeof(ExtendedSlider),
                                      1d,
                                      BindingMode.OneWay);


        public double StepValue
        {
            get { return (double)GetValue(StepValueProperty); }
            set { SetValue(StepValueProperty, value); }
        }

        public ExtendedSlider()
        {
            ValueChanged += OnSliderValueChanged;
        }

        /// <summary>
        /// With StepValue 0.5 and a new value of 1.3, 1.3 / 0.5 = 2.6 rounds to 3, so Value becomes
        /// 1.5. That assignment raises ValueChanged again, but 1.5 maps to itself, so the value
        /// does not change further. Math.Round uses banker's rounding here, so 2.5 steps becomes 2.
        /// </summary>
        private void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newStep = Math.Round(e.NewValue / StepValue);
            Value = newStep * StepValue;
        }

        /// <summary>
        /// The base constructor sets curr before the handler is attached, so the initial value is
        /// not snapped when the slider is constructed.
        /// </summary>
        public ExtendedSlider(double min, double max, double curr) :
            base(min, max, curr)
        {
            ValueChanged += OnSliderValueChanged;
        }
    }
}
