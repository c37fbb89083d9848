/*
 * A stack layout whose child views are declared in its compiled XAML markup.
 */
namespace TorneVex.MobileApp.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>Customs information for items.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemCustomsDetailsControl : StackLayout
    {
        /// <summary>
        /// InitializeComponent builds the children declared in the XAML; without it they are never
        /// created.
        /// </summary>
        public ItemCustomsDetailsControl() { InitializeComponent(); }
    }
}
