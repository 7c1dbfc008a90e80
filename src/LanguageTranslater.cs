/*
 * Static text lookup that maps string ids to English, Japanese and Chinese texts and picks one by
 * CurrentLanguage. The static constructor sets the language and fills the map before any member is
 * used. Loc returns the chosen text, formatted when arguments are given. SetLangByUser stores a
 * choice in PlayerPrefs, reassigns CurrentLanguage and then runs the listeners registered through
 * AddActiveChangeListener, so UI can refresh its text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LanguageTranslater
{
    public static SystemLanguage CurrentLanguage;

    private static readonly Dictionary<string, LangSet> langMap = new Dictionary<string, LangSet>();
    private const string LangSettingByUserKey = "LangSettingByUser";

    /// <summary>
    /// Runs once before the first use of the class. Dictionary.Add throws on a repeated id, which
    /// would make the class unusable, so every id must be unique.
    /// </summary>
    static LanguageTranslater()
    {
        CurrentLanguage = GetLang();

        // ---- 翻訳登録 ---- 
        langMap.Add("common.operation", new LangSet("1. Tap & Hold", "1. ホールドで進む","1. 轻按前进"));
        langMap.Add("common.operation2", new LangSet("2. Release", "2. 離して止まる","2. 松开停车"));

        langMap.Add("title.best", new LangSet("Best : ", "Best : ","最佳 : "));
        langMap.Add("title.garage", new LangSet("GARAGE", "ガレージ","车库"));

        langMap.Add("skin.get", new LangSet("UNLOCK RANDOM", "ゲット!","随机解锁一辆"));
        langMap.Add("skin.newcolor", new LangSet("New\nColor!", "New\nColor!","新配色!"));

        langMap.Add("play.nearmiss", new LangSet("near miss", "おっと","擦肩而过"));
        langMap.Add("continue.completed", new LangSet("% Completed", "% 達成!","% 完成"));
        langMap.Add("continue.revive", new LangSet("Revive", "ふっかつ","复活继续"));
        langMap.Add("continue.continue", new LangSet("Tap to continue", "結構です","从头开始"));

        langMap.Add("clear.pass", new LangSet("Level {0}\nPassed!", "レベル {0}\nクリアー!","Level {0}\n通关！"));
        langMap.Add("clear.newcar", new LangSet("Unlock\nNew Car", "新しい車を\nゲット","解锁新车辆"));

        langMap.Add("play.nextlevel", new LangSet("Next Level", "続ける","再来一局"));

        langMap.Add("rate.question", new LangSet("Like our game?", "気に入りましたか？","是否喜欢我们的游戏"));
        langMap.Add("rate.pleaserate", new LangSet("Please rate us.", "よろしければ評価をお願いします！","请给我们评价"));
        langMap.Add("rate.pleasetellus", new LangSet("Please tell us what you didn't like:", "気に入らなかった点を教えてください：","请告诉我们不足之处"));
    }

    private static event Action OnChangedLang;

    /// <summary>
    /// The new listener runs at once, so it can apply the current language without waiting for a
    /// change.
    /// </summary>
    public static void AddActiveChangeListener(Action action)
    {
        OnChangedLang += action;
        action();
    }

    public static SystemLanguage GetLang()
    {
        return SystemLanguage.ChineseSimplified; //改
    }

    public static void SetLangByUser(SystemLanguage langSetting)
    {
        // Choosing the language already current stores nothing and notifies no listener.
        if (CurrentLanguage == langSetting) { return; }
        PlayerPrefs.SetInt(LangSettingByUserKey, (int)langSetting);
        CurrentLanguage = GetLang();
        // Listeners run after CurrentLanguage has been reassigned, so they read the new value.
        if (!MulticastDelegateExtensions.IsNullOrEmpty(OnChangedLang))
        {
            OnChangedLang();
        }
    }

    /// <summary>
    /// True once the key exists in PlayerPrefs, which SetLangByUser writes.
    /// </summary>
    public static bool HasUserSetting()
    {
        return PlayerPrefs.HasKey(LangSettingByUserKey);
    }

    /// <summary>
    /// 指定した言語の値を取得する
    /// </summary>
    /// <param name="id">取得したい文字列のID</param>
    /// <param name="param">(任意)指定したい文字列のフォーマット</param>
    /// <returns></returns>
    public static string Loc(string id, params string[] param)
    {
        // With arguments, the entry is a String.Format pattern: Loc("clear.pass", "5") in English
        // gives "Level 5\nPassed!". Without arguments the text is returned as is, so "{0}" stays
        // literal.
        if (param.Length != 0)
        {
            // An unknown id is returned unchanged in both branches, so a missing entry shows on
            // screen as its id.
            if (!langMap.ContainsKey(id))
            {
                return id;
            }
            // Any language other than Chinese Simplified or Japanese falls back to the English
            // text.
            switch (CurrentLanguage)
            {
                case SystemLanguage.ChineseSimplified: return String.Format(langMap[id].Chinese, param);
                case SystemLanguage.Japanese: return String.Format(langMap[id].Japanese, param);
            }
            return String.Format(langMap[id].English, param); //タイポしがち

        }
        else
        {
            if (!langMap.ContainsKey(id))
            {
                return id;
            }
            switch (CurrentLanguage)
            {
                case SystemLanguage.ChineseSimplified: return langMap[id].Chinese;
                case SystemLanguage.Japanese: return langMap[id].Japanese;
            }
            return langMap[id].English; //タイポしがち
        }

    }

    /// <summary>
    /// The constructor order is English, Japanese, Chinese, which matches every Add call above.
    /// </summary>
    private struct LangSet
    {
        public String English;
        public String Japanese;
        public String Chinese;

        public LangSet(String english, String japanese, String chinese)
        {
            English = english;
            Japanese = japanese;
            Chinese = chinese;
        }
    }

}
