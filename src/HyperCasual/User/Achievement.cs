using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// A goal: the count saved in the encrypted PlayerPrefs under countKey against the target.
    /// </summary>
    [CreateAssetMenu(menuName = "HyperCasual/Create Achievement", fileName = "Achievement")]
    public class Achievement : ScriptableObject
    {
        [SerializeField]
        private string countKey;
        [SerializeField]
        private int target = 1;
        /// <summary>
        /// {0} is replaced by the target.
        /// </summary>
        [SerializeField]
        private string description;

        private int Count => IOUtility.PlayerPrefs.LoadEncryptedInt(countKey, 0);

        public bool IsUnlocked => target <= Count;

        public float GetRatio()
        {
            return Mathf.Clamp01((float)Count / target);
        }

        public string GetRatioText()
        {
            return Mathf.Min(Count, target) + "/" + target;
        }

        public string GetDescription()
        {
            return string.Format(description, target);
        }
    }
}
