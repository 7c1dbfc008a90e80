/*
 * Scene garage that loads the current skin's info into its panel and showroom at Awake, then stays
 * hidden until Show. Show and Hide switch the whole GameObject along with both parts.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// ゲーム上に配置されているガレージ
/// 
/// </summary>
public class Garage : MonoBehaviour
{
    [SerializeField]
    private GaragePanel garagePanel = default;

    [SerializeField]
    private ShowRoom showRoom = default;

    /// <summary>
    /// 起動後
    /// </summary>
    private void Awake()
    {
        // Awake calls Prepare, so each instance starts hidden.
        Prepare();
    }

    /// <summary>
    /// 準備
    /// </summary>
    public void Prepare()
    {
        SkinInfo info = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkinInfo();
        garagePanel.Prepare(info);
        showRoom.Prepare(info);
        Hide();
    }

    /// <summary>
    /// 表示状態にする
    /// </summary>
    public void Show()
    {
        // The object is activated before its parts are shown.
        gameObject.SetActive(true);
        garagePanel.Show();
        showRoom.Show();
    }

    /// <summary>
    /// 非表示状態にする
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        garagePanel.Hide();
        showRoom.Hide();
    }
}
