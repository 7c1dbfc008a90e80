/*
 * Shows and hides a set of UI parts together as one dialog, optionally setting its message text
 * first. Awake collects every uGUIParts beneath it, including inactive ones. Start hides them all
 * unless Show has already been called. Show(string) turns each " ¥n " marker into a line break
 * before display.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class Dialog : MonoBehaviour
    {
        [SerializeField] protected TextParts messageText;
        private List<uGUIParts> partsList;

        private bool isShow;

        protected virtual void Awake()
        {
            // The true argument includes inactive children, so parts disabled in the scene are
            // still reached by Show and Hide.
            partsList = GetComponentsInChildren<uGUIParts>(true).ToList();
        }

        protected virtual void Start()
        {
            if (!isShow)
            {
                // Skipped when Show ran before Start, so a dialog opened on the frame it was
                // created stays visible.
                Hide();
            }
        }

        public virtual void Show()
        {
            isShow = true;
            foreach (var parts in partsList)
            {
                parts.Show();
            }
        }

        public virtual void Show(string message)
        {
            var aligned = AlignMessage(message);
            messageText.UpdateText(aligned);
            Show();
        }

        public void Hide()
        {
            foreach (var parts in partsList)
            {
                parts.Hide();
            }
        }

        protected string AlignMessage(string targetStr)
        {
            // メッセージを改行単位で分割
            var splitStr = new string[] { " ¥n " };
            // For example, "A ¥n B" splits into "A" and "B" and becomes "A\nB"; the spaces around
            // the marker are dropped along with it.
            var strArray = targetStr.Split(splitStr, System.StringSplitOptions.None);

            // 分割するものが無ければ、変換せずに返す
            if (strArray.Length == 1)
            {
                return targetStr;
            }

            var message = string.Empty;
            for (int i = 0; i < strArray.Length; i++)
            {
                message += strArray[i];
                if (i + 1 < strArray.Length)
                {
                    message += "\n";
                }
            }
            return message;
        }
    }
}
