/*
 * Builds the managers, the main canvas with its panels, and the game manager, which wires them
 * together. BuildCanvas builds the panels in a fixed order: game, title, continue, level clear,
 * then the shop panels, the loading window and the announcement. The shop panel looks up the
 * tap-and-hold viewer from the game panel, so the game panel must come first. BuildGameManager
 * finds its parts by type across the scene, inactive ones included, and by name on the canvas, so
 * it has to run after the canvas and the player exist. The Image, Text and Button helpers build
 * the parts every panel uses.
 */
using Dralavel;
using Dralavel.Skin;
using HyperCasual.CrossPromotion;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes
{
    public static partial class MainScene
    {
        /// <summary>
        /// Anchor points on the parent rect shared by the builders: centre, top middle, bottom
        /// middle and the two top corners.
        /// </summary>
        static readonly Vector2 Centre = new Vector2(0.5f, 0.5f);
        static readonly Vector2 Top = new Vector2(0.5f, 1f);
        static readonly Vector2 Bottom = new Vector2(0.5f, 0f);
        static readonly Vector2 TopLeft = new Vector2(0f, 1f);
        static readonly Vector2 TopRight = new Vector2(1f, 1f);

        static partial void BuildManagers()
        {
            Kit.Make<Config>("Config");
            Kit.Make<TimeController>("TimeController");
            Kit.Make<LevelManager>("LevelManager");
            Kit.Make<MoneyManager>("MoneyManager");
            Kit.Make<SoundManager>("SoundManager");
            Kit.Make<FadeManager>("FadeManager");
            Kit.Make<DralavelVibration>("DralavelVibration");
            Kit.Make<DralavelAdManager>("DralavelAdManager");
            Kit.Make<AppExit>("AppExit");
        }

        /// <summary>
        /// MainCanvas, a screen-space overlay the size of the screen, with the PanelSwitcher and one
        /// panel per PanelType. The panels' own images are clear and catch no taps.
        /// </summary>
        static RectTransform BuildCanvas()
        {
            // The canvas is as large as the screen in pixels, e.g. 1080x1920 on a 1080x1920
            // screen.
            var canvas = Kit.Ui("MainCanvas", null, Centre, Centre, Vector2.zero, new Vector2(Screen.width, Screen.height),
                typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(DralavelCanvas), typeof(PanelSwitcher));
            // Puts the canvas centre at the screen centre, e.g. (540, 960) on a 1080x1920 screen.
            canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

            // The game panel comes first because BuildShopPanels looks up its tap-and-hold viewer.
            BuildGamePanel(Panel<Panel>("GamePanel", canvas, PanelType.Game));
            BuildTitlePanel(Panel<TitlePanel>("TitlePanel", canvas, PanelType.Title));
            BuildContinuePanel(Panel<ContinuePanel>("ContinuePanel", canvas, PanelType.Continue));
            BuildLevelClearPanel(Panel<Panel>("LevelClearPanel", canvas, PanelType.LevelClear));
            BuildShopPanels(canvas);

            // BuildGameManager finds this window by its name as a direct child of the canvas, so
            // the name must stay "LoadingWindow"; it starts black and inactive.
            var loading = Kit.Fill("LoadingWindow", canvas, typeof(Image));
            loading.GetComponent<Image>().color = Color.black;
            loading.gameObject.SetActive(false);

            // The announcement's image is disabled and takes no raycasts.
            var announcement = Kit.Fill("Announcement", canvas, typeof(Image), typeof(Announcementcontrol));
            announcement.GetComponent<Image>().enabled = false;
            announcement.GetComponent<Image>().raycastTarget = false;
            return canvas;
        }

        /// <summary>
        /// Builds a panel of type T that fills the canvas and sets its PanelType.
        /// </summary>
        static T Panel<T>(string name, RectTransform canvas, PanelType type) where T : Panel
        {
            var panel = Kit.Fill(name, canvas, typeof(T)).GetComponent<T>();
            panel.Set("panelType", type);
            var image = panel.GetComponent<Image>();
            image.color = Color.clear;
            // Panels take no raycasts, so a panel never blocks taps meant for the ones under it.
            image.raycastTarget = false;
            return panel;
        }

        static void BuildGamePanel(Panel panel)
        {
            var parent = panel.transform;
            Text<CurrentCoinText>("CoinText", parent, TopLeft, new Vector2(180, -80), string.Empty);

            // A 600x40 bar 160 below the top; its own image is cleared, so only its blocks show.
            var gauge = Kit.Ui("LevelGauge", parent, Top, Top, new Vector2(0, -160), new Vector2(600, 40), typeof(LevelGauge)).GetComponent<LevelGauge>();
            gauge.GetComponent<Image>().color = Color.clear;
            // The 600-wide bar spans x from -300 to 300, and the 80-wide end blocks at -340 and
            // 340 span -380 to -300 and 300 to 380, just touching its ends.
            gauge.Set("currentLevelBlock", GaugeBlock("CurrentLevelBlock", gauge.transform, new Vector2(-340, 0), new Vector2(80, 80)));
            gauge.Set("gaugeBlock", GaugeBlock("Gauge", gauge.transform, Vector2.zero, new Vector2(600, 30)));
            gauge.Set("nextLevelBlock", GaugeBlock("NextLevelBlock", gauge.transform, new Vector2(340, 0), new Vector2(80, 80)));

            var hold = Kit.Ui("HoldGauge", parent, Centre, Centre, new Vector2(0, -300), new Vector2(160, 24), typeof(HoldGauge)).GetComponent<HoldGauge>();
            hold.Set("fillArea", Image<ImageParts>("Fill", hold.transform, Centre, Vector2.zero, new Vector2(160, 24), Color.yellow));

            // This viewer is the tap-and-hold tutorial the shop panel finds through the canvas.
            var viewer = Kit.Ui("TapAndHold", parent, Bottom, Bottom, new Vector2(0, 400), new Vector2(600, 400), typeof(TapAndHoldOperationViewer));
            Image<ImageParts>("Circle", viewer, Centre, Vector2.zero, new Vector2(200, 200), new Color(1f, 1f, 1f, 0.5f));
            Image<ImageParts>("Finger", viewer, Centre, Vector2.zero, new Vector2(80, 120), Color.white);
            // These texts take language keys, not the shown text, unlike the garage texts.
            Text<TextParts>("TapAndHoldText", viewer, Centre, new Vector2(0, 150), "common.operation");
            Text<TextParts>("ReleaseText", viewer, Centre, new Vector2(0, -150), "common.operation2");
        }

        static GaugeBlock GaugeBlock(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var block = Kit.Ui(name, parent, Centre, Centre, position, size, typeof(GaugeBlock)).GetComponent<GaugeBlock>();
            // The shadow is the block's size and 6 below it, so its lower edge shows under the
            // block.
            block.Set("shadowImage", Image<ImageParts>("Shadow", block.transform, Centre, new Vector2(0, -6), size, Color.gray));
            block.Set("blockImage", Image<ImageParts>("Block", block.transform, Centre, Vector2.zero, size, Color.white));
            Text<TextParts>("Text", block.transform, Centre, Vector2.zero, string.Empty);
            return block;
        }

        static void BuildTitlePanel(TitlePanel panel)
        {
            var parent = panel.transform;
            // StartArea fills the title panel; its image is clear but still takes raycasts, so
            // taps anywhere not covered by another control land on it.
            var start = Kit.Fill("StartArea", parent, typeof(GameTransfer));
            start.GetComponent<Image>().color = Color.clear;
            panel.Set("window", Image<ImageParts>("TitleWindow", parent, Centre, Vector2.zero, new Vector2(800, 600), Color.white));
            // No listener here; its garage panel is wired later in BuildGameManager.
            var garage = Button<SkinButton>("GarageButton", parent, Bottom, new Vector2(0, 250), "title.garage", null);
            garage.Set("rateText", Text<TextParts>("GarageRateText", garage.transform, Centre, new Vector2(0, -90), string.Empty));

            var settings = Kit.Ui("SettingIcon", parent, TopRight, TopRight, new Vector2(-100, -100), new Vector2(120, 120), typeof(SettingIcon), typeof(Button)).GetComponent<SettingIcon>();
            var window = Image<ImageParts>("SettingWindow", parent, TopRight, new Vector2(-400, -500), new Vector2(700, 400), Color.white);
            // The settings window starts hidden and at scale zero.
            window.Set("hideOnAwake", true);
            window.transform.localScale = Vector3.zero;
            // The icons drop below the settings icon, which turns as it opens, over the window.
            var icons = Kit.Ui("IconList", parent, TopRight, TopRight, new Vector2(-100, -240), new Vector2(120, 120));
            var se = IconButton<SeIcon>("SoundButton", icons);
            var vibration = IconButton<VibrationIcon>("VibrationButton", icons);
            // Each icon's OnClick is added to its button's onClick event.
            OnClick(se.Item1, se.Item2.OnClick);
            OnClick(vibration.Item1, vibration.Item2.OnClick);
            settings.Set("iconListParent", icons);
            settings.Set("window", window);
            // The language buttons are put inside the settings window.
            settings.Set("languageParent", BuildLanguageButtons(window.transform));
            settings.GetComponent<Button>().onClick.AddListener(settings.OnClick);

            BuildCrossPromotion((RectTransform)parent);
            // Passing true finds the player even while it is inactive.
            panel.Set("crossPromotion", parent.GetComponentInChildren<CrossPromotionAdPlayer>(true));
        }

        /// <summary>
        /// Returns the button and its icon together, so the caller can add the icon's OnClick to
        /// the button.
        /// </summary>
        static (ButtonParts, T) IconButton<T>(string name, Transform parent) where T : ImageParts
        {
            var button = Kit.Ui(name, parent, Centre, Centre, Vector2.zero, new Vector2(110, 110), typeof(ButtonParts)).GetComponent<ButtonParts>();
            button.GetComponent<Image>().color = Color.clear;
            var icon = Image<T>(typeof(T).Name, button.transform, Centre, Vector2.zero, new Vector2(100, 100), Color.white);
            icon.Set("activeColor", Color.white).Set("deactiveColor", Color.gray);
            button.Set("buttonImage", icon);
            return (button, icon);
        }

        static Transform BuildLanguageButtons(Transform parent)
        {
            var list = Kit.Ui("LanguageButtonList", parent, Centre, Centre, Vector2.zero, new Vector2(700, 120), typeof(LanguageButtonList)).GetComponent<LanguageButtonList>();
            var buttons = new System.Collections.Generic.List<LanguageButton>();
            // The order here sets the order of the buttons from left to right.
            var types = new[] { LanguageButton.LangType.English, LanguageButton.LangType.Japanese, LanguageButton.LangType.ChineseSimplified };
            for (int i = 0; i < types.Length; i++)
            {
                // x = -230 + 230 * i places the three buttons at -230, 0 and 230; each is 200
                // wide, leaving 30 between them. The enum name is passed as the label's language
                // key.
                var button = Button<LanguageButton>(types[i] + "Button", list.transform, Centre, new Vector2(-230 + 230 * i, 0), types[i].ToString(), null);
                button.langType = types[i];
                button.Set("activeColor", Color.white).Set("deactiveColor", Color.gray).Set("myList", list);
                button.Set("shadowImage", Image<ImageParts>("Shadow", button.transform, Centre, new Vector2(0, -6), new Vector2(200, 100), Color.gray));
                buttons.Add(button);
            }
            // The list gets every button built, in the same order as the types.
            list.Set("buttonList", buttons);
            return list.transform;
        }

        static void BuildContinuePanel(ContinuePanel panel)
        {
            var parent = panel.transform;
            // The panel's object has to carry a ContinueSystem already; its two methods are the
            // buttons' listeners.
            var system = panel.GetComponent<ContinueSystem>();
            Text<CurrentProgressText>("ProgressText", parent, Top, new Vector2(0, -300), string.Empty);
            Image<ReviveGauge>("ReviveGauge", parent, Centre, new Vector2(0, 200), new Vector2(300, 300), Color.green);
            Button<ButtonParts>("ReviveButton", parent, Centre, new Vector2(0, -100), "continue.revive", system.DoContinue);
            Button<ButtonParts>("CancelButton", parent, Centre, new Vector2(0, -300), "continue.continue", system.DoCancel);
            panel.Set("titleTransfer", Image<TitleTransfer>("TitleTransfer", parent, Bottom, new Vector2(0, 200), new Vector2(600, 120), Color.white));
        }

        static void BuildLevelClearPanel(Panel panel)
        {
            var parent = panel.transform;
            Text<LevelClearPhrase>("LevelClearPhrase", parent, Centre, new Vector2(0, 300), string.Empty);
            // The system is added before the button so its DoNextLevel can be given as the
            // listener.
            var system = panel.gameObject.AddComponent<LevelClearSystem>();
            Button<ButtonParts>("NextLevelButton", parent, Centre, new Vector2(0, -300), "play.nextlevel", system.DoNextLevel);
        }

        static void BuildGameManager(RectTransform canvas)
        {
            Kit.Make<ScoreManager>("ScoreManager");
            var manager = Kit.Make<ThisGameManager>("GameManager");
            // Each lookup passes true so objects that start inactive are still found.
            manager.Set("playerProvider", Object.FindObjectOfType<PlayerProvider>(true));
            manager.Set("terrain", Object.FindObjectOfType<Terrain>(true));
            // Finds the window by name, so it only works after BuildCanvas has built it.
            manager.Set("loadingWindow", canvas.Find("LoadingWindow").gameObject);
            manager.Set("skinList", Object.FindObjectOfType<SkinList>(true));
            // Gives the title's garage button the garage panel that BuildShopPanels built.
            Object.FindObjectOfType<SkinButton>(true).Set("garagePanel", Object.FindObjectOfType<GaragePanel>(true));
            // Runs after every lookup; it needs BuildShopPanels to have run and the player to
            // exist.
            ConnectGarage(Object.FindObjectOfType<PlayerModel>(true));
        }

        /// <summary>
        /// An image part with its Image of the given colour.
        /// </summary>
        static T Image<T>(string name, Transform parent, Vector2 anchor, Vector2 position, Vector2 size, Color color) where T : ImageParts
        {
            // Matching anchor min and max; sets the colour of the part's Image.
            var part = Kit.Ui(name, parent, anchor, anchor, position, size, typeof(T)).GetComponent<T>();
            part.GetComponent<Image>().color = color;
            return part;
        }

        static T Text<T>(string name, Transform parent, Vector2 anchor, Vector2 position, string languageKey) where T : TextParts
        {
            // Every text is 600x120, white and centred, and takes no raycasts.
            var text = Kit.Ui(name, parent, anchor, anchor, position, new Vector2(600, 120), typeof(Text), typeof(T)).GetComponent<T>();
            text.GetComponent<Text>().color = Color.white;
            text.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            text.GetComponent<Text>().raycastTarget = false;
            // The key is stored as given; an empty key is passed where the text is set later.
            text.Set("languageKey", languageKey);
            return text;
        }

        /// <summary>
        /// A button part with its face image and label; onClick is the listener the inspector wires.
        /// </summary>
        static T Button<T>(string name, Transform parent, Vector2 anchor, Vector2 position, string languageKey, UnityAction onClick) where T : ButtonParts
        {
            // Every button is 200x100; its own image is clear, and a white face of the same size
            // goes on top.
            var button = Image<T>(name, parent, anchor, position, new Vector2(200, 100), Color.clear);
            var face = Image<ImageParts>("Face", button.transform, Centre, Vector2.zero, new Vector2(200, 100), Color.white);
            button.Set("buttonImage", face);
            // The label is centred on the face, while GarageButton raises its label by 20.
            Text<TextParts>("Label", face.transform, Centre, Vector2.zero, languageKey);
            if (onClick != null)
            {
                OnClick(button, onClick);
            }
            return button;
        }

        /// <summary>
        /// Adds the action to the button's onClick event, read by name and cast to UnityEvent.
        /// </summary>
        static void OnClick(ButtonParts button, UnityAction action)
        {
            ((UnityEvent)button.Get("onClick")).AddListener(action);
        }
    }
}
