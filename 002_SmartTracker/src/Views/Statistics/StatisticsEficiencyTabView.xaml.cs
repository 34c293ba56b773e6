/*
 * Code-behind for the efficiency statistics tab. It localizes the title on iOS and paints both box
 * views with the efficiency colour. It then links the grouping selector, horizontal calendar,
 * labels and plot to StatisticsEficiencyTabViewModel through ReactiveUI bindings. Commands and the
 * date display kind flow one way, from the view model into the controls. Tag options, the selected
 * tag, both summary texts and the plot model use two-way Bind. DisposeElement releases the
 * grouping selector that several bindings target.
 */
using System.Linq.Expressions;
using System.Reactive.Disposables;
using Newtonsoft.Json;
using ReactiveUI;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.Views.Base;
using SmartTracker.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Statistics
{
    public partial class StatisticsEficiencyTabView : BaseReactiveContentPage<StatisticsEficiencyTabViewModel>
    {
        public StatisticsEficiencyTabView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = Services.Localization.GetText("TitleStatisticsEficiencyTabView");
            }

            // The cast throws if the resource key is missing or its value is not a Color.
            BoxViewUp.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsEfficiencyColor"];
            BoxViewDown.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsEfficiencyColor"];

        }

        public void DisposeElement()
        {
            // Afterwards GroupingSelector is null, so the bindings that target it can no longer
            // reach a control.
            GroupingSelector.Dispose();
            GroupingSelector = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Each binding goes into registerDisposable, so disposing that collection detaches
            // every binding made here.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.SelectedTagCommand, v => v.GroupingSelector.SelectedTagCommand));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.DateShownKind, v => v.HorizontalCalendar.DateShownType));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.ChangedDateAsyncCommand, v => v.HorizontalCalendar.ChangedDateCommand));

            registerDisposable.Add(this.Bind(ViewModel, vm => vm.SelectionOptions, v => v.GroupingSelector.Tags));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.SelectedTag, v => v.GroupingSelector.SelectedTag));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.StatisticsData.ResumeText, v => v.LblTextDifferenceFromLast.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.StatisticsData.AverageValue, v => v.LblValueFromLast.Text));
            registerDisposable.Add(this.Bind(ViewModel, vm => vm.PlotModel, v => v.PlotView.Model));

            // Passes the same collection, now holding nine bindings, to the base implementation
            // and returns its result.
            return base.CreateBindings(registerDisposable);
        }
    }
}
