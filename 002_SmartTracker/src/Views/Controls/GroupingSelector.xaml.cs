/*
 * Turns a list of strings into a row of tappable labels in MainStack and slides a highlight
 * (ViewSelectedTag, which hosts SelectorView) behind the selected one. A new Tags list rebuilds
 * the labels. A tap writes that label's index to SelectedTag. The SelectedTag change runs
 * SelectedTagCommand and animates the highlight to the label. Each label's SizeChanged snaps the
 * highlight into place without animation once widths are known, and label colors switch between
 * TextColor and SelectedTextColor to mark the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public partial class GroupingSelector : ContentView, IDisposable
    {
        public GroupingSelector()
        {
            // Builds the XAML elements MainStack and ViewSelectedTag that every other method reads
            // or moves.
            InitializeComponent();
        }

        /// <summary>
        /// Collection runs the same SizeChanged unhooking as an explicit Dispose.
        /// </summary>
        ~GroupingSelector()
        {
            Dispose();
        }

        #region Controls
        /// <summary>
        /// Only assigning a different list instance redraws, because DrawTags compares references;
        /// adding items to the bound list in place leaves the labels unchanged.
        /// </summary>
        public static readonly BindableProperty TagsProperty =
          BindableProperty.Create(nameof(Tags), typeof(List<string>), typeof(GroupingSelector), null, BindingMode.TwoWay, null, TagsPropertyChanged);

        public List<string> Tags
        {
            get { return (List<string>)GetValue(TagsProperty); }
            set { SetValue(TagsProperty, value); }
        }

        public static readonly BindableProperty SelectedTagCommandProperty =
          BindableProperty.Create(nameof(SelectedTagCommand), typeof(ICommand), typeof(GroupingSelector), null, BindingMode.TwoWay);

        public ICommand SelectedTagCommand
        {
            get { return (ICommand)GetValue(SelectedTagCommandProperty); }
            set { SetValue(SelectedTagCommandProperty, value); }
        }

        public static readonly BindableProperty MarginTagsProperty =
         BindableProperty.Create(nameof(MarginTags), typeof(Thickness), typeof(GroupingSelector), new Thickness(18, 1, 18, 1), BindingMode.TwoWay);

        public Thickness MarginTags
        {
            get { return (Thickness)GetValue(MarginTagsProperty); }
            set { SetValue(MarginTagsProperty, value); }
        }

        /// <summary>
        /// OneWayToSource pushes the tapped index out to the binding; the default 0 treats the
        /// first label as selected from the start.
        /// </summary>
        public static readonly BindableProperty SelectedTagProperty =
         BindableProperty.Create(nameof(SelectedTag), typeof(int), typeof(GroupingSelector), 0, BindingMode.OneWayToSource, null, SelectedTagPropertyChanged);

        public static readonly BindableProperty SelectorViewProperty =
        BindableProperty.Create(nameof(SelectorView), typeof(View), typeof(GroupingSelector), null, BindingMode.TwoWay, null, SelectorViewPropertyChanged);

        public View SelectorView
        {
            get { return (View)GetValue(SelectorViewProperty); }
            set { SetValue(SelectorViewProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(GroupingSelector), Color.Black, BindingMode.TwoWay);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public static readonly BindableProperty SelectedTextColorProperty =
        BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(GroupingSelector), Color.White, BindingMode.TwoWay);

        public Color SelectedTextColor
        {
            get { return (Color)GetValue(SelectedTextColorProperty); }
            set { SetValue(SelectedTextColorProperty, value); }
        }

        public int SelectedTag
        {
            get { return (int)GetValue(SelectedTagProperty); }
            set { SetValue(SelectedTagProperty, value); }
        }

        /// <summary>
        /// Used in milliseconds for each of three phases (shrink, slide, grow), so with the default
        /// 250 a full move takes about 750 ms.
        /// </summary>
        public static readonly BindableProperty AnimationLengthProperty =
       BindableProperty.Create(nameof(AnimationLength), typeof(int), typeof(GroupingSelector), 250, BindingMode.TwoWay);

        public int AnimationLength
        {
            get { return (int)GetValue(AnimationLengthProperty); }
            set { SetValue(AnimationLengthProperty, value); }
        }
        #endregion

        #region Events
        /// <summary>
        /// The list instance last drawn, kept only for the reference comparison in DrawTags.
        /// </summary>
        List<string> currentTags;
        /// <summary>
        /// Checked on entry to the animated move so a call can return early while this is true.
        /// </summary>
        bool isAnimationExecuting = false;

        private static void TagsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (GroupingSelector)bindable;
            control.DrawTags();
        }

        private static void SelectedTagPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (GroupingSelector)bindable;
            // The command runs before the highlight moves and receives the new index, while
            // CanExecute is asked with null rather than the index.
            if (control.SelectedTagCommand != null && control.SelectedTagCommand.CanExecute(null))
            {
                control.SelectedTagCommand.Execute(control.SelectedTag);
            }

            var selectedTag = (int)newValue;
            // An index past the end, such as 5 with three tags, still runs the command but leaves
            // the highlight where it was.
            if (control.MainStack.Children.Count > selectedTag)
            {
                var viewSelected = control.MainStack.Children[selectedTag];
                control.TranslateSelectorViewToTagWithAnimation(viewSelected);
            }
        }

        private static void SelectorViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (GroupingSelector)bindable;
            control.ViewSelectedTag.Content = control.SelectorView;
            // Lifts the highlight by the top tag margin, for example Y 10 with Top 1 gives
            // TranslationY 9.
            control.ViewSelectedTag.TranslationY = control.ViewSelectedTag.Y - control.MarginTags.Top;
        }

        private void DrawTags()
        {
            if (currentTags != Tags)
            {
                // Handlers are removed before clearing so discarded labels can no longer move the
                // highlight.
                foreach (var label in MainStack.Children)
                {
                    ((Label)label).SizeChanged -= Label_SizeChanged;
                }
                MainStack.Children.Clear();
                var i = 0;

                // A null Tags clears the strip and draws nothing.
                foreach (var value in Tags ?? new List<string>())
                {
                    MainStack.Children.Add(GetLabel(value, i));
                    i++;
                }
                currentTags = Tags;
            }
        }

        #endregion

        #region Tags

        View GetLabel(string text, int position)
        {
            // Ids run LblTag0, LblTag1 and so on; the margin is copied at creation, so changing
            // MarginTags later affects only labels drawn afterwards.
            var label = new Label() { AutomationId = "LblTag" + position, Text = text, Margin = MarginTags, VerticalOptions = LayoutOptions.CenterAndExpand };
            label.SizeChanged += Label_SizeChanged;
            // The lambda captures this label's position, so a tap sets SelectedTag to exactly that
            // index.
            label.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => SelectedTag = position)
            });
            return label;
        }
        #endregion

        #region Selector

        private void Label_SizeChanged(object sender, EventArgs e)
        {
            // Fires for any label's resize, including the first layout, and places the highlight
            // on the selected label whatever label changed.
            if (MainStack.Children.Count > SelectedTag)
            {
                TranslateSelectorViewToTag(MainStack.Children[SelectedTag]);
            }
        }

        void TranslateSelectorViewToTag(View viewSelected)
        {
            if (MainStack.Children.Count < SelectedTag)
            {
                return;
            }
            // With the default 18 side margins, a label at X 40 and width 60 gives TranslationX 22
            // and WidthRequest 96, covering the label plus both margins.
            ViewSelectedTag.TranslationX = viewSelected.X - MarginTags.Left;
            ViewSelectedTag.WidthRequest = viewSelected.Width + MarginTags.HorizontalThickness;
            ChangeTextColorToSelectedTag(viewSelected);
            UpdateChildrenLayout();
        }

        void TranslateSelectorViewToTagWithAnimation(View viewSelected)
        {
            // An unmeasured label (width 0) is skipped here; its later SizeChanged places the
            // highlight without animation.
            if (MainStack.Children.Count < SelectedTag || viewSelected.Width <= 0 || isAnimationExecuting)
            {
                return;
            }
            isAnimationExecuting = true;
            // Phase one shrinks the highlight's width down to its height at a 16 ms frame rate;
            // the rest of the move is chained from its finished callback.
            new Animation(x => ViewSelectedTag.WidthRequest = x, ViewSelectedTag.Width, ViewSelectedTag.Height).Commit(this, "startAnimation", 16, (uint)AnimationLength, null,
                async (startValue, startCancelled) =>
                {
                    ViewSelectedTag.WidthRequest = ViewSelectedTag.Height;
                    // All labels show TextColor while the highlight travels, so none looks
                    // selected mid-move.
                    ChangeTextColorToTags();
                    // Slides to the same X the non-animated path computes, keeping the current Y.
                    await ViewSelectedTag.TranslateTo(viewSelected.X - MarginTags.Left, ViewSelectedTag.Y, (uint)AnimationLength);
                    // Phase three widens the highlight back out to the label width plus both
                    // horizontal margins.
                    new Animation(x => ViewSelectedTag.WidthRequest = x, ViewSelectedTag.Width, viewSelected.Width + MarginTags.HorizontalThickness).Commit(this, "endAnimation", 16, (uint)AnimationLength, null,
                        (d, b) =>
                        {
                            ViewSelectedTag.WidthRequest = viewSelected.Width + MarginTags.HorizontalThickness;
                            // The selected label gets SelectedTextColor only after the highlight
                            // has fully arrived.
                            ChangeTextColorToSelectedTag(viewSelected);
                        });
                });
            isAnimationExecuting = false;
        }

        void ChangeTextColorToTags()
        {
            // Each child is cast to Label, which holds because GetLabel is the only source of
            // MainStack children.
            foreach (var item in MainStack.Children)
            {
                ((Label)item).TextColor = TextColor;
            }
        }
        void ChangeTextColorToSelectedTag(View viewSelected)
        {
            foreach (Label item in MainStack.Children)
            {
                if (item == viewSelected)
                {
                    item.TextColor = SelectedTextColor;
                }
                else
                {
                    item.TextColor = TextColor;
                }
            }
        }
        #endregion

        /// <summary>
        /// Clearing currentTags makes the next DrawTags with a non-null list rebuild, even if it is
        /// the same instance as before.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var label in MainStack.Children)
            {
                ((Label)label).SizeChanged -= Label_SizeChanged;
            }
            currentTags = null;
        }
    }
}
