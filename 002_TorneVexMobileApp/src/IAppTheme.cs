/*
 * Declares one operation that applies a chosen App.Theme value to the app.
 */
namespace TorneVex.MobileApp
{
    public interface IAppTheme
    {
        void SetAppTheme(App.Theme theme);
    }
}
