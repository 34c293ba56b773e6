/*
 * Turns a millisecond count, taken from the string form of any object, into a seconds string for
 * ReactiveUI bindings, reporting success every time.
 */
using System;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using ReactiveUI;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Settings
{
    internal class MilisecondsToSecondsStringConverter : IBindingTypeConverter, IEnableLogger
    {
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            return 1;
        }

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            long timerMilis = 0;
            // If the parse fails, TryParse leaves timerMilis at 0, so null or non-numeric input
            // gives "0".
            long.TryParse(from?.ToString(), out timerMilis);

            if(timerMilis > 0)
            {
                // Float division keeps the fraction, so 1500 becomes "1.5".
                result = (timerMilis / 1000f).ToString();
            }
            else
            {
                result = "0";
            }

            return true;
        }
    }
}
