/*
 * Lays out VehicleStates items as a wrapping grid: each row is a horizontal StackLayout of
 * VehicleStateControl items, inserted just before a trailing ActivityIndicator that ResetList puts
 * last. Assigning ItemsSource appends only the items missing from the previous collection, first
 * topping up a partly filled last row. Changing SpecificColumnsRequest clears and rebuilds.
 * Nothing is built while Width is 0 or less.
 */
using ReactiveUI;
using SmartTracker.Models;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
    public class CollectionWrapLayoutView : StackLayout
    {
        /// <summary>
        /// propertyChanged runs when the collection object is replaced, not on Add or Remove inside
        /// it, since no CollectionChanged handler is attached.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.ObjectModel.ObservableCollection<VehicleStates>), typeof(CollectionWrapLayoutView), new System.Collections.ObjectModel.ObservableCollection<VehicleStates>(), BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);

        public System.Collections.ObjectModel.ObservableCollection<VehicleStates> ItemsSource
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<VehicleStates>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty SpecificColumnsRequestProperty =
            BindableProperty.Create(nameof(SpecificColumnsRequest), typeof(int), typeof(CollectionWrapLayoutView), 0, BindingMode.TwoWay, propertyChanged: OnSpecificColumnChanged);

        public int SpecificColumnsRequest
        {
            get { return (int)GetValue(SpecificColumnsRequestProperty); }
            set { SetValue(SpecificColumnsRequestProperty, value); }
        }

        public static readonly BindableProperty ItemWidthRequestProperty =
            BindableProperty.Create(nameof(ItemWidthRequest), typeof(double), typeof(CollectionWrapLayoutView), 0.0, BindingMode.TwoWay);

        public double ItemWidthRequest
        {
            get { return (double)GetValue(ItemWidthRequestProperty); }
            set { SetValue(ItemWidthRequestProperty, value); }
        }

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CollectionWrapLayoutView), Color.Default, BindingMode.TwoWay);

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        /// <summary>
        /// After ResetList, passing an empty old collection makes Except yield every current item.
        /// Because oldValue is then not null, the list is not reset a second time.
        /// </summary>
        private static void OnSpecificColumnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable != null)
            {
                var control = (CollectionWrapLayoutView)bindable;
                control.ResetList();
                OnItemsSourceChanged(bindable, new System.Collections.ObjectModel.ObservableCollection<VehicleStates>(), control.ItemsSource);
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable != null)
            {
                var control = (CollectionWrapLayoutView)bindable;
                var itemWidth = control.ItemWidthRequest;

                // A call that arrives while a build is running returns at once; the flag is
                // cleared only at the end of this method.
                if (control.isWorking)
                    return;

                var spacing = 0;

                control.isWorking = true;

                // Setting space for blank view

                if (control.SpecificColumnsRequest > 0)
                {
                    // Example: Width 300 with 3 columns gives itemWidth 100; spacing is 0, so it
                    // does not change the result.
                    itemWidth = (int)((control.Width - spacing) / control.SpecificColumnsRequest);
                    control.numOfItemsByRow = control.SpecificColumnsRequest;
                }
                else
                {
                    // Width 350 with ItemWidthRequest 100 gives 3 items per row after truncation,
                    // and itemWidth stays 100.
                    control.numOfItemsByRow = (int)(control.Width / control.ItemWidthRequest);
                }

                if (control.numOfItemsByRow < 1)
                    control.numOfItemsByRow = 1;

                // The collections are compared by reference, so reassigning the same object builds
                // nothing.
                if (newValue != null && newValue != oldValue && control.Width > 0)
                {
                    var newItems = (System.Collections.ObjectModel.ObservableCollection<VehicleStates>)newValue;

                    List<VehicleStates> listToConstruct;

                    if (oldValue != null)
                    {
                        var oldItems = (System.Collections.ObjectModel.ObservableCollection<VehicleStates>)oldValue;
                        // Except also drops duplicates and matches old items with the element
                        // type's default equality.
                        listToConstruct = newItems.Except(oldItems).ToList();
                    }
                    else
                    {
                        listToConstruct = newItems.ToList();
                        control.ResetList();
                    }

                    int firstColumn = 0;
                    bool isCompletingLastRow = false;
                    // To avoid refreshing : we get the last StackLayout and complete it with right controls

                    var lastStackLayout = control.Children.ElementAtOrDefault(control.Children.Count - 2) as StackLayout;

                    // The last row sits at Count - 2 because the indicator is the final child;
                    // with only the indicator present, ElementAtOrDefault(-1) returns null. A row
                    // holding fewer than numOfItemsByRow items is resumed at its next free column.
                    if (lastStackLayout != null && lastStackLayout.Children.Count < control.numOfItemsByRow)
                    {
                        isCompletingLastRow = true;
                        firstColumn = lastStackLayout.Children.Count;
                    }

                    // Each pass fills one row. Example: with a last row holding 2 of 3 items and 4
                    // new items, item 0 goes into that row, then items 1 to 3 go into one new row.
                    for (int i = 0; i < listToConstruct.Count;)
                    {
                        StackLayout rowStackLayout = null;
                        if (isCompletingLastRow)
                        {
                            rowStackLayout = lastStackLayout;
                        }
                        else
                        {
                            rowStackLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                        }

                        for (int j = firstColumn; j < control.numOfItemsByRow; j++)

                        {
                            // Bumping i past Count ends the outer loop once this partial row is
                            // inserted.
                            if (i >= listToConstruct.Count)
                            {
                                i++;
                                break;
                            }

                            // The left margin is spacing / numOfItemsByRow, which is 0 here by
                            // integer division; every item gets a 1-unit right margin.
                            if (j == 0)
                            {
                                rowStackLayout.Children.Add(new VehicleStateControl(listToConstruct[i], itemWidth, control.FillColor)
                                {
                                    Margin = new Thickness(spacing / control.numOfItemsByRow, 0, 1, 0)
                                });
                            }
                            else
                            {
                                rowStackLayout.Children.Add(new VehicleStateControl(listToConstruct[i], itemWidth, control.FillColor)
                                {
                                    Margin = new Thickness(0, 0, 1, 0)
                                });
                            }

                            i++;
                        }

                        firstColumn = 0;

                        // The topped-up row is already a child, so it is not inserted again.
                        if (isCompletingLastRow)
                        {
                            isCompletingLastRow = false;
                            continue;
                        }

                        // Inserting before the indicator keeps it last, which the Count - 2 lookup
                        // depends on.
                        control.Children.Insert(control.Children.Count - 1, rowStackLayout);
                    }

                }
                else if (newValue == null && oldValue != null)
                {
                    control.ResetList();
                }

                control.isWorking = false;
            }

        }

        private bool isWorking = false;

        /// <summary>
        /// Recomputed at the start of each build, before rows are filled.
        /// </summary>
        private int numOfItemsByRow;

        /// <summary>
        /// Leaves a stopped ActivityIndicator as the only child; it is the end marker that rows are
        /// inserted before.
        /// </summary>
        private void ResetList()
        {
            Children.Clear();
            Children.Add(new ActivityIndicator
            {
                IsRunning = false,
                HeightRequest = 40,
                Margin = new Thickness(0, 5, 0, 5)
            });
        }
    }
}
