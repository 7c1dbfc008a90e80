/*
 * Button for one language choice. A click records the language through LanguageTranslater and
 * tells its LanguageButtonList. The list then calls UpdateState on each of its buttons, so the
 * chosen one takes the active color and the others the inactive color.
 */
using Dralavel;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LanguageButton : ButtonParts
{
    public enum LangType
    {
        English,
        Japanese,
        ChineseSimplified,
    }

    [SerializeField]
    public LangType langType;

    [SerializeField]
    private Color activeColor;
    [SerializeField]
    private Color deactiveColor;

    [SerializeField]
    private LanguageButtonList myList;
    [SerializeField]
    private ImageParts shadowImage;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnClick()
    {
        ChangeMode();
    }

    private void ChangeMode()
    {
        // The translator is updated before the list, so the choice is stored before the buttons
        // are recolored.
        LanguageTranslater.SetLangByUser(LangType2SystemLanguage(langType));
        myList.OnChange(langType);
    }

    public void UpdateState(bool isActive)
    {
        if (isActive)
        {
            ChangeColor(activeColor);
            // The shadow is 0.2 darker on each RGB channel with alpha unchanged. For example, (1,
            // 0.8, 0.5, 1) gives (0.8, 0.6, 0.3, 1).
            shadowImage.ChangeColor(activeColor - new Color(0.2f, 0.2f, 0.2f, 0f));
        }
        else
        {
            ChangeColor(deactiveColor);
            shadowImage.ChangeColor(deactiveColor - new Color(0.2f, 0.2f, 0.2f, 0f));
        }
    }

    private SystemLanguage LangType2SystemLanguage(LangType type)
    {
        // English, and any value without a case, maps to SystemLanguage.English.
        switch (type)
        {
            case LangType.ChineseSimplified: return SystemLanguage.ChineseSimplified;
            case LangType.Japanese: return SystemLanguage.Japanese;
        }
        return SystemLanguage.English; //タイポしがち
    }
}
