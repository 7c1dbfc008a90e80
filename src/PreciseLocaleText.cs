/*
 * At Start, writes five PreciseLocale values, language ID, language, region, currency code and
 * symbol, into the attached Text, one per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreciseLocaleText : MonoBehaviour {
    void Start() {
        GetComponent<Text>().text =  string.Format(
            "LANGUAGE ID: {0} \n" +
            "LANGUAGE: {1} \n" +
            " REGION: {2} \n" +
            " CURRENCY CODE: {3} \n" +
            " CURRENCY SYMBOL: {4}",
            PreciseLocale.GetLanguageID(),
            PreciseLocale.GetLanguage(),
            PreciseLocale.GetRegion(),
            PreciseLocale.GetCurrencyCode(),
            PreciseLocale.GetCurrencySymbol());
    }
}
