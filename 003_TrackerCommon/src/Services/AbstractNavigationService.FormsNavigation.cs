using System.Linq;
using Xamarin.Forms;

namespace Tracker.Common.Services
{
    public abstract partial class AbstractNavigationService
    {
        /// <summary>
        /// The navigation of the page shown: a master-detail root navigates in its detail, a
        /// modal page on top in itself.
        /// </summary>
        public INavigation FormsNavigation
        {
            get
            {
                var mainPage = Application.Current?.MainPage;
                var modal = mainPage?.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal.Navigation;

                return (mainPage as MasterDetailPage)?.Detail?.Navigation ?? mainPage?.Navigation;
            }
        }
    }
}
