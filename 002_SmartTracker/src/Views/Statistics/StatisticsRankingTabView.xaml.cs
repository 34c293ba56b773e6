/*
 * Code-behind for the ranking statistics tab. It localizes the title on iOS and paints both box
 * views with the ranking colour. It starts the calendar in week mode. It then binds the controls
 * to StatisticsRankingTabViewModel: commands and the date display kind one way, and tag options,
 * the selected tag, summary texts and the plot model two ways. All bindings are gathered in the
 * CompositeDisposable supplied to CreateBindings. DisposeElement releases the grouping selector.
 */
using System.Linq.Expressions;
using System.Reactive.Disposables;
using Newtonsoft.Json;
using OxyPlot.Axes;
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
    public partial class StatisticsRankingTabView : BaseReactiveContentPage<StatisticsRankingTabViewModel>
    {
        public StatisticsRankingTabView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = Services.Localization.GetText("TitleStatisticsRankingTabView");
            }

            // Both boxes read the same resource, so changing StatisticsRankingColor recolours them
            // together.
            BoxViewUp.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsRankingColor"];
            BoxViewDown.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["StatisticsRankingColor"];

            // Week is only the starting value; once the bindings run, the one-way DateShownKind
            // binding overwrites it with the view model's value.
            HorizontalCalendar.DateShownType = DateBy.Week;
        }

        public void DisposeElement()
        {
            // Nulling the field afterwards means later binding updates aimed at GroupingSelector
            // have no control to reach.
            GroupingSelector.Dispose();
            GroupingSelector = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.SelectedTagCommand, v => v.GroupingSelector.SelectedTagCommand));
            // This binding and the constructor both set DateShownType, and the view model's value
            // replaces the constructor's Week default.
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
