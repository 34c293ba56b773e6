/*
 * Code-behind for the driving-score statistics tab, laid out like the distance tab but with no
 * unit label. The constructor sets an iOS-only localized title and tints both box views from one
 * color resource. CreateBindings connects the view model to the grouping selector, calendar,
 * summary labels and plot, and DisposeElement releases the selector.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.Views.Base;
using Xamarin.Forms;

namespace SmartTracker.Views.Statistics
{
    public partial class StatisticsDriveScoringTabView : BaseReactiveContentPage<StatisticsDriveScoringTabViewModel>
    {
        public StatisticsDriveScoringTabView()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = Services.Localization.GetText("TitleStatisticsDriveScoringTabView");
            }
            // Both box views take the same resource; a missing key or a non-Color entry throws
            // here.
            BoxViewUp.BackgroundColor = (Color)Application.Current.Resources["StatisticsDriveScoringColor"];
            BoxViewDown.BackgroundColor = (Color)Application.Current.Resources["StatisticsDriveScoringColor"];
        }

        public void DisposeElement()
        {
            // The null-conditional call makes a repeated DisposeElement a no-op once the field is
            // cleared.
            GroupingSelector?.Dispose();
            GroupingSelector = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Commands and the date kind are one-way, from the view model into the controls.
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.SelectedTagCommand, v => v.GroupingSelector.SelectedTagCommand)
            );
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.DateShownKind, v => v.HorizontalCalendar.DateShownType)
            );
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.ChangedDateAsyncCommand, v => v.HorizontalCalendar.ChangedDateCommand)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.SelectionOptions, v => v.GroupingSelector.Tags)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.SelectedTag, v => v.GroupingSelector.SelectedTag)
            );
            // These two-way paths go through StatisticsData, so the labels follow it when it is
            // replaced.
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.StatisticsData.ResumeText, v => v.LblTextDifferenceFromLast.Text)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.StatisticsData.AverageValue, v => v.LblValueFromLast.Text)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.PlotModel, v => v.PlotView.Model)
            );
            // All bindings are collected in registerDisposable before it is handed to the base
            // page.
            return base.CreateBindings(registerDisposable);
        }
    }
}
