using Android.Content;
using Android.Widget;
using SmartTracker.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SmartTracker.Views.Controls.ChatListView), typeof(ChatListViewRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class ChatListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            // SetClipToPadding(false) lets items scroll through the padding, so the padding only
            // shows at the ends of the list. The renderer is exported for ChatListView.
            this.Control.SetPadding(10, 20, 10, 20);
            this.Control.SetClipToPadding(false);
            this.Control.ChoiceMode = ChoiceMode.None;
        }
    }
}
