/*
 * Runs a continue prompt countdown on unscaled time, so it keeps going while the game is paused by
 * timeScale. ResistAction stores four callbacks, and it must run before StartCountDown or
 * DoContinue/DoCancel, which call them directly. Each frame reports the remaining seconds until
 * the limit passes, then fires the timeout. Continue, cancel and timeout all stop counting first.
 */
using System;
using UnityEngine;

public class ContinueSystem : MonoBehaviour
{
    private Action<float> onCountDown;     // カウントダウン中の処理
    private Action onTimeOut;              // 経過時間終了時の処理
    private Action onContinue;              // コンテニューしたい時の処理
    private Action onCancel;               // コンテニューしない時の処理

    private bool counting;                  // カウントダウン中かどうか
    /// <summary>
    /// Absolute unscaled time; StartCountDown(5) at time 10 sets it to 15.
    /// </summary>
    private float timeLimit;                // どの時間で制限が来るか

    private void Update()
    {
        if (!counting) return;

        // 時間切れかどうか
        if (Time.unscaledTime > timeLimit)
        {
            // Clearing before the callback means a callback that restarts the countdown is not
            // undone afterwards.
            Clear();
            onTimeOut();
            return;
        }

        // At time 12 with a limit of 15 this reports 3.
        float timeLeft = timeLimit - Time.unscaledTime;
        onCountDown(timeLeft);
    }

    /// <summary>
    /// カウントダウンを開始する
    /// </summary>
    /// <param name="duration">継続時間</param>
    public void StartCountDown(float duration)
    {
        counting = true;
        // Calling again while counting simply replaces the deadline.
        this.timeLimit = Time.unscaledTime + duration;
    }

    /// <summary>
    /// 選択肢それぞれの処理に対して処理を設定する
    /// </summary>
    /// <param name="onCountDown">カウントダウン中の処理</param>
    /// <param name="onTimeOut">経過時間終了時の処理</param>
    /// <param name="onContinue">コンテニューしたい時の処理</param>
    /// <param name="onCancel">コンテニューしない時の処理</param>
    public void ResistAction(Action<float> onCountDown, Action onTimeOut, Action onContinue, Action onCancel)
    {
        this.onCountDown = onCountDown;
        this.onTimeOut = onTimeOut;
        this.onContinue = onContinue;
        this.onCancel = onCancel;
    }

    /// <summary>
    /// コンテニューしたい時の処理実行とカウントのストップ
    /// </summary>
    public void DoContinue()
    {
        Clear();
        onContinue();
    }

    /// <summary>
    /// コンテニューしない時の処理実行とカウントのストップ
    /// </summary>
    public void DoCancel()
    {
        Clear();
        onCancel();
    }

    /// <summary>
    /// カウントをクリアする
    /// </summary>
    private void Clear() 
    {
        counting = false;
        timeLimit = 0;
    }
}
