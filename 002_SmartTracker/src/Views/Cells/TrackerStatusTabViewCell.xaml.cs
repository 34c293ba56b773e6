/*
 * Fills a row of the tracker status list from a TrackerEventData binding context each time that
 * context changes. Only the item's first event is shown. The row gets the item's creation date and
 * time in the current UI culture, a platform-specific description label and an icon chosen from
 * the event type.
 */
using System;
using System.Globalization;
using System.Linq;

using SmartTracker.Enums;
using SmartTracker.Models.TrackerViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Cells
{
    public partial class TrackerStatusTabViewCell : ViewCell
    {
        public TrackerStatusTabViewCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // An item without events leaves the row empty.
            if ((BindingContext as TrackerEventData)?.Events?.Count > 0)
            {
                var item = this.BindingContext as TrackerEventData;

                // Only the first event of the item is shown.
                EventData data = item?.Events?.ToList()[0];

                LblDate.Text = item.Created.ToString("d", CultureInfo.CurrentUICulture);
                LblTime.Text = item.Created.ToString("T", CultureInfo.CurrentUICulture);

                // The description is the name alone when Value is blank, otherwise "Name: Value",
                // e.g. "Speed: 80". Only the label for the running platform is set.
                if (string.IsNullOrWhiteSpace(data.Value))
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        LblDescriptioniOS.Text = data?.Name;
                    }

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        LblDescriptionDroid.Text = data?.Name;
                    }
                }
                else
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        LblDescriptioniOS.Text = data?.Name + ": " + data.Value;
                    }

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        LblDescriptionDroid.Text = data?.Name + ": " + data.Value;
                    }
                }

                EventIdEnums typeEvent = (EventIdEnums)data.Type;
                // The enum name builds the file name, e.g. LogFile gives "EvLogFile.png". A value
                // with no named member gives its digits instead, e.g. "Ev99.png".
                string imageFileName = "Ev" + typeEvent.ToString() + ".png";
                ImgEvent.Source = ImageSource.FromFile(imageFileName);
            }
        }
    }
}
