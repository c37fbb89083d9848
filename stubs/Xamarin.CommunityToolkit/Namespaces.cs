// Stand-in for the Xamarin.CommunityToolkit namespaces that the app imports without using any of their
// members (the package is not served by any registry here). A namespace exists only through a type in it,
// so each holds one empty internal class.
namespace Xamarin.CommunityToolkit.UI.Views
{
    class NamespaceHolder { }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    class NamespaceHolder { }
}

namespace Xamarin.CommunityToolkit.Effects
{
    class NamespaceHolder { }
}
