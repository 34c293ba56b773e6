/*
 * Builds the tracker's tab bar from Page objects declared as XAML resources and keyed by
 * TrackerViewTab names. It keeps the view model's current tab and the window title matched to the
 * selected tab.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using SmartTracker.Services;
using Tracker.Common.Services;
using SmartTracker.Views.Base;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using SmartTracker.ViewModels.Tracker;
using Tracker.Common.Enums.Api;
using SmartTracker.Common;
using Xamarin.Forms;

namespace SmartTracker.Views.Tracker
{
	public partial class TrackerView : BaseReactiveTabbedView<TrackerViewModel>
	{
		private readonly ILocalizationService localizationService;

		public TrackerView()
        {
			this.localizationService = Xamarin.Forms.DependencyService.Get<ILocalizationService>();

			// This must run before AddPages, because the page resources it reads are created by
			// the XAML load.
			InitializeComponent();

			// The application resources must contain a "TabColor" entry.
			this.BarBackgroundColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TabColor"];

			this.AddPages();
		}

		protected override void OnCurrentPageChanged()
		{
			base.OnCurrentPageChanged();

            // ViewModel must already be set when the selected tab changes.
            ViewModel.CurrentTab = CurrentPage;
            
			this.Title = CurrentPage.Title;
		}

		private void AddPages()
		{
			// Tab order follows the configured list; tab kinds with no Page resource key in the XAML
			// are skipped, and a list with none of them shows every page.
			var tabs = CommonsSettings.TrackerViewTabs.Where(x => this.Resources.ContainsKey(x.ToString())).ToList();
			foreach (TrackerViewTab viewTab in tabs.Any() ? tabs : new List<TrackerViewTab> { TrackerViewTab.Status, TrackerViewTab.Vehicle, TrackerViewTab.Events })
			{
				// The resource key is the enum name, such as "Status".
				this.Children.Add((Page)this.Resources[viewTab.ToString()]);
			}
		}
	}
}
