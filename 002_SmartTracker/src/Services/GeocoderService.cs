/*
 * Wraps the Xamarin.Forms.Maps geocoder for reverse and forward lookups. Exceptions are logged at
 * info level and fallback values are returned instead of throwing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SmartTracker.Services {
    public class GeocoderService : IGeocoderService {

        private readonly ILogService logService;
        private readonly Geocoder geocoder;

        public GeocoderService() {
            logService = DependencyService.Get<ILogService>();
            geocoder = new Geocoder();
        }

        public async Task<string> GetAddressesForPosition(Position position) {
            try {
                // Takes the first address string: an empty or null result gives null, while an
                // exception gives an empty string.
                return (await geocoder.GetAddressesForPositionAsync(position))?.ToList()?.FirstOrDefault();
            }
            catch (Exception ex) {
                logService.Info(ex.Message);
                return string.Empty;
            }
        }

         public async Task<Position> GetPositionForAddress(string address) {
            try {
                // No match gives Position(0,0). An exception gives new Position(), the struct
                // default, which also has both coordinates at zero.
                return (await geocoder.GetPositionsForAddressAsync(address))?.FirstOrDefault() ?? new Position(0,0);
            }
            catch (Exception ex) {
                logService.Info(ex.Message);
                return new Position();
            }

         }

    }
}
