// Stands in for ReactiveUI.XamForms' ReactiveTabbedPage<T>: a TabbedPage whose ViewModel and BindingContext follow each other.
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    public class ReactiveTabbedPage<TViewModel> : TabbedPage, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(TViewModel),
            typeof(ReactiveTabbedPage<TViewModel>), propertyChanged: (b, o, n) => b.BindingContext = n);

        static ReactiveTabbedPage() => ActivationForViewFetcher.EnsureRegistered();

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
