using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// The shop (ShopLayer), the mini shop a locked item opens (MiniShopLayer), and what they show on the
// way: the input blocker of a running purchase, the reward video of the free offer, the unlock icon.
public static partial class Scenes
{
    /// <summary>ShopLayer: the full shop; its buttons are told apart by their BaseObject tag.</summary>
    [Prefab("Prefab/ShopLayer")]
    static GameObject ShopLayer()
    {
        var layer = Stretch(UI("ShopLayer", null));
        layer.AddComponent<ViewEffect>();
        var shop = layer.AddComponent<ShopLayer>();
        shop.m_fullPack = ShopButton("fullPack", layer, 0, 0, 180);
        shop.m_foodPack = ShopButton("foodPack", layer, 1, -250, 0);
        shop.m_decPack = ShopButton("decPack", layer, 2, 0, 0);
        shop.m_adsPack = ShopButton("adsPack", layer, 3, 250, 0);
        shop.m_restorePack = ShopButton("restorePack", layer, 4, 0, -200);
        shop.m_close = ShopButton("close", layer, 5, 420, 300);
        return layer;
    }

    /// <summary>MiniShopLayer: all, food or decoration pack, full shop, free offer (video), close.</summary>
    [Prefab("Prefab/MiniShopLayer")]
    static GameObject MiniShopLayer()
    {
        var layer = Stretch(UI("MiniShopLayer", null));
        layer.AddComponent<ViewEffect>();
        var shop = layer.AddComponent<MiniShopLayer>();
        shop.m_fullPack = ShopButton("fullPack", layer, 0, -150, 100);
        shop.m_foodPack = ShopButton("foodPack", layer, 1, 150, 100);
        shop.m_decPack = ShopButton("decPack", layer, 2, 150, 100);
        shop.m_shopPack = ShopButton("shopPack", layer, 3, -150, -100);
        shop.m_getFreePack = ShopButton("getFreePack", layer, 4, 150, -100);
        shop.m_close = ShopButton("close", layer, 5, 300, 250);
        return layer;
    }

    /// <summary>A shop button: a UI image whose BaseObject tag names the shop's action.</summary>
    static GameObject ShopButton(string name, GameObject parent, int tag, float x, float y)
    {
        var button = UIImage(name, parent, x, y, 160, 120).gameObject;
        button.AddComponent<BaseObject>().tag = tag;
        return button;
    }

    /// <summary>BlockLayer: a root overlay canvas over the whole screen that takes every touch.</summary>
    [Prefab("BlockLayer")]
    static GameObject BlockLayer()
    {
        var layer = UI("BlockLayer", null);
        layer.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        layer.AddComponent<Image>().color = Color.clear;
        layer.AddComponent<BlockLayer>();
        return layer;
    }

    /// <summary>The mini shop's reward video view (RewardAds shows the ad when it starts).</summary>
    [Prefab("Prefab/RewardAds")]
    static GameObject MiniShopRewardAds()
    {
        var view = UI("RewardAds", null);
        view.AddComponent<RewardAds>();
        return view;
    }

    /// <summary>The icon put on /GameLayer where an item was unlocked from the mini shop.</summary>
    [Prefab("Prefab/Good")]
    static GameObject Good() => SpriteObj("Good", null).gameObject;
}
