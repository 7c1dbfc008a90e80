/*
 * Builds the cross-promotion player in the title panel's lower left corner. A 360x320 video, which
 * is also its button, sits above a white 360x80 title. The player is handed its button, video
 * player, title and CanvasGroup. BuildTitlePanel calls this and then finds the player under the
 * title panel.
 */
using HyperCasual.CrossPromotion;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Scenes
{
    public static partial class MainScene
    {
        /// <summary>
        /// The cross-promotion player in the title's lower left corner: the video, which is its
        /// button, and the promoted game's title under it.
        /// </summary>
        static partial void BuildCrossPromotion(RectTransform titlePanel)
        {
            // With both anchors at (0, 0), the player's position (220, 320) is measured from the
            // lower left corner.
            var corner = new Vector2(0f, 0f);
            var player = Kit.Ui("CrossPromotionAdPlayer", titlePanel, corner, corner, new Vector2(220, 320), new Vector2(360, 400), typeof(CanvasGroup), typeof(CrossPromotionAdPlayer));
            var video = Kit.Ui("Video", player, Centre, Centre, new Vector2(0, 40), new Vector2(360, 320), typeof(RawImage), typeof(VideoPlayer), typeof(UIVideoPlayer), typeof(Button));
            var title = Kit.Ui("Title", player, Centre, Centre, new Vector2(0, -160), new Vector2(360, 80), typeof(Text)).GetComponent<Text>();
            title.color = Color.white;
            title.alignment = TextAnchor.MiddleCenter;

            player.GetComponent<CrossPromotionAdPlayer>()
                .Set("crossPromotionAdButton", video.GetComponent<Button>())
                .Set("uiVideoPlayer", video.GetComponent<UIVideoPlayer>())
                .Set("adTitle", title)
                .Set("canvasGroup", player.GetComponent<CanvasGroup>());
        }
    }
}
