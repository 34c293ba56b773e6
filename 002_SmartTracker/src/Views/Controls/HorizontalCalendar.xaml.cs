/*
 * Shows a date as three labels: a centred main label with the current week, month or year, and
 * dimmed side labels for the neighbouring periods. Taps on a side label or chevron step DateToShow
 * back or forward by one period. DateToShowPropertyChanged is the single path from any date change
 * to the screen: it first runs ChangedDateCommand with the new date, then picks a sliding or
 * fading update from animationKind. Every label update is posted to the main thread and waits on
 * the shared isExecutingAnimation flag, so only one animation changes the labels at a time.
 */
using SmartTracker.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public partial class HorizontalCalendar : ContentView
    {
        /// <summary>
        /// Bound command that DateToShowPropertyChanged runs with the new DateTime as its parameter
        /// on every change of DateToShow. Its CanExecute is asked with null, not with the date.
        /// </summary>
        public static readonly BindableProperty ChangedDateCommandProperty = BindableProperty.Create("ChangedDateCommand", typeof(ICommand), typeof(HorizontalCalendar), null, BindingMode.TwoWay);
        public static readonly BindableProperty ShowActualDateProperty = BindableProperty.Create("ShowActualDate", typeof(ICommand), typeof(HorizontalCalendar), null, BindingMode.TwoWay);
        /// <summary>
        /// Changing the display mode resets DateToShow to the current time in
        /// DateShownTypePropertyChanged, so the labels are rebuilt for the new mode.
        /// </summary>
        public static readonly BindableProperty DateShownTypeProperty = BindableProperty.Create("DateShownType", typeof(DateBy), typeof(HorizontalCalendar), DateBy.Monthly, BindingMode.OneWay, null, DateShownTypePropertyChanged);
        /// <summary>
        /// The default DateTime.Now is evaluated once, inside the static initializer, so it holds
        /// the time at which the type was first initialized, not the time an instance was created.
        /// </summary>
        public static readonly BindableProperty DateToShowProperty = BindableProperty.Create("DateToShow", typeof(DateTime), typeof(HorizontalCalendar), DateTime.Now, BindingMode.OneWay, null, DateToShowPropertyChanged);
        public static readonly BindableProperty CultureProperty = BindableProperty.Create("Culture", typeof(CultureInfo), typeof(HorizontalCalendar), CultureInfo.CurrentUICulture, BindingMode.TwoWay);
        /// <summary>
        /// Drives both LblLeft and LblRight through TextColorSideLabelPropertyChanged.
        /// </summary>
        public static readonly BindableProperty TextColorSideLabelProperty = BindableProperty.Create("TextColorSideLabel", typeof(Color), typeof(HorizontalCalendar), Color.Gray, BindingMode.TwoWay, null, TextColorSideLabelPropertyChanged);

        public static readonly BindableProperty TextColorMainLabelProperty = BindableProperty.Create("TextColorMainLabel", typeof(Color), typeof(HorizontalCalendar), Color.Black, BindingMode.TwoWay , null, TextColorMainLabelPropertyChanged);

        /// <summary>
        /// Direction of the next date change: ToLeft and ToRight are set by the tap handlers, and
        /// Simple means a fade with no sliding.
        /// </summary>
        enum AnimationKind { Simple, ToLeft, ToRight };

        /// <summary>
        /// Read by DateToShowPropertyChanged and put back to Simple after each directional update,
        /// so only the change caused by a tap slides.
        /// </summary>
        AnimationKind animationKind;
        /// <summary>
        /// Matches an M together with the word characters that follow it, so a month token of any
        /// length is found and can be replaced.
        /// </summary>
        readonly Regex regex;
        /// <summary>
        /// Culture's month-day pattern with its month token forced to the abbreviated form; it
        /// formats the week side labels.
        /// </summary>
        readonly string monthDayPattern;
        /// <summary>
        /// Culture's short date pattern with slashes turned into spaces and the month forced to the
        /// abbreviated form; it formats both lines of the week text.
        /// </summary>
        readonly string shortDatePattern;

        // A label update that comes while another animation runs waits for it to end.
        bool isExecutingAnimation;

        public HorizontalCalendar()
        {
            // Culture is set before the patterns below are built from it. The patterns are built
            // only here, so a later change of Culture does not change how weeks are formatted.
            Culture = CultureInfo.CurrentUICulture;

            InitializeComponent();

            LblMain.CorrectionSize = 1.0f;

            regex = new Regex("([M])\\w*");
            monthDayPattern = regex.Replace(Culture.DateTimeFormat.MonthDayPattern, "MMM");
            // For example, a short date pattern of M/d/yyyy becomes "M d yyyy" and then "MMM d
            // yyyy". In "dd.MM.yyyy" the dot ends the match, which gives "dd.MMM.yyyy".
            shortDatePattern = regex.Replace(Culture.DateTimeFormat.ShortDatePattern.Replace("/", " "), "MMM");

            // Fills the labels from the default DateToShow and DateShownType. No tap has happened
            // yet, so the fade path is used.
            UpdateValuesWithSimpleAnimations();

            // Each side has two tap targets, its label and its chevron, and both run the same
            // handler.
            LblLeft.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(LeftCommandExecute) });
            ChevronLeft.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(LeftCommandExecute) });
            LblRight.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(RightCommandExecute) });
            ChevronRight.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(RightCommandExecute) });

            // Sizes LblMain from whatever height gridCalendar has at this moment.
            ResizeLabels();
        }

        #region Properties
        public ICommand ChangedDateCommand
        {
            get => (ICommand)GetValue(ChangedDateCommandProperty);
            set => SetValue(ChangedDateCommandProperty, value);
        }

        public ICommand ShowActualDate
        {
            get => (ICommand)GetValue(ShowActualDateProperty);
            set => SetValue(ShowActualDateProperty, value);
        }

        public DateBy DateShownType
        {
            get => (DateBy)GetValue(DateShownTypeProperty);
            set => SetValue(DateShownTypeProperty, value);
        }

        public DateTime DateToShow
        {
            get => (DateTime)GetValue(DateToShowProperty);
            set => SetValue(DateToShowProperty, value);
        }

        public CultureInfo Culture
        {
            get => (CultureInfo)GetValue(CultureProperty);
            set => SetValue(CultureProperty, value);
        }

        public Color TextColorSideLabel
        {
            get => (Color)GetValue(TextColorSideLabelProperty);
            set => SetValue(TextColorSideLabelProperty, value);
        }

        public Color TextColorMainLabel
        {
            get => (Color)GetValue(TextColorMainLabelProperty);
            set => SetValue(TextColorMainLabelProperty, value);
        }

        #endregion

        #region OnChanged
        /// <summary>
        /// Sets DateToShow, which runs DateToShowPropertyChanged and therefore ChangedDateCommand
        /// as well.
        /// </summary>
        static void DateShownTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((HorizontalCalendar)bindable).DateToShow = DateTime.Now;
        }

        /// <summary>
        /// Writes the colour straight onto both side labels, so they always share one colour.
        /// </summary>
        static void TextColorSideLabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (HorizontalCalendar)bindable;
            calendar.LblLeft.TextColor = (Color)newValue;
            calendar.LblRight.TextColor = (Color)newValue;
        }

        static void TextColorMainLabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (HorizontalCalendar)bindable;
            calendar.LblMain.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Runs for every change of DateToShow, whether it comes from a binding, a tap or a change
        /// of DateShownType.
        /// </summary>
        static void DateToShowPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (HorizontalCalendar)bindable;

            // The command runs first, before any label changes, and the label update is only
            // queued after it.
            if (calendar.ChangedDateCommand != null && calendar.ChangedDateCommand.CanExecute(null))
                calendar.ChangedDateCommand.Execute((DateTime)newValue);

            // The mapping is crossed on purpose. A left tap (going back in time) runs the "to
            // right" animation, which slides the old text out to the right and brings the new text
            // in from the left. A right tap does the opposite.
            switch(calendar.animationKind)
            {
                case AnimationKind.ToLeft:
                    calendar.UpdateValuesWithAnimationsToRight();
                    break;
                case AnimationKind.ToRight:
                    calendar.UpdateValuesWithAnimationsToLeft();
                    break;
                case AnimationKind.Simple:
                    calendar.UpdateValuesWithSimpleAnimations();
                    break;
            }
        }
        #endregion

        #region Update Values

        // ---------------------------------------- WITH ANIMATIONS!!! --------------------------------------------

        void UpdateValuesWithAnimationsToLeft()
        {
            // A DateBy value not listed here leaves the labels unchanged, but animationKind is
            // still reset below.
            switch (DateShownType)
            {
                case DateBy.Week:
                    SetLabelsByWeekWithAnimationToLeft();
                    break;
                case DateBy.Monthly:
                    SetLabelsByMonthWithAnimationToLeft();
                    break;
                case DateBy.Year:
                    SetLabelsByYearWithAnimationToLeft();
                    break;
            }

            // The reset happens right after the animation is queued, not when it ends, so a later
            // non-tap change of DateToShow fades.
            animationKind = AnimationKind.Simple;
        }

        void UpdateValuesWithAnimationsToRight()
        {
            switch (DateShownType)
            {
                case DateBy.Week:
                    SetLabelsByWeekWithAnimationToRight();
                    break;
                case DateBy.Monthly:
                    SetLabelsByMonthWithAnimationToRight();
                    break;
                case DateBy.Year:
                    SetLabelsByYearWithAnimationToRight();
                    break;
            }

            animationKind = AnimationKind.Simple;
        }

        /// <summary>
        /// Fade-only path, used at construction and for any change of DateToShow not started by a
        /// tap.
        /// </summary>
        void UpdateValuesWithSimpleAnimations()
        {
            switch (DateShownType)
            {
                case DateBy.Week:
                    SetLabelsByWeek();
                    break;
                case DateBy.Monthly:
                    SetLabelsByMonth();
                    break;
                case DateBy.Year:
                    SetLabelsByYear();
                    break;
            }
        }

        // ---------------------------------------- WITH ANIMATIONS!!! --------------------------------------------
        #region Set Values With Animations

        void SetLabelsByWeekWithAnimationToLeft()
        {
            // DayOfWeek counts from Sunday = 0, so this steps back to the Sunday that starts the
            // ISO-agnostic Sunday-based week holding DateToShow.
            var sunday = DateToShow.AddDays(-(int)DateToShow.DayOfWeek);

            var weekText = new StringBuilder();
            DateTime firstDay;

            // Moves from that Sunday to the culture's first weekday. Take a Monday-first culture
            // (1). If DateToShow is a Wednesday (3), firstDay = sunday + 1, the Monday of that
            // week. If DateToShow is a Sunday (0), then 0 < 1, so firstDay = sunday + 1 − 7, the
            // Monday six days earlier. DateToShow then ends the week.
            if (DateToShow.DayOfWeek < Culture.DateTimeFormat.FirstDayOfWeek)
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek - 7);
            else
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek);

            // The main text has two lines: the first day and the seventh day (firstDay + 6).
            weekText.Append(firstDay.ToString(shortDatePattern, Culture));
            weekText.Append("\n");
            weekText.Append(firstDay.AddDays(6).ToString(shortDatePattern, Culture));

            // The texts are computed before queuing, so this update shows the week for the date at
            // call time. The loop polls every 50 ms until no other label animation is running.
            // Check and set happen with no await between them on the main thread, so only one
            // waiter gets in. Waiters resume in whatever order their delays finish.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;
                // The side labels show the first day of the previous and the next week in the
                // short month-day format.
                await SetLabelsWithAnimationToLeft(firstDay.AddDays(-7).ToString(monthDayPattern, Culture), weekText.ToString(), firstDay.AddDays(7).ToString(monthDayPattern, Culture));
                isExecutingAnimation = false;
            });
        }

        void SetLabelsByMonthWithAnimationToLeft()
        {
            // The texts are read inside the queued action, after the wait, so they reflect
            // DateToShow as it is when the action runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);
                isExecutingAnimation = true;

                var timeToLeft = DateToShow.AddMonths(-1).ToString("MMM", Culture).ToUpper();
                // "Y" is the culture's year-month pattern, upper-cased like the abbreviated
                // neighbour month names.
                var mainText = DateToShow.ToString("Y", Culture).ToUpper();
                var timetoRight = DateToShow.AddMonths(1).ToString("MMM", Culture).ToUpper();

                await SetLabelsWithAnimationToLeft(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }

        void SetLabelsByYearWithAnimationToLeft()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);
                isExecutingAnimation = true;

                var timeToLeft = DateToShow.AddYears(-1).ToString("yyyy", Culture).ToUpper();
                // The year text is digits only, so leaving out ToUpper here changes nothing.
                var mainText = DateToShow.ToString("yyyy", Culture);
                var timetoRight = DateToShow.AddYears(1).ToString("yyyy", Culture).ToUpper();

                await SetLabelsWithAnimationToLeft(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }

        void SetLabelsByWeekWithAnimationToRight()
        {
            // Same week calculation as SetLabelsByWeekWithAnimationToLeft; only the animation it
            // awaits differs.
            var sunday = DateToShow.AddDays(-(int)DateToShow.DayOfWeek);

            var weekText = new StringBuilder();
            DateTime firstDay;

            if (DateToShow.DayOfWeek < Culture.DateTimeFormat.FirstDayOfWeek)
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek - 7);
            else
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek);

            weekText.Append(firstDay.ToString(shortDatePattern, Culture));
            weekText.Append("\n");
            weekText.Append(firstDay.AddDays(6).ToString(shortDatePattern, Culture));

            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;
                await SetLabelsWithAnimationToRight(firstDay.AddDays(-7).ToString(monthDayPattern, Culture), weekText.ToString(), firstDay.AddDays(7).ToString(monthDayPattern, Culture));
                isExecutingAnimation = false;
            });
        }

        void SetLabelsByMonthWithAnimationToRight()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;
                var timeToLeft = DateToShow.AddMonths(-1).ToString("MMM", Culture).ToUpper();
                var mainText = DateToShow.ToString("Y", Culture).ToUpper();
                var timetoRight = DateToShow.AddMonths(1).ToString("MMM", Culture).ToUpper();

                await SetLabelsWithAnimationToRight(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }

        void SetLabelsByYearWithAnimationToRight()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;

                var timeToLeft = DateToShow.AddYears(-1).ToString("yyyy", Culture).ToUpper();
                var mainText = DateToShow.ToString("yyyy", Culture);
                var timetoRight = DateToShow.AddYears(1).ToString("yyyy", Culture).ToUpper();

                await SetLabelsWithAnimationToRight(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }
        #endregion

        #region Set Values Without Animations
        /// <summary>
        /// Week texts for the fade path, calculated the same way as in the sliding variants.
        /// </summary>
        void SetLabelsByWeek()
        {
            var sunday = DateToShow.AddDays(-(int)DateToShow.DayOfWeek);

            var weekText = new StringBuilder();
            DateTime firstDay;

            if (DateToShow.DayOfWeek < Culture.DateTimeFormat.FirstDayOfWeek)
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek - 7);
            else
                firstDay = sunday.AddDays((int)Culture.DateTimeFormat.FirstDayOfWeek);

            weekText.Append(firstDay.ToString(shortDatePattern, Culture));
            weekText.Append("\n");
            weekText.Append(firstDay.AddDays(6).ToString(shortDatePattern, Culture));

            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;
                await SetLabelsWithAnimationFadeTo(firstDay.AddDays(-7).ToString(monthDayPattern, Culture), weekText.ToString(), firstDay.AddDays(7).ToString(monthDayPattern, Culture));
                isExecutingAnimation = false;
            });
        }

        /// <summary>
        /// Month texts for the fade path. Like the sliding month variants, they are read after the
        /// wait.
        /// </summary>
        void SetLabelsByMonth()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;
                var timeToLeft = DateToShow.AddMonths(-1).ToString("MMM", Culture).ToUpper();
                var mainText = DateToShow.ToString("Y", Culture).ToUpper();
                var timetoRight = DateToShow.AddMonths(1).ToString("MMM", Culture).ToUpper();

                await SetLabelsWithAnimationFadeTo(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }

        /// <summary>
        /// Year texts for the fade path, one year either side of DateToShow.
        /// </summary>
        void SetLabelsByYear()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (isExecutingAnimation) await Task.Delay(50);

                isExecutingAnimation = true;

                var timeToLeft = DateToShow.AddYears(-1).ToString("yyyy", Culture).ToUpper();
                var mainText = DateToShow.ToString("yyyy", Culture);
                var timetoRight = DateToShow.AddYears(1).ToString("yyyy", Culture).ToUpper();

                await SetLabelsWithAnimationFadeTo(timeToLeft, mainText, timetoRight);
                isExecutingAnimation = false;
            });
        }
        #endregion

        #endregion

        #region Labels Animations
        /// <summary>
        /// Takes about 400 ms: the main label fades out and back in (100 ms each), then both side
        /// labels fade out together and back in.
        /// </summary>
        async Task SetLabelsWithAnimationFadeTo(string leftText, string mainText, string rightText)
        {
            await LblMain.FadeTo(0, 100);
            LblMain.Text = mainText;
            // Resizing happens only here, on the fade path, which is the path taken after a change
            // of DateShownType. LblMain's height therefore follows the new mode, while the text is
            // hidden.
            ResizeLabels();
            await LblMain.FadeTo(1, 100);

            await Task.WhenAll(new List<Task>
            {
                LblLeft.FadeTo(0, 100),
                LblRight.FadeTo(0, 100)
            });

            LblLeft.Text = leftText;
            LblRight.Text = rightText;

            // Side labels stay dimmed at 0.3 opacity and are never fully opaque.
            await Task.WhenAll(new List<Task>
            {
                LblRight.FadeTo(0.3, 100),
                LblLeft.FadeTo(0.3, 100)
            });
        }

        // ---------------------------------------- WITH ANIMATIONS!!! --------------------------------------------
        async Task SetLabelsWithAnimationToLeft(string leftText, string mainText, string rightText)
        {

            // Takes about 700 ms in seven 100 ms steps: first the left label is swapped, then the
            // main label, then the right label.
            await LblLeft.FadeTo(0, 100);
            LblLeft.Text = leftText;
            await LblLeft.FadeTo(0.3, 100);

            // The main label slides one width to the left as it fades out.
            await Task.WhenAll(new List<Task>
            {
                LblMain.FadeTo(0, 100),
                LblMain.TranslateTo(-LblMain.Width, 0, 100)
            });

            LblMain.Text = mainText;

            var newPosition = 0.0;
            // While invisible, it is moved to two widths right of its rest position, so it enters
            // from the right. This move also takes 100 ms.
            await LblMain.TranslateTo((newPosition + (LblMain.Width * 2)), 0, 100);

            await Task.WhenAll(new List<Task>
            {
                LblMain.FadeTo(1, 100),
                LblMain.TranslateTo(newPosition, 0, 100)
            });
            // The right label is swapped only after the main label is back at rest and fully
            // visible.
            await LblRight.FadeTo(0, 100);
            LblRight.Text = rightText;
            await LblRight.FadeTo(0.3, 100);
        }

        /// <summary>
        /// Mirror of SetLabelsWithAnimationToLeft: the right label is swapped first, the main label
        /// leaves to the right and re-enters from two widths on the left, and the left label is
        /// swapped last.
        /// </summary>
        async Task SetLabelsWithAnimationToRight(string leftText, string mainText, string rightText)
        {
            await LblRight.FadeTo(0, 100);
            LblRight.Text = rightText;
            await LblRight.FadeTo(0.3, 100);

            await Task.WhenAll(new List<Task>
            {
                LblMain.FadeTo(0, 100),
                LblMain.TranslateTo(LblMain.Width, 0, 100)
            });

            LblMain.Text = mainText;

            var newPosition = 0.0;
            await LblMain.TranslateTo(newPosition - (LblMain.Width * 2), 0, 100);

            await Task.WhenAll(new List<Task>
            {
                LblMain.FadeTo(1, 100),
                LblMain.TranslateTo(newPosition, 0, 100)
            });

            await LblLeft.FadeTo(0, 100);
            LblLeft.Text = leftText;
            await LblLeft.FadeTo(0.3, 100);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Steps one period forward. animationKind must be set before DateToShow, because the
        /// property-changed callback reads it right away.
        /// </summary>
        void RightCommandExecute()
        {
            animationKind = AnimationKind.ToRight;

            switch (DateShownType)
            {
                case DateBy.Week:
                    // DateTime.AddDays throws ArgumentOutOfRangeException if the result would pass
                    // DateTime.MaxValue; the same holds for AddMonths and AddYears.
                    DateToShow = DateToShow.AddDays(7);
                    break;
                case DateBy.Monthly:
                    // AddMonths clamps to the end of a shorter month: day 31 plus one month into a
                    // 30-day month gives day 30, and stepping back keeps day 30.
                    DateToShow = DateToShow.AddMonths(1);
                    break;
                case DateBy.Year:
                    DateToShow = DateToShow.AddYears(1);
                    break;
            }
        }

        void LeftCommandExecute()
        {
            // Set before DateToShow changes, so the callback runs the slide that brings the new
            // text in from the left.
            animationKind = AnimationKind.ToLeft;

            switch (DateShownType)
            {
                case DateBy.Week:
                    DateToShow = DateToShow.AddDays(-7);
                    break;
                case DateBy.Monthly:
                    DateToShow = DateToShow.AddMonths(-1);
                    break;
                case DateBy.Year:
                    DateToShow = DateToShow.AddYears(-1);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Sets LblMain's height from gridCalendar's current height. Week mode gets the full height
        /// for its two lines; month and year modes get a fraction of it.
        /// </summary>
        void ResizeLabels()
        {
            var partsInGrid = 3;

            // The grid is split into 3 parts, or 2 on iOS. For a grid 90 high, month or year mode
            // gives 30, or 45 on iOS.
            if (Device.RuntimePlatform == Device.iOS)
                partsInGrid = 2;

            switch (DateShownType)
            {
                case DateBy.Week:
                    // Week text spans two lines, so the label fills the grid and is not centred.
                    LblMain.VerticalOptions = LayoutOptions.FillAndExpand;
                    LblMain.HeightRequest = gridCalendar.Height;
                    break;
                case DateBy.Monthly:
                    LblMain.VerticalOptions = LayoutOptions.Center;
                    LblMain.HeightRequest = gridCalendar.Height / partsInGrid;
                    break;
                case DateBy.Year:
                    LblMain.VerticalOptions = LayoutOptions.Center;
                    LblMain.HeightRequest = gridCalendar.Height / partsInGrid;
                    break;
            }

        }
    }
}
