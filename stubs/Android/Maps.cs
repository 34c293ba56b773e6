// Stand-in for Xamarin.Forms.Maps.Android: the map's renderer over the Play services map view.
using Android.Gms.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Maps.Map), typeof(Xamarin.Forms.Maps.Android.MapRenderer))]

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer() { }

        protected override MapView CreateNativeControl() => new MapView(Context);

        protected virtual void OnMapReady(GoogleMap map) { }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map) => OnMapReady(map);
    }
}
