// Stands in for ReactiveUI.XamForms' activation fetcher: pages are active between Appearing and Disappearing, views while visible.
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using Splat;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        static bool registered;

        // Called by the static ctors of the reactive pages and views, so it is in place before their first WhenActivated.
        internal static void EnsureRegistered()
        {
            if (registered) return;
            registered = true;
            Locator.CurrentMutable.Register(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
        }

        public int GetAffinityForView(Type view) => typeof(VisualElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (view is Page page)
            {
                return Observable.FromEventPattern(h => page.Appearing += h, h => page.Appearing -= h).Select(_ => true)
                    .Merge(Observable.FromEventPattern(h => page.Disappearing += h, h => page.Disappearing -= h).Select(_ => false));
            }

            var element = (VisualElement)view;
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(h => element.PropertyChanged += h, h => element.PropertyChanged -= h)
                .Where(e => e.EventArgs.PropertyName == nameof(VisualElement.IsVisible))
                .Select(_ => element.IsVisible)
                .StartWith(element.IsVisible)
                .DistinctUntilChanged();
        }
    }
}
