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

			// Must run before AddPages, which reads the pages from the XAML resources.
			InitializeComponent();

			this.BarBackgroundColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TabColor"];

			this.AddPages();
		}

		protected override void OnCurrentPageChanged()
		{
			base.OnCurrentPageChanged();

            ViewModel.CurrentTab = CurrentPage;
            
			this.Title = CurrentPage.Title;
		}

		private void AddPages()
		{
			foreach (TrackerViewTab viewTab in CommonsSettings.TrackerViewTabs)
			{
				// Tab order follows the configured list, and each tab kind's name must match a
				// Page resource key in the XAML; a missing key throws.
				this.Children.Add((Page)this.Resources[viewTab.ToString()]);
			}
		}
	}
}
