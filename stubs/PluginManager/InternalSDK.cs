// Stand-in for the native SDK's alert and rating calls: each prints a line instead of showing
// native UI.
public class InternalSDK
{
    /// <summary>A one-button native alert.</summary>
    public void popAlertDialog(string message)
    {
        PluginManager.Print("[alert] " + message);
    }

    /// <summary>Opens the store's rating page.</summary>
    public void rateUs()
    {
        PluginManager.Print("[store] rate us page opened");
    }
}
