using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.MobileApp.Models;


namespace TorneVex.MobileApp.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class InboxPage : ContentPage
   {

      #region Constructor
      
      public InboxPage()
      {
         // Builds the XAML-declared controls; must run before the page's elements are used.
         InitializeComponent();
      }

      #endregion
   }
}
