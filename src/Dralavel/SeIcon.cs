/*
 * Toggle button for sound effects. It shows one sprite and colour while sound is on and another
 * while it is off, and keeps Config.Instance.CanPlaySound in step with an encrypted pref.
 */
using UnityEngine;
using HyperCasual.IOUtility;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Dralavel{
    public class SeIcon : ImageParts{

        const string key = "SE";

        [SerializeField]
        Sprite enableState;
        [SerializeField]
        Sprite disableState;

        [SerializeField]
        Color activeColor;
        [SerializeField]
        Color deactiveColor;

        protected override void OnActivate(){
            base.OnActivate();
            
            // Each activation reloads the stored flag, which defaults to on, and overwrites the
            // Config value.
            Config.Instance.CanPlaySound = PlayerPrefs.LoadEncryptedBool(key, true);
            UpdateState(Config.Instance.CanPlaySound);
        }

        public void OnClick(){
            ChangeMode();
        }

        void ChangeMode(){
            Config.Instance.CanPlaySound = !Config.Instance.CanPlaySound;
            // The choice is saved right after toggling so it survives a restart.
            PlayerPrefs.SaveEncryptedBool(key, Config.Instance.CanPlaySound);
            UpdateState(Config.Instance.CanPlaySound);
        }

        void UpdateState(bool isActive){
            ChangeImage(isActive == false ? disableState : enableState);
            if(isActive){
                ChangeColor(activeColor);
            }
            else{
                ChangeColor(deactiveColor);
            }
        }
    }
}
