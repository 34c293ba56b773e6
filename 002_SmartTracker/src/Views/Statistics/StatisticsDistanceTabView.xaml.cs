/*
 * Code-behind for the drive distance statistics tab. The constructor sets an iOS-only localized
 * title, tints two box views from a shared color resource and fills the distance unit label.
 * CreateBindings then connects the view model to a grouping selector, a horizontal calendar, two
 * summary labels and a plot. DisposeElement releases the grouping selector separately from the
 * bindings.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Helpers.Translate;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.Views.Base;
using Xamarin.Forms;

namespace SmartTracker.Views.Statistics
{
    public partial class StatisticsDistanceTabView : BaseReactiveContentPage<StatisticsDistanceTabViewModel>
    {
        public StatisticsDistanceTabView()
        {
            InitializeComponent();
            // The title is assigned only on iOS; on other platforms it stays as the XAML or base
            // page leaves it.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = Services.Localization.GetText("TitleStatisticsDistanceTabView");
            }
            // The resource indexer throws if the key is missing, and the cast fails if the entry
            // is not a Color.
            BoxViewUp.BackgroundColor = (Color)Application.Current.Resources["StatisticsDistanceColor"];
            BoxViewDown.BackgroundColor = (Color)Application.Current.Resources["StatisticsDistanceColor"];

            // The unit is read from the user configuration once, at construction.
            LblUnitFromLast.Text = TranslateUnit.Instance.Translate(CommonsSettings.USER_CONFIGURATION_PARAMS.Distance);
        }

        /// <summary>
        /// Disposes the selector and clears the field; a second call would dereference the now-null
        /// field.
        /// </summary>
        public void DisposeElement()
        {
            GroupingSelector.Dispose();
            GroupingSelector = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // OneWayBind only pushes values from the view model into the controls and never writes
            // them back.
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.SelectedTagCommand, v => v.GroupingSelector.SelectedTagCommand)
            );
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.DateShownKind, v => v.HorizontalCalendar.DateShownType)
            );
            registerDisposable.Add(
                this.OneWayBind(ViewModel, vm => vm.ChangedDateAsyncCommand, v => v.HorizontalCalendar.ChangedDateCommand)
            );
            // Bind is two-way, so a tag picked in the selector flows back into SelectedTag.
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.SelectionOptions, v => v.GroupingSelector.Tags)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.SelectedTag, v => v.GroupingSelector.SelectedTag)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.StatisticsData.ResumeText, v => v.LblTextDifferenceFromLast.Text)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.StatisticsData.AverageValue, v => v.LblValueFromLast.Text)
            );
            registerDisposable.Add(
                this.Bind(ViewModel, vm => vm.PlotModel, v => v.PlotView.Model)
            );
            // Every binding sits in registerDisposable, so disposing that composite removes them
            // all; the base implementation receives it last.
            return base.CreateBindings(registerDisposable);
        }
    }
}
