/*
 * Drives one cross-promotion slot in the UI. Play makes the panel visible and takes the next entry
 * from CrossPromotionAdManager, hiding the panel again if there is none. Otherwise it sets the
 * title, picks the iOS or Android links, binds the button to the click URL and plays the entry's
 * clip. When the clip actually starts, a GET coroutine requests the impression URL and an
 * analytics event is sent. In the editor both URLs are only logged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using HyperCasual.Analytics;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdPlayer : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Button crossPromotionAdButton = default;
        [SerializeField] private UIVideoPlayer uiVideoPlayer = default;
        [SerializeField] private Text adTitle = default;
        [SerializeField] private CanvasGroup canvasGroup = default;
        [SerializeField] private bool playOnStart = true;
        #endregion

        #region Unity Lifecycles
        private void Start()
        {
            // Set playOnStart to false when Play will be called later from other code.
            if (playOnStart)
            {
                Play();
            }
        }
        #endregion

        #region Public Methods
        public void Play()
        {
            Show();

            var setting = CrossPromotionAdManager.Instance.GetNextAvailableCrossPromotionAdSetting();
            if (setting == null)
            {
                Debug.LogWarning("no cross-promotion-ad available");
                Hide();
                return;
            }

            adTitle.text = setting.AppTitleText;
            string clickLink = string.Empty;
            string impressionLink = string.Empty;
            // Every platform other than iPhone, the editor included, uses the Android links.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                clickLink = setting.IOSClickLink;
                impressionLink = setting.IOSImpressionLink;
            }
            else
            {
                clickLink = setting.AndroidClickLink;
                impressionLink = setting.AndroidImpressionLink;
            }

            // Removes the previous entry's handler so that repeated Play calls don't stack clicks
            // for old ads. With an empty click link the button is left with no handler at all.
            crossPromotionAdButton.onClick.RemoveAllListeners();

            if (clickLink != string.Empty)
            {
                // Built once per Play from the manager's current values, so an advertising ID that
                // arrives later is used only from the next Play onward. The result has the form
                // link?advertising_id=…&bundle_id=…&platform=….
                var clickLinkWithParameter = string.Format("{0}?advertising_id={1}&bundle_id={2}&platform={3}", clickLink, CrossPromotionAdManager.Instance.AdvertisingId, Application.identifier, CrossPromotionAdManager.Instance.PlatformString);
                crossPromotionAdButton.onClick.AddListener(() =>
                {
                    Debug.Log(string.Format("cross-promotion-ad for {0} clicked", setting.AppTitleText));

                    if (Application.isEditor)
                    {
                        Debug.Log(string.Format("skipped sending request for {0}", clickLinkWithParameter));
                        return;
                    }
                    Application.OpenURL(clickLinkWithParameter);
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickCrossPromotionAdKey, setting.AppIdentifier, setting.VideoClip.name);
                });
            }

            // This callback runs only after the clip is prepared and playing, so the impression is
            // counted when the video really appears. When the impression link is empty, neither
            // the request nor the start event is sent.
            uiVideoPlayer.Play(setting.VideoClip, onPlayStart: () => {
                Debug.Log(string.Format("cross-promotion-ad for {0} shown", setting.AppTitleText));
                if (impressionLink != string.Empty)
                {
                    var impressionLinkWithParamter = string.Format("{0}?advertising_id={1}&bundle_id={2}&platform={3}", impressionLink, CrossPromotionAdManager.Instance.AdvertisingId, Application.identifier, CrossPromotionAdManager.Instance.PlatformString);

                    if (Application.isEditor)
                    {
                        Debug.Log(string.Format("skipped sending request for {0}", impressionLinkWithParamter));
                        return;
                    }
                    StartCoroutine(GetRequest(impressionLinkWithParamter));
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartCrossPromotionAdKey, setting.AppIdentifier, setting.VideoClip.name);
                }
            });
        }

        /// <summary>
        /// Alpha, interactable and blocksRaycasts change together, so a hidden panel is neither
        /// seen nor catches taps meant for controls behind it.
        /// </summary>
        public void Show()
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void Hide()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        #endregion

        #region Private Methods
        private IEnumerator GetRequest(string uri)
        {
            // The using block disposes the request after the coroutine resumes. isNetworkError
            // covers connection failures only, so a response with an HTTP error status still
            // reaches the Received branch.
            using (UnityWebRequest uwr = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return uwr.SendWebRequest();

                if (uwr.isNetworkError)
                {
                    Debug.Log("Error While Sending: " + uwr.error);
                }
                else
                {
                    Debug.Log("Received: " + uwr.downloadHandler.text);
                }
            }
        }
        #endregion
    }
}
