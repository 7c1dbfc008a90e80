/*
 * Forwards a string to the TextParts on the same object, and SyncText relies on Awake having
 * cached that component.
 */
using UnityEngine;

namespace Dralavel {
	[RequireComponent(typeof(TextParts))]
	public class TextSynchronizer : MonoBehaviour {
		TextParts syncText;

		void Awake()
		{
			syncText = GetComponent<TextParts>();
		}

		public void SyncText(string text)
        { 
			syncText.UpdateText(text);
        }
	}
}
