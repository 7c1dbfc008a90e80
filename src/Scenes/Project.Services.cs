/*
 * Creates the settings assets for the consent, remote config, purchase, cross-promotion and
 * re-engagement services, registers each under its type's name, and later starts the services in a
 * fixed order. BuildServices makes the assets and passes each to RegisterSettings. InitServices
 * reaches each service through its Instance and calls Init. The consent asset holds a dialog
 * prefab built here; its accept button is named by the public constant, so a lookup by that name
 * finds it.
 */
using HyperCasual.Consent;
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;
using HyperCasual.RemoteConfig;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Scenes
{
    public static partial class Project
    {
        /// <summary>The consent dialog's accept button, the one a user taps to consent.</summary>
        public const string ConsentAcceptButtonName = "AcceptButton";

        /// <summary>
        /// The services' settings assets, each registered in Resources under its type's name.
        /// </summary>
        static partial void BuildServices()
        {
            // The consent dialog prefab is built once here and stored on the asset as
            // consentDialogPrefab.
            RegisterSettings(Kit.Asset<ConsentManager>(nameof(ConsentManager), asset => asset.Set("consentDialogPrefab", ConsentDialogPrefab())));
            RegisterSettings(Kit.Asset<RemoteConfigManager>(nameof(RemoteConfigManager)));
            RegisterSettings(Kit.Asset<PurchaseManager>(nameof(PurchaseManager)));
            // The middle entry takes this app's own product name and identifier, so the list
            // includes the running game itself. The number given to each entry is the length
            // handed to its video clip: 15 for two entries and 20 for the last.
            var settings = Kit.Asset<CrossPromotionAdSettings>(nameof(CrossPromotionAdSettings), asset => asset.settings = new System.Collections.Generic.List<CrossPromotionAdSetting>
            {
                CrossPromotionSetting("Color Puzzle Demo", "com.example.colorpuzzle", 15),
                CrossPromotionSetting(Application.productName, Application.identifier, 15),
                CrossPromotionSetting("Tower Stack Demo", "com.example.towerstack", 20),
            });
            // The settings asset is built first because it is handed to the manager as its preset
            // list.
            RegisterSettings(Kit.Asset<CrossPromotionAdManager>(nameof(CrossPromotionAdManager), asset => asset.Set("presetCrossPromotionAdSettings", settings)));
            // The JSON constant below is stored as the asset's
            // defaultReengagementRemoteConfigJson, with notifications enabled on install and debug
            // logging on.
            RegisterSettings(Kit.Asset<ReengagementNotificationManager>(nameof(ReengagementNotificationManager), asset => asset
                .Set("enablesOnInstall", true)
                .Set("defaultReengagementRemoteConfigJson", DefaultReengagementJson)
                .Set("showsDebugLog", true)
                .Set("modeInDevelopmentBuild", 0))); // Mode.DefaultJson
        }

        /// <summary>
        /// Start-up, once the Main scene is loaded and before its first frame (the cross-promotion
        /// player's Start needs its manager's list). Remote config comes before consent, whose A/B
        /// wait it would otherwise reset.
        /// </summary>
        static partial void InitServices()
        {
            RemoteConfigManager.Instance.Init();
            ConsentManager.Instance.Init();
            PurchaseManager.Instance.Init();
            CrossPromotionAdManager.Instance.Init();
            ReengagementNotificationManager.Instance.Init();
            // The ad manager starts last, with 0 as its argument.
            DralavelAdManager.Instance.Init(0);
        }

        /// <summary>
        /// The key is the asset's runtime type name, so for these assets it equals the class name
        /// given to Kit.Asset. For example, the ConsentManager asset is registered as
        /// "ConsentManager".
        /// </summary>
        static void RegisterSettings(ScriptableObject asset)
        {
            Resources.Register(asset.GetType().Name, asset);
        }

        /// <summary>
        /// Three notifications: one a day after leaving, one at 20:00 two days after, one every
        /// two days three times from the fourth day.
        /// </summary>
        const string DefaultReengagementJson = @"{""notifications"":[
{""title"":"""",""body"":""Your car is waiting. Come back for a drive!"",""delay"":""1d"",""badge"":1,""time"":"""",""repeat"":""""},
{""title"":""New roads"",""body"":""Fresh crossings are open today."",""delay"":""2d"",""badge"":1,""time"":""20:00"",""repeat"":""""},
{""title"":""Garage"",""body"":""A new car colour could be yours."",""delay"":""4d"",""badge"":1,""time"":"""",""repeat"":""2dx3""}
]}";

        /// <summary>
        /// The name is the part of the identifier after its last dot: an identifier ending in
        /// ".colorpuzzle" gives "colorpuzzle", so the clip becomes colorpuzzle.mp4 and every link
        /// ends in it. With no dot, LastIndexOf returns −1 and the whole identifier is used. Both
        /// platforms get the same click and impression links.
        /// </summary>
        static CrossPromotionAdSetting CrossPromotionSetting(string title, string identifier, double seconds)
        {
            var name = identifier.Substring(identifier.LastIndexOf('.') + 1);
            return new CrossPromotionAdSetting
            {
                AppTitleText = title,
                AppIdentifier = identifier,
                VideoClip = new VideoClip(name + ".mp4", seconds),
                IOSClickLink = "https://promo.example/click/" + name,
                IOSImpressionLink = "https://promo.example/impression/" + name,
                AndroidClickLink = "https://promo.example/click/" + name,
                AndroidImpressionLink = "https://promo.example/impression/" + name,
            };
        }

        /// <summary>
        /// The consent overlay: a dim background with the busy indicator, and the dialog with the
        /// privacy policy and accept buttons, which ConsentManager wires when it shows it.
        /// </summary>
        static GameObject ConsentDialogPrefab()
        {
            return Kit.Prefab("ConsentDialog", go =>
            {
                var root = go.AddComponent<RectTransform>();
                root.anchorMin = root.anchorMax = new Vector2(0.5f, 0.5f);
                // The size and centre are read from Screen when the prefab is built, so they match
                // the screen at build time.
                root.sizeDelta = new Vector2(Screen.width, Screen.height);
                root.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                var canvas = go.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                // With sorting order 100, this overlay draws above screen-space overlay canvases
                // with a lower order.
                canvas.sortingOrder = 100;
                var scaler = go.AddComponent<CanvasScaler>();
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                go.AddComponent<GraphicRaycaster>();
                var centre = new Vector2(0.5f, 0.5f);

                // Background and Dialog each carry a CanvasGroup, and these groups are what
                // ConsentDialog receives for them, so each can be faded or blocked as a whole.
                var background = Kit.Fill("Background", root, typeof(CanvasGroup), typeof(Image));
                background.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
                // The indicator is a child of the background, so it shows and hides with it.
                var indicator = Kit.Ui("Indicator", background, centre, centre, Vector2.zero, new Vector2(120, 120), typeof(Image));

                // The dialog is created after the background, so as the later sibling it is drawn
                // over the 60% black dim.
                var dialog = Kit.Ui("Dialog", root, centre, centre, Vector2.zero, new Vector2(900, 700), typeof(CanvasGroup), typeof(Image));
                var message = Kit.Ui("Message", dialog, centre, centre, new Vector2(0, 140), new Vector2(800, 300), typeof(Text)).GetComponent<Text>();
                message.text = "We use your data to show ads and to improve the game. Please read our Privacy Policy and accept to continue.";
                message.color = Color.black;
                message.alignment = TextAnchor.MiddleCenter;
                // Within the 700-tall dialog, the message is centred 140 above the middle, the
                // policy button 100 below it and the accept button 250 below it.
                var policy = DialogButton("PrivacyPolicyButton", dialog, new Vector2(0, -100), "Privacy Policy");
                var accept = DialogButton(ConsentAcceptButtonName, dialog, new Vector2(0, -250), "Accept");

                // The field names given to Set are plain strings, so the compiler does not check
                // them against ConsentDialog's fields.
                go.AddComponent<ConsentDialog>()
                    .Set("scaler", scaler)
                    .Set("background", background.GetComponent<CanvasGroup>())
                    .Set("dialog", dialog.GetComponent<CanvasGroup>())
                    .Set("plivacyPolicyButton", policy)
                    .Set("acceptButton", accept)
                    .Set("indicator", indicator);
            });
        }

        /// <summary>
        /// The button is 500 by 120 and white, with a black centred label filling it. The Button
        /// component is returned, not its GameObject.
        /// </summary>
        static Button DialogButton(string name, Transform parent, Vector2 position, string label)
        {
            var centre = new Vector2(0.5f, 0.5f);
            var button = Kit.Ui(name, parent, centre, centre, position, new Vector2(500, 120), typeof(Image), typeof(Button));
            button.GetComponent<Image>().color = Color.white;
            var text = Kit.Fill("Label", button, typeof(Text)).GetComponent<Text>();
            text.text = label;
            text.color = Color.black;
            text.alignment = TextAnchor.MiddleCenter;
            return button.GetComponent<Button>();
        }
    }
}
