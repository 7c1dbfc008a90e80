/*
 * When activated, fills the localized "clear.pass" phrase with CurrentLevel plus one as its format
 * argument.
 */
namespace Dralavel
{
    public class LevelClearPhrase : TextParts
    {
        protected override void OnActivate()
        {
            base.OnActivate();

            var currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;

            UpdateText(string.Format(LanguageTranslater.Loc("clear.pass"), currentLevel));
        }
    }
}
