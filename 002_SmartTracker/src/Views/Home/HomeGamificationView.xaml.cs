/*
 * Displays rank and trend figures from a HomeGamificationViewModel, wiring it up only once the
 * HomeView three levels up reports that view model as its current view. OnParentSet subscribes to
 * HomeView.CurrentView, and CurrentPageChanged assigns the view model, creates the bindings on
 * first use and forwards appearing and disappearing calls. Trend bindings turn each signed trend
 * into an unsigned number for the label. As a side effect they also pick an up or down arrow and
 * start a slide-and-fade animation.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.ViewModels.Home;
using SmartTracker.Views.Base;
using Xamarin.Forms;

namespace SmartTracker.Views.Home
{
    public partial class HomeGamificationView : BaseReactiveContentView<HomeGamificationViewModel>
    {
        /// <summary>
        /// Set after the first activation so ViewModel assignment and binding creation run once;
        /// later activations only call AppearingAsync.
        /// </summary>
        private bool isInitialized;

        public HomeGamificationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The HomeView is found by casting the grandparent's parent; if that cast yields null, no
        /// subscription is made and the view never receives a view model.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            (Parent?.Parent?.Parent as HomeView)?.WhenAnyValue(pv => pv.CurrentView)
                            .Subscribe(async value => await CurrentPageChanged(value));
        }

        private async Task CurrentPageChanged(ViewModels.Base.BaseReactiveViewModel currentView)
        {
            // A null current view is ignored, so neither appearing nor disappearing is signalled.
            if (currentView == null) return;

            // An exact type comparison, so a subclass of HomeGamificationViewModel would count as
            // a different page.
            if (currentView.GetType() == typeof(HomeGamificationViewModel))
            {
                if (!isInitialized)
                {
                    ViewModel = currentView as HomeGamificationViewModel;

                    CreateViewModelBindings();

                    isInitialized = true;
                }

                await ViewModel.AppearingAsync();
            }
            else
            {
                // Any other current view model is treated as this page disappearing.
                await ViewModel.DissapearingAsync();
            }
        }

        /// <summary>
        /// Rank values are two-way bound, while trends are one-way through converters. Each
        /// category trend is bound twice, once for its label text and once for its arrow image, so
        /// every trend change also starts an animation.
        /// </summary>
        private void CreateViewModelBindings()
        {
            this.Bind(ViewModel, vm => vm.Data.GlobalRank, v => v.LblPosition.Text);
            this.Bind(ViewModel, vm => vm.Data.OverspeedRank, v => v.LblOverSpeedPosition.Text);
            this.OneWayBind(ViewModel, vm => vm.Data.OverspeedTrend, v => v.LblOverSpeedTrend.Text, value => ShowAbsoluteValue(value));
            this.Bind(ViewModel, vm => vm.Data.IdleRank, v => v.LblIdlePosition.Text);
            this.OneWayBind(ViewModel, vm => vm.Data.IdleTrend, v => v.LblIdleTrend.Text, value => ShowAbsoluteValue(value));
            this.Bind(ViewModel, vm => vm.Data.EventsRank, v => v.LblEventsPosition.Text);
            this.OneWayBind(ViewModel, vm => vm.Data.EventsTrend, v => v.LblEventsTrend.Text, value => ShowAbsoluteValue(value));
            this.OneWayBind(ViewModel, vm => vm.Data.GlobalTrend, v => v.LblPositionTrend.Text, value => SetGeneralTrendImage(value, ImgTrendUp, ImgTrendDown, LblPositionTrend, nameof(LblPositionTrend)));
            this.OneWayBind(ViewModel, vm => vm.Data.OverspeedTrend, v => v.ImgOverSpeedTrend.Source, value => SetTrendImage(value, ImgOverSpeedTrend, LblOverSpeedTrend, nameof(ImgOverSpeedTrend)));
            this.OneWayBind(ViewModel, vm => vm.Data.IdleTrend, v => v.ImgIdleTrend.Source, value => SetTrendImage(value, ImgIdleTrend, LblIdleTrend, nameof(ImgIdleTrend)));
            this.OneWayBind(ViewModel, vm => vm.Data.EventsTrend, v => v.ImgEventsTrend.Source, value => SetTrendImage(value, ImgEventsTrend, LblEventsTrend, nameof(ImgEventsTrend)));
        }

        /// <summary>
        /// A value above zero selects the up icon and a start offset of 20; zero or below selects
        /// the down icon and -20. For example, 3 gives the up icon and -2 the down icon, and the
        /// chosen file name becomes the image source.
        /// </summary>
        private string SetTrendImage(int value, Image trendImage, Label trendLabel, string imageName)
        {
            string imageSrc = string.Empty;
            int transitionalYAnimationPosition = 0;

            if (value > 0)
            {
                imageSrc = "IconoTriangleUpWhite.png";

                transitionalYAnimationPosition = 20;

                SetAnimations(trendImage, trendLabel, imageName, imageSrc, transitionalYAnimationPosition);
            }
            else
            {
                imageSrc = "IconoTriangleDownWhite.png";

                transitionalYAnimationPosition = -20;

                SetAnimations(trendImage, trendLabel, imageName, imageSrc, transitionalYAnimationPosition);
            }

            return imageSrc;
        }

        /// <summary>
        /// Unlike SetTrendImage, this toggles two fixed images instead of returning a source,
        /// passing an empty source along. It returns the label text, so -4 yields "4".
        /// </summary>
        private string SetGeneralTrendImage(int value, Image trendUpImage, Image trendDownImage, Label trendLabel, string labelName)
        {
            string imageSrc = string.Empty;
            int transitionalYAnimationPosition = 0;

            if (value > 0)
            {
                transitionalYAnimationPosition = 20;

                // Only the matching arrow is shown.
                trendUpImage.IsVisible = true;
                trendDownImage.IsVisible = false;

                SetAnimations(trendUpImage, trendLabel, labelName, imageSrc, transitionalYAnimationPosition);
            }
            else
            {
                transitionalYAnimationPosition = -20;

                trendDownImage.IsVisible = true;
                trendUpImage.IsVisible = false;

                SetAnimations(trendDownImage, trendLabel, labelName, imageSrc, transitionalYAnimationPosition);
            }

            return ShowAbsoluteValue(value);
        }

        private void SetAnimations(Image trendImage, Label trendLabel, string imageName, string trendImageSource, int startAnimationPosition)
        {
            // The image and label slide from the start offset to 0 and fade from 0 to 1 in
            // parallel over the whole animation.
            var animation = new Animation(v => trendImage.TranslationY = v, startAnimationPosition, 0);
            animation.Add(0, 1, new Animation(v => trendImage.Opacity = v, 0, 1));
            animation.Add(0, 1, new Animation(v => trendLabel.TranslationY = v, startAnimationPosition, 0));
            animation.Add(0, 1, new Animation(v => trendLabel.Opacity = v, 0, 1));

            // The handle name combines the given name with "Animation", keeping each element's
            // animation distinct. It runs for 1000 ms with cubic-in easing, and when finished,
            // positions and opacity are set to their final values.
            animation.Commit(this, imageName + nameof(Animation), length: 1000, easing: Easing.CubicIn, finished: (v, c) =>
            {
                trendImage.TranslationY = 0;
                trendLabel.TranslationY = 0;
                trendImage.Opacity = 1;
                trendLabel.Opacity = 1;
            });
        }

        private string ShowAbsoluteValue(int value)
        {
            // The sign is dropped because the arrow already shows direction, so -7 becomes "7".
            return Math.Abs(value).ToString();
        }
    }
}
