/*
 * A view model with no state or behaviour beyond BaseViewModel.
 */
namespace TorneVex.MobileApp.ViewModels
{
    using TorneVex.MobileApp.Models;
    public class UsageViewModel : BaseViewModel
    {
        public UsageViewModel()
        {
        }
    }
}
