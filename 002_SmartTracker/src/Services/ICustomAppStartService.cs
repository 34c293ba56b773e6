using SmartTracker.Enums;
using Xamarin.Forms;

namespace SmartTracker.Services
{
    public interface ICustomAppStartService
    {
        void ConfigureStartup(Page view = null);

        void ConfigureStartup(MenuPagesEnum menuPage);
    }
}
