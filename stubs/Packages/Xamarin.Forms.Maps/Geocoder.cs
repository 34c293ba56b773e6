// Stands in for Xamarin.Forms.Maps' Geocoder: answers from the tracking server's GET /geocode (lat&lon gives addresses, address gives positions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        const string GeocodeUrl = "https://www.portal.example/geocode";
        static readonly HttpClient client = new HttpClient();

        public async Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var query = string.Format(CultureInfo.InvariantCulture, "?lat={0}&lon={1}", position.Latitude, position.Longitude);
            return JsonConvert.DeserializeObject<List<string>>(await client.GetStringAsync(GeocodeUrl + query));
        }

        public async Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var json = await client.GetStringAsync(GeocodeUrl + "?address=" + Uri.EscapeDataString(address ?? string.Empty));
            return JsonConvert.DeserializeObject<List<GeocodedPosition>>(json).Select(p => new Position(p.Latitude, p.Longitude)).ToList();
        }

        class GeocodedPosition
        {
            public double Latitude { get; set; }
            public double Longitude { get; set; }
        }
    }
}
