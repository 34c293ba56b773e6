// Stands in for ReactiveUI.XamForms' ReactiveContentView<T>: a ContentView whose ViewModel and BindingContext follow each other.
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    public class ReactiveContentView<TViewModel> : ContentView, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(TViewModel),
            typeof(ReactiveContentView<TViewModel>), propertyChanged: (b, o, n) => b.BindingContext = n);

        static ReactiveContentView() => ActivationForViewFetcher.EnsureRegistered();

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }
}
