// Stand-in for the native billing plug-in: purchases and restores go through PluginManager, which
// answers with its events.
public class IAPPlugin
{
    private PluginManager m_manager;

    internal IAPPlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void PurchaseById(string productId)
    {
        m_manager.Purchase(productId);
    }

    public void RestoreAllPurchases()
    {
        m_manager.Restore();
    }
}
