using UnityEngine;
using UnityEngine.UI;

namespace GameHost;

// Popups the Home menu opens under /Canvas: the yes/no alert (back key: quit?) and the rate-us prompt.
public static partial class Scenes
{
    /// <summary>PopupLayer: a yes/no alert with its text; it shows and hides through its UIEffect.</summary>
    [Prefab("Prefab/PopupLayer")]
    static GameObject PopupLayer()
    {
        var layer = Stretch(UI("PopupLayer", null));
        layer.AddComponent<UIEffect>();
        var root = UI("root", layer, 0, 0, 500, 400);
        var bg = UIImage("bg", root, 0, 0, 500, 400);
        var text = UI("txtInfo", root, 0, 40, 400, 300).AddComponent<Text>();
        var popup = layer.AddComponent<PopupLayer>();
        popup.root = root.GetComponent<RectTransform>();
        popup.bg = bg.rectTransform;
        popup.txtInfo = text;
        popup.btnYES = UIImage("btnYES", root, -120, -130, 160, 80);
        popup.btnNo = UIImage("btnNo", root, 120, -130, 160, 80);
        return layer;
    }

    /// <summary>RateusLayer (RateUsPopUp): rate, why and close buttons over a background.</summary>
    [Prefab("Prefab/RateusLayer")]
    static GameObject RateusLayer()
    {
        var layer = Stretch(UI("RateusLayer", null));
        layer.AddComponent<UIEffect>();
        var rate = layer.AddComponent<RateUsPopUp>();
        rate.bg = UIImage("bg", layer);
        Stretch(rate.bg.gameObject);
        rate.bg.color = new Color(0, 0, 0, 0.5f);
        rate.root = UIImage("root", layer, 0, 0, 600, 450);
        var root = rate.root.gameObject;
        rate.btnRateus = UIImage("btnRateus", root, -130, -140, 200, 90);
        rate.btnWhy = UIImage("btnWhy", root, 130, -140, 200, 90);
        rate.btnClose = UIImage("btnClose", root, 270, 195, 70, 70);
        return layer;
    }
}
