/*
 * Code-behind for a consumption statistics page that shows bars, an average value with a summary
 * text, and a plot. The constructor styles the fixed parts once, and CreateBindings wires view
 * model state to the grouping selector, horizontal calendar, labels and plot before handing the
 * same disposable set to the base page. DisposeElement releases the grouping selector separately
 * from those bindings.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Models.Config;
using SmartTracker.Services;
using SmartTracker.ViewModels.Statistics;
using SmartTracker.Views.Base;
using SmartTracker.Views.Controls;
using Xamarin.Forms;

namespace SmartTracker.Views.Statistics
{
    public partial class StatisticsConsumptionTabView : BaseReactiveContentPage<StatisticsConsumptionTabViewModel>
    {
        public StatisticsConsumptionTabView()
        {
            InitializeComponent();
            // Only iOS gets a title here; on other platforms the title is left untouched.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = Localization.GetText("TitleStatisticsConsumptionTabView");
            }
            // Both bars share one theme colour, and the cast needs that resource to hold a Color.
            BoxViewUp.BackgroundColor = (Color)(Application.Current.Resources["StatisticsConsumptionColor"]);
            BoxViewDown.BackgroundColor = (Color)(Application.Current.Resources["StatisticsConsumptionColor"]);
            // The unit text is set once, from the configuration at construction, so a later change
            // to the consumption unit does not refresh it.
            LblUnitFromLast.Text = Helpers.Translate.TranslateUnit.Instance.Translate(CommonsSettings.USER_CONFIGURATION_PARAMS.Consumption);
        }

        public void DisposeElement()
        {
            // The field is nulled after disposal, so this method can run only once per page
            // instance.
            this.GroupingSelector.Dispose();
            this.GroupingSelector = null;
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Commands and the calendar mode flow one way, from view model to controls.
            registerDisposable.Add(
                this.OneWayBind(
                    ViewModel,
                    vm => vm.SelectedTagCommand,
                    v => v.GroupingSelector.SelectedTagCommand));
            registerDisposable.Add(
                this.OneWayBind(
                    ViewModel,
                    vm => vm.DateShownKind,
                    v => v.HorizontalCalendar.DateShownType));
            registerDisposable.Add(
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ChangedDateAsyncCommand,
                    v => v.HorizontalCalendar.ChangedDateCommand));
            // Two-way binding lets tag changes made in the selector flow back into the view model.
            registerDisposable.Add(
                this.Bind(
                    ViewModel,
                    vm => vm.SelectionOptions,
                    v => v.GroupingSelector.Tags));
            registerDisposable.Add(
                this.Bind(
                    ViewModel,
                    vm => vm.SelectedTag,
                    v => v.GroupingSelector.SelectedTag));
            // The nested path is followed, so replacing StatisticsData also updates the label.
            registerDisposable.Add(
                    this.Bind(
                        ViewModel,
                        vm => vm.StatisticsData.ResumeText,
                        v => v.LblTextDifferenceFromLast.Text));
            registerDisposable.Add(
                    this.Bind(
                        ViewModel,
                        vm => vm.StatisticsData.AverageValue,
                        v => v.LblValueFromLast.Text));
            registerDisposable.Add(
                this.Bind(
                    ViewModel,
                    vm => vm.PlotModel,
                    v => v.PlotView.Model));

            // The base page receives the same composite, so its bindings are released together
            // with these.
            return base.CreateBindings(registerDisposable);
        }
    }
}
