using UnityEngine;

/// <summary>
/// Base of the shop pop-ups (ShopLayer, MiniShopLayer): the shop buttons map onto the purchases of
/// PurchaseController, and closing plays the pop-up sound and the view's disappear effect, which
/// destroys the shop. PurchaseController closes the shop itself after a purchase succeeds.
/// </summary>
public class ShopPopUpController : PurchaseController
{
    private ViewEffect m_viewEffect;
    private bool m_closed = false;

    /// <summary>
    /// Opens the full shop under parent.
    /// </summary>
    public static void ShowShop(Transform parent)
    {
        GameObject shop = GameObject.Instantiate(Resources.Load("Prefab/ShopLayer") as GameObject);
        shop.transform.SetParent(parent, false);
    }

    protected override void Start()
    {
        base.Start();
        onOpen();
        m_viewEffect = GetComponent<ViewEffect>();
        if (m_viewEffect)
        {
            m_viewEffect.delayShow(0.1f);
        }
    }

    public void OnClickShopBuyAll()
    {
        BuyAll();
    }

    public void OnClickShopBuyFood()
    {
        BuyFoods();
    }

    public void OnClickShopBuyDecoration()
    {
        BuyDecoration();
    }

    public void OnClickShopBuyAds()
    {
        BuyAds();
    }

    public void OnClickShopRestore()
    {
        Restore();
    }

    /// <summary>
    /// Only the first close counts: a purchase may close the shop before its close button does.
    /// </summary>
    protected override void OnClickClose()
    {
        base.OnClickClose();
        if (m_closed)
        {
            return;
        }
        m_closed = true;
        Debug.Log("=====ShopPopUpController close====");
        onClose();
        if (m_viewEffect)
        {
            m_viewEffect.disAppear(true);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
