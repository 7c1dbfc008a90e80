/*
 * Keeps a group of LanguageButtons in step with the translator. On activation it maps
 * LanguageTranslater.CurrentLanguage to a LangType and highlights the matching button. Each button
 * also calls OnChange after it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageButtonList : Dralavel.uGUIParts
{
    [SerializeField]
    private List<LanguageButton> buttonList;

    protected override void OnActivate()
    {
        base.OnActivate();
        var model = LanguageTranslater.CurrentLanguage;
        var type = SystemLanguage2LangType(model);
        OnChange(type);
    }

    public void OnChange(LanguageButton.LangType type)
    {
        // Every button whose langType equals type is set active and all others inactive, so two
        // buttons sharing a type would both light up.
        for (int i = 0; i < buttonList.Count; i++) { buttonList[i].UpdateState(buttonList[i].langType == type); }
    }

    private LanguageButton.LangType SystemLanguage2LangType(SystemLanguage lang)
    {
        // Languages other than Chinese Simplified and Japanese show as English.
        switch (lang)
        {
            case SystemLanguage.ChineseSimplified: return LanguageButton.LangType.ChineseSimplified;
            case SystemLanguage.Japanese: return LanguageButton.LangType.Japanese;
        }
        return LanguageButton.LangType.English; //タイポしがち
    }
}
