/*
 * Builds the garage and skin shop screens and the new-skin notice, then later hands them the
 * player's model. BuildShopPanels creates the SkinDataManager, then calls BuildGarage, which
 * builds the car list, the show room and, through BuildSkinShop and BuildShop, the two shop tabs.
 * Two static fields hold what ConnectGarage needs: the garage's SkinList and every SkinShop built.
 * So ConnectGarage only works after BuildShopPanels has run. The Garage helpers build image, text,
 * button, shine and gauge parts with fixed sizes and colours, and every other builder here relies
 * on them.
 */
using System.Collections.Generic;
using Dralavel;
using Dralavel.Skin;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes
{
    public static partial class MainScene
    {
        /// <summary>
        /// Assigned only in BuildGarage; ConnectGarage reads it, so ConnectGarage must run after
        /// BuildShopPanels.
        /// </summary>
        static SkinList garageSkinList;
        /// <summary>
        /// Filled by BuildSkinShop with one entry per ShopType built (Skin and Skin2), and read by
        /// ConnectGarage.
        /// </summary>
        static readonly List<SkinShop> skinShops = new List<SkinShop>();

        /// <summary>
        /// The SkinDataManager, the Shop panel (the garage with its show room and the skin shop) and
        /// the NewSkinNotify panel. A panel's own component is added after its children, so the
        /// garage has woken and hidden itself before the panel collects its parts.
        /// </summary>
        static partial void BuildShopPanels(RectTransform canvas)
        {
            Kit.Make<SkinDataManager>("SkinDataManager").Set("skinTables", new[] { Project.SkinTable });
            // The list is static and outlives a build, so it is emptied first; otherwise a second
            // build would keep shops from the first and ConnectGarage would wire those as well.
            skinShops.Clear();

            // A clear image that takes no raycasts, so the panel itself never swallows taps meant
            // for panels under it.
            var panel = Kit.Fill("ShopPanel", canvas, typeof(Image));
            panel.GetComponent<Image>().color = Color.clear;
            panel.GetComponent<Image>().raycastTarget = false;
            var garage = BuildGarage(panel);
            // The tutorial lookup passes true so it also finds an inactive viewer; the viewer
            // exists here only because BuildCanvas builds the game panel before the shop panels.
            panel.gameObject.AddComponent<ShopPanel>().Set("panelType", PanelType.Shop).Set("garage", garage)
                .Set("tutorial", canvas.GetComponentInChildren<TapAndHoldOperationViewer>(true));

            BuildNewSkinNotifyPanel(canvas);
        }

        /// <summary>
        /// The player's model for the garage and the skin shop to change; BuildGameManager calls
        /// this once the player is built.
        /// </summary>
        static void ConnectGarage(PlayerModel playerModel)
        {
            // ConnectGarage depends on the state BuildGarage and BuildSkinShop left in the two
            // static fields.
            garageSkinList.Set("playerModel", playerModel);
            skinShops.ForEach(shop => shop.Set("playerModel", playerModel));
        }

        static Garage BuildGarage(Transform parent)
        {
            // Root of the garage: the 2D GaragePanel, the 3D show room and the skin shop all hang
            // under it.
            var root = Kit.Fill("Garage", parent);
            var ui = Kit.Fill("GaragePanel", root, typeof(GaragePanel));
            var garagePanel = ui.GetComponent<GaragePanel>();
            // A 1000x640 list whose centre sits 150 below the centre of the garage UI.
            var carList = Kit.Ui("CarList", ui, Centre, Centre, new Vector2(0, -150), new Vector2(1000, 640), typeof(ScrollSnap), typeof(SkinList));
            var skinList = carList.GetComponent<SkinList>();
            garageSkinList = skinList;

            // The coin counter and the coin effect share the spot (180, -80) from the top left, so
            // coins fly onto the counter.
            var coinText = GarageText<CurrentCoinText>("GarageCoinText", ui, TopLeft, new Vector2(180, -80), string.Empty);
            var coinEffect = Kit.Ui("CoinEffect", ui, TopLeft, TopLeft, new Vector2(180, -80), new Vector2(100, 100), typeof(GetCoinEffect)).GetComponent<GetCoinEffect>();
            coinEffect.GetComponent<Spawner>().Set("prefab", Project.GarageCoinPrefab);

            // The car list scrolls sideways page by page; SkinList spawns the cars into its content.
            var scrollSnap = carList.GetComponent<ScrollSnap>();
            // Both anchors share x = 0 and span y from 0 to 1, so the content fills the list's
            // height and is 1000 wide; with pivot (0, 0.5) and position zero its left edge stays
            // on the list's left edge, and any extra width grows to the right.
            var content = Kit.Ui("Content", carList, Vector2.zero, new Vector2(0f, 1f), Vector2.zero, new Vector2(1000, 0), typeof(Spawner));
            content.pivot = new Vector2(0f, 0.5f);
            content.anchoredPosition = Vector2.zero;
            content.GetComponent<Spawner>().Set("prefab", Project.CarItemPrefab);
            scrollSnap.content = content;
            scrollSnap.horizontal = true;
            scrollSnap.vertical = false;
            // Clamped stops the scroll at the first and last car with no elastic overshoot.
            scrollSnap.movementType = ScrollRect.MovementType.Clamped;

            var tabDot = Kit.Ui("TabDot", ui, Centre, Centre, new Vector2(0, -500), new Vector2(300, 40), typeof(TabDot), typeof(Spawner)).GetComponent<TabDot>();
            tabDot.GetComponent<Spawner>().Set("prefab", Project.TabDotPrefab);
            // The TabDot is given the Spawner on its own object to spawn its dots from
            // TabDotPrefab.
            tabDot.Set("spawner", tabDot.GetComponent<Spawner>());
            // Colour buttons sit 250 above centre, laid out in a row by the HorizontalLayoutGroup.
            var colorButtons = Kit.Ui("ColorButtons", ui, Centre, Centre, new Vector2(0, 250), new Vector2(800, 120), typeof(ColorButtonSpawner), typeof(HorizontalLayoutGroup)).GetComponent<ColorButtonSpawner>();
            colorButtons.Set("prefab", Project.ColorButtonPrefab);

            // The two bottom buttons mirror each other at x = -260 and x = 260, both 330 above the
            // bottom and 440x140.
            var unlockRandom = GarageButton<UnlockRandomButton>("UnlockRandomButton", ui, Bottom, new Vector2(-260, 330), new Vector2(440, 140), "Unlock Random", garagePanel.OnTapRandomUnlock);
            unlockRandom.Set("priceText", GarageText<TextParts>("UnlockRandomPrice", unlockRandom.transform, Centre, new Vector2(0, -45), string.Empty));
            unlockRandom.Set("kagayakiEffect", GarageKagayaki(unlockRandom.transform, new Vector2(440, 140)));
            // A half-transparent black cover of the button's own 440x140 size, laid over it as a
            // child.
            unlockRandom.Set("guardImage", GarageImage<ImageParts>("UnlockRandomGuard", unlockRandom.transform, Centre, Vector2.zero, new Vector2(440, 140), new Color(0f, 0f, 0f, 0.5f)));

            var moreCoin = GarageButton<MoreCoinButton>("MoreCoinButton", ui, Bottom, new Vector2(260, 330), new Vector2(440, 140), "Get Coins", garagePanel.OnTapMovie);
            // Unlike the random unlock price, which is set empty here, this price text starts with
            // the fixed text "100".
            moreCoin.Set("priceText", GarageText<TextParts>("MoreCoinPrice", moreCoin.transform, Centre, new Vector2(0, -45), "100"));
            moreCoin.Set("kagayakiEffect", GarageKagayaki(moreCoin.transform, new Vector2(440, 140)));

            // Passing null adds no listener here; the button is only given the SkinList and its
            // shine.
            var newColor = GarageButton<NewColorButton>("NewColorButton", ui, GarageRight, new Vector2(-160, 250), new Vector2(280, 120), "New Color", null);
            newColor.Set("skinList", skinList).Set("kagayakiEffect", GarageKagayaki(newColor.transform, new Vector2(280, 120)));

            // Back switches to the Title panel and then shows the Game panel too.
            GarageButton<ButtonParts>("GarageBackButton", ui, TopRight, new Vector2(-120, -80), new Vector2(200, 100), "Back", () =>
            {
                PanelSwitcher.Instance.SwitchEvent(PanelType.Title);
                PanelSwitcher.Instance.ShowEvent(PanelType.Game);
            });

            // The show room goes under the garage root, but its guard window goes under the UI, so
            // it covers the garage's buttons.
            var showRoom = BuildShowRoom(root, ui);
            // The SkinList gets every part it drives: the scroll, its item spawner, the dots, the
            // colour buttons, the show room and the two buttons.
            skinList.Set("scrollSnap", scrollSnap).Set("itemSpawner", content.GetComponent<Spawner>()).Set("tabDot", tabDot)
                .Set("colorButtonSpawner", colorButtons).Set("showRoom", showRoom).Set("newColorButton", newColor)
                .Set("unlockRandomButton", unlockRandom);
            garagePanel.Set("currentCoinText", coinText).Set("skinList", skinList).Set("unlockRandomButton", unlockRandom)
                .Set("coinEffect", coinEffect);

            // The skin shop is built under the same root after the garage UI.
            BuildSkinShop(root);

            // Runs only once every child of the garage, the shop included, exists.
            Kit.FillCurves(root.gameObject);
            // The returned Garage is what BuildShopPanels gives the ShopPanel as its garage.
            return root.gameObject.AddComponent<Garage>().Set("garagePanel", garagePanel).Set("showRoom", showRoom);
        }

        /// <summary>
        /// The turntable: a pedestal, the model the skins stand on, the praise effect, and the
        /// window that blocks taps while a new colour spins in.
        /// </summary>
        static ShowRoom BuildShowRoom(Transform root, Transform ui)
        {
            // The show room sits 450 up and 200 nearer the camera than the garage root.
            var showRoom = Kit.Make<ShowRoom>("ShowRoom", root);
            showRoom.transform.localPosition = new Vector3(0f, 450f, -200f);
            // Scaling by 150 makes the 3x0.2x3 pedestal 450x30x450 in the root's units.
            showRoom.transform.localScale = Vector3.one * 150f;
            var pedestal = Kit.Make("Pedestal", showRoom.transform, typeof(MeshFilter), typeof(MeshRenderer));
            pedestal.GetComponent<MeshFilter>().sharedMesh = Project.GarageBoxMesh(new Vector3(3f, 0.2f, 3f));
            pedestal.GetComponent<MeshRenderer>().sharedMaterial = Kit.Mat("Pedestal", Color.gray);
            var model = Kit.Make<MapObject>("Model", showRoom.transform);
            var praise = Kit.Make<BaseEffect>("PraiseEffect", showRoom.transform);

            // The window fills the garage UI and is clear, but its Image still takes raycasts, so
            // while active it blocks taps without being seen; it starts inactive.
            var guardWindow = Kit.Fill("GuardWindow", ui, typeof(ImageParts));
            guardWindow.GetComponent<Image>().color = Color.clear;
            guardWindow.gameObject.SetActive(false);

            return showRoom.Set("pedestalTrans", pedestal.transform).Set("model", model).Set("praiseEffect", praise)
                .Set("guardWindow", guardWindow.GetComponent<ImageParts>());
        }

        /// <summary>
        /// The Dralavel.Skin shop: a tab per ShopType with its items, the purchase dialog and the
        /// "Not enough star." warning. The ShopManager is added after its shops and dialogs.
        /// </summary>
        static void BuildSkinShop(Transform parent)
        {
            // A 1000x420 area anchored to the top and hanging 420 below it.
            var root = Kit.Ui("SkinShop", parent, Top, Top, new Vector2(0, -420), new Vector2(1000, 420));
            // The two tabs sit at x = -200 and x = 200, both 170 up; each shop built here is also
            // kept for ConnectGarage.
            skinShops.Add(BuildShop(root, ShopType.Skin, Project.SkinShopTable, new Vector2(-200, 170)));
            skinShops.Add(BuildShop(root, ShopType.Skin2, Project.Skin2ShopTable, new Vector2(200, 170)));

            // The purchase dialog fills the shop area; its 800x500 white window is its first
            // child.
            var dialog = Kit.Fill("PurchaseDialog", root, typeof(PurchaseDialog)).GetComponent<PurchaseDialog>();
            var transform = dialog.transform;
            GarageImage<ImageParts>("PurchaseWindow", transform, Centre, Vector2.zero, new Vector2(800, 500), Color.white);
            dialog.Set("messageText", GarageText<TextParts>("PurchaseMessage", transform, Centre, new Vector2(0, 170), string.Empty));
            dialog.Set("thumbnail", GarageImage<ImageParts>("PurchaseThumbnail", transform, Centre, new Vector2(0, 40), new Vector2(160, 160), Color.white));
            // The coin part and the achievement part use the same 700x200 area at (0, -120).
            var coinType = Kit.Ui("CoinType", transform, Centre, Centre, new Vector2(0, -120), new Vector2(700, 200));
            dialog.Set("coinType", coinType);
            dialog.Set("priceText", GarageText<TextParts>("PurchasePrice", coinType, Centre, new Vector2(0, 60), string.Empty));
            // The buy button goes with the price, so an achievement item cannot be bought.
            GarageButton<ButtonParts>("PurchaseButton", coinType, Centre, new Vector2(-130, -40), new Vector2(220, 100), "Buy", dialog.OnTapPurchaseButton);
            var achievementType = Kit.Ui("AchievementType", transform, Centre, Centre, new Vector2(0, -120), new Vector2(700, 200));
            dialog.Set("achievementType", achievementType);
            // The true argument gives the gauge a progress text.
            dialog.Set("gauge", GarageGauge("PurchaseGauge", achievementType, new Vector2(0, 40), new Vector2(500, 40), true));
            // ShopManager is added only at the end of this method, so the lambda reads
            // ShopManager.Instance when tapped, not while building.
            GarageButton<ButtonParts>("PurchaseCancelButton", transform, Centre, new Vector2(130, -160), new Vector2(220, 100), "Cancel", () => ShopManager.Instance.OnTapCancel());

            var warning = Kit.Fill("WarningDialog", root, typeof(Dialog)).GetComponent<Dialog>();
            GarageImage<ImageParts>("WarningWindow", warning.transform, Centre, Vector2.zero, new Vector2(700, 360), Color.white);
            warning.Set("messageText", GarageText<TextParts>("WarningMessage", warning.transform, Centre, new Vector2(0, 60), string.Empty));
            // OK only hides the warning dialog.
            GarageButton<ButtonParts>("WarningOkButton", warning.transform, Centre, new Vector2(0, -100), new Vector2(200, 100), "OK", warning.Hide);
            // Added last, after every shop and dialog it manages exists, with the warning dialog
            // wired in.
            root.gameObject.AddComponent<ShopManager>().Set("warningDialog", warning);
        }

        static SkinShop BuildShop(Transform parent, ShopType type, ShopTable table, Vector2 tabPosition)
        {
            // The enum's name gives the object names, e.g. "ShopSkin" and "ShopSkin2", "SkinTab"
            // and "Skin2Tab".
            var shopObject = Kit.Fill("Shop" + type, parent);
            // A 1000x300 panel at 20% white, 40 below the shop's centre.
            var background = GarageImage<ImageParts>(type + "Background", shopObject, Centre, new Vector2(0, -40), new Vector2(1000, 300), new Color(1f, 1f, 1f, 0.2f));
            var tab = GarageImage<ShopTab>(type + "Tab", shopObject, Centre, tabPosition, new Vector2(360, 80), Color.white);
            GarageText<TextParts>(type + "TabText", tab.transform, Centre, Vector2.zero, string.Empty);
            // Uses the tab's x, so for the Skin tab at (-200, 170) the count shows at (-200, 110),
            // just under it.
            var collected = GarageText<TextParts>(type + "CollectedText", shopObject, Centre, new Vector2(tabPosition.x, 110), string.Empty);
            // The items are on the tab's page, so a hidden tab's items cannot be tapped.
            Kit.Ui(type + "Items", background.transform, Centre, Centre, Vector2.zero, new Vector2(1000, 300), typeof(Spawner), typeof(HorizontalLayoutGroup))
                .GetComponent<Spawner>().Set("prefab", Project.SkinItemPrefab);

            var shop = shopObject.gameObject.AddComponent<SkinShop>();
            // shopType is set as a field directly; the other values go through Set.
            shop.shopType = type;
            return shop.Set("collectedAmountText", collected).Set("shopTable", table).Set("background", background);
        }

        /// <summary>
        /// The dialog the Use button of a newly unlocked achievement skin is in.
        /// </summary>
        static void BuildNewSkinNotifyPanel(RectTransform canvas)
        {
            // Clear and with no raycasts, like the shop panel, so only the dialog's parts catch
            // taps.
            var panel = Kit.Fill("NewSkinNotifyPanel", canvas, typeof(Image));
            panel.GetComponent<Image>().color = Color.clear;
            panel.GetComponent<Image>().raycastTarget = false;

            var dialog = Kit.Fill("NewSkinNotifyDialog", panel, typeof(NewSkinNotifyDialog)).GetComponent<NewSkinNotifyDialog>();
            var transform = dialog.transform;
            // An 800x700 window, the first part in the dialog.
            dialog.Set("window", GarageImage<ImageParts>("NewSkinWindow", transform, Centre, Vector2.zero, new Vector2(800, 700), Color.white));
            dialog.Set("messageText", GarageText<TextParts>("NewSkinMessage", transform, Centre, new Vector2(0, 260), "New skin unlocked!"));
            dialog.Set("thumbnail", GarageImage<ImageParts>("NewSkinThumbnail", transform, Centre, new Vector2(0, 80), new Vector2(200, 200), Color.white));
            dialog.Set("disctiption", GarageText<TextParts>("NewSkinDescription", transform, Centre, new Vector2(0, -80), string.Empty));
            // Use and Cancel mirror each other at x = -150 and x = 150, 240 below the centre.
            GarageButton<ButtonParts>("NewSkinUseButton", transform, Centre, new Vector2(-150, -240), new Vector2(240, 100), "Use", dialog.OnTapUseButton);
            GarageButton<ButtonParts>("NewSkinCancelButton", transform, Centre, new Vector2(150, -240), new Vector2(240, 100), "Cancel", dialog.OnTapCancelButton);

            // Runs only after every dialog part exists, before the panel component is added.
            Kit.FillCurves(panel.gameObject);
            panel.gameObject.AddComponent<NewSkinNotifyPanel>().Set("panelType", PanelType.NewSkinNotify);
        }

        /// <summary>
        /// Anchors to the middle of the right edge; the New Color button is placed 160 left of it.
        /// </summary>
        static readonly Vector2 GarageRight = new Vector2(1f, 0.5f);

        /// <summary>
        /// Builds any ImageParts with matching anchor min and max and sets its Image's colour.
        /// </summary>
        internal static T GarageImage<T>(string name, Transform parent, Vector2 anchor, Vector2 position, Vector2 size, Color color) where T : ImageParts
        {
            var part = Kit.Ui(name, parent, anchor, anchor, position, size, typeof(T)).GetComponent<T>();
            part.GetComponent<Image>().color = color;
            return part;
        }

        /// <summary>
        /// A text part showing the given text as it is (no language key).
        /// </summary>
        internal static T GarageText<T>(string name, Transform parent, Vector2 anchor, Vector2 position, string text) where T : TextParts
        {
            // Every garage text is 600x100, whatever its parent's size.
            var part = Kit.Ui(name, parent, anchor, anchor, position, new Vector2(600, 100), typeof(T)).GetComponent<T>();
            var label = part.GetComponent<Text>();
            label.text = text;
            label.color = Color.black;
            label.alignment = TextAnchor.MiddleCenter;
            // Labels take no raycasts, so a label over a button never takes its tap.
            label.raycastTarget = false;
            return part.Set("languageKey", string.Empty);
        }

        /// <summary>
        /// A button part with its face image and label; onClick is the listener the inspector wires.
        /// </summary>
        internal static T GarageButton<T>(string name, Transform parent, Vector2 anchor, Vector2 position, Vector2 size, string label, UnityAction onClick) where T : ButtonParts
        {
            // The button's own image is clear; the visible part is the white face of the same size
            // on top.
            var button = GarageImage<T>(name, parent, anchor, position, size, Color.clear);
            var face = GarageImage<ImageParts>(name + "Face", button.transform, Centre, Vector2.zero, size, Color.white);
            button.Set("buttonImage", face);
            // The label sits 20 above the face's centre.
            GarageText<TextParts>(name + "Label", face.transform, Centre, new Vector2(0, 20), label);
            // A null onClick adds no listener, as for the New Color button.
            if (onClick != null)
            {
                ((UnityEvent)button.Get("onClick")).AddListener(onClick);
            }
            return button;
        }

        internal static KagayakiEffect GarageKagayaki(Transform parent, Vector2 size)
        {
            // The shine area is the same size as the button it lies on.
            var effect = Kit.Ui("Kagayaki", parent, Centre, Centre, Vector2.zero, size, typeof(KagayakiEffect)).GetComponent<KagayakiEffect>();
            // Anchor x of -0.5 puts the shine half the parent's width left of the parent's left
            // edge; for a 440-wide button its centre starts 440 left of the button's centre, off
            // the button. It is 40 wide and as tall as the button.
            var shine = GarageImage<ImageParts>("Shine", effect.transform, new Vector2(-0.5f, 0.5f), Vector2.zero, new Vector2(40, size.y), new Color(1f, 1f, 1f, 0.5f));
            // The shine takes no raycasts, so it never blocks the button under it.
            shine.GetComponent<Image>().raycastTarget = false;
            return effect;
        }

        internal static GaugeParts GarageGauge(string name, Transform parent, Vector2 position, Vector2 size, bool withText)
        {
            // A grey bar with a green fill of the same size over it.
            var gauge = GarageImage<GaugeParts>(name, parent, Centre, position, size, Color.gray);
            gauge.Set("fillArea", GarageImage<ImageParts>(name + "Fill", gauge.transform, Centre, Vector2.zero, size, Color.green));
            // With withText false no progressText is set.
            if (withText)
            {
                gauge.Set("progressText", GarageText<TextParts>(name + "Text", gauge.transform, Centre, Vector2.zero, string.Empty));
            }
            return gauge;
        }
    }
}
