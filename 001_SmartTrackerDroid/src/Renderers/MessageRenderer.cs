/*
 * Builds chat bubbles for MessageViewCell on Android. When the cell's BindingContext is a Message,
 * GetCellCore inflates the client-side or server-side layout according to the message direction.
 * It then fills in the text and date, applies the cell's colours and sizes, and tints the bubble
 * background. Any other binding context gets the base renderer's cell. A new view is inflated on
 * every call, and convertView is not reused.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using SmartTracker.Models;
using SmartTracker.Views.Cells;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Xamarin.Forms.Forms;

[assembly: ExportCell(typeof(MessageViewCell), typeof(SmartTracker.Droid.Renderers.MessageRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class MessageRenderer : ViewCellRenderer
    {
        private static int cellIndex;

        public MessageRenderer() : base()
        {
        }

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            // The base call runs first, but its view is discarded when a Message is bound.
            base.GetCellCore(item, convertView, parent, context);

            var inflater = Xamarin.Forms.Forms.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            var itemSource = item.BindingContext as Message;
            
            if (itemSource != null)
            {
                var messageCell = item as MessageViewCell;

                // Direction is stored as an int and compared with the ClientSide value of
                // MessageDirection.
                var clientSide = itemSource.Direction == (int)Enums.MessageDirection.ClientSide;

                // Inflated with no parent and not attached; the caller attaches the returned view.
                var itemView = (inflater as LayoutInflater).Inflate(clientSide ? Resource.Layout.ChatClientSideItem : Resource.Layout.ChatServerSideItem, null, false);

                var message = itemView.FindViewById<TextView>(Resource.Id.message);
                var date = itemView.FindViewById<TextView>(Resource.Id.date);

                message.Text = itemSource.Value;
                date.Text = itemSource.CreatedFormatted;

                message.SetTextColor(messageCell.MessaggeTextColor.ToAndroid());
                date.SetTextColor(messageCell.DateTextColor.ToAndroid());

                // The cell's font sizes are scaled pixels, as Forms sizes are, so they follow the
                // screen density.
                message.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)messageCell.MessaggeFontSize);
                date.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)messageCell.DateFontSize);

                Android.Views.View chatRow = itemView.FindViewById<LinearLayout>(Resource.Id.rowParent);
                // The row's background drawable from the layout is tinted in place. SrcAtop keeps
                // the drawable's shape and transparency and paints the bubble colour over it.
                Drawable originalBackgroundShape = chatRow.Background;
                originalBackgroundShape.SetFilterBitmap(true);
                if (clientSide)
                {
                    originalBackgroundShape.SetColorFilter(messageCell.BubbleClientSideColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    originalBackgroundShape.SetColorFilter(messageCell.BubbleServerSideColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                }
                chatRow.SetBackground(originalBackgroundShape);

                return itemView;
            }

            // Reached when the binding context is not a Message; the base renderer then runs a
            // second time for the returned cell.
            return base.GetCellCore(item, convertView, parent, context);
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Cell property changes reach only the base renderer; a bubble that is already built
            // is not updated.
            base.OnCellPropertyChanged(sender, e);
        }
    }
}
