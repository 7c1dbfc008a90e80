/*
 * Displays a car skin on a pedestal; while shown, the whole object spins and the model pulses in
 * scale. Each model swap destroys the current instance and instantiates the chosen color from the
 * current SkinInfo's skins array under model, marking it with BecomeReplica. UpdateModel and
 * ShowNewSkin set a new SkinInfo and reset to color 0. ChangeColor and ChangeNewColor pick another
 * color of that SkinInfo, so one of the first two must run before them. ChangeNewColor delays the
 * swap behind an accelerating spin and reports the chosen color when done.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class ShowRoom : MapObject
{
    [SerializeField]
    private Transform pedestalTrans;
    [SerializeField]
    private MapObject model;
    [SerializeField]
    private BaseEffect praiseEffect;

    private Transform modelTrans;

    private SkinInfo currentInfo;
    private int colorId;

    [SerializeField]
    private ImageParts guardWindow;

    private Coroutine rollCor;
    private Coroutine playCor;

    [SerializeField]
    private AnimationCurve newColorCurve;

    public void Prepare(SkinInfo currentSkin)
    {
        UpdateModel(currentSkin);
    }

    public override void Show()
    {
        rollCor = StartCoroutine(Roll());
        playCor = StartCoroutine(Idling());
    }

    /// <summary>
    /// Hide stops both coroutines by their stored handles; the null checks cover Hide before any
    /// Show.
    /// </summary>
    public override void Hide()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }

        if (playCor != null)
        {
            StopCoroutine(playCor);
        }
    }

    /// <summary>
    /// Turns 20 degrees per second around the local up axis, starting on the frame after Show.
    /// </summary>
    private IEnumerator Roll()
    {
        var upVec = Vector3.up;

        var trans = transform;

        while (true)
        {
            yield return null;
            trans.Rotate(upVec * Time.deltaTime * 20);
        }
    }

    /// <summary>
    /// Every 0.25 seconds it restarts a 0.3-second stretch of the model from scale one to 1.05 on
    /// y, so each pulse begins before the last one's duration ends.
    /// </summary>
    private IEnumerator Idling()
    {
        var baseScale = Vector3.one;
        
        WaitForSeconds interval = new WaitForSeconds(0.25f);
        while (true)
        {
            model.ChangeScale(baseScale, baseScale + Vector3.up * 0.05f, 0.3f, () =>
            {
            });
            yield return interval;
        }
    }

    public void UpdateModel(SkinInfo info)
    {
        currentInfo = info;
        colorId = 0;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        // SetParent keeps the world position by default, so local position, rotation and scale are
        // reset afterwards to seat the copy 0.1 above the model origin.
        modelTrans = Instantiate(info.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f, () =>
        {
        });
    }

    public void ShowNewSkin(SkinInfo info)
    {
        currentInfo = info;
        colorId = 0;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        modelTrans = Instantiate(info.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.ChangeScale(Vector3.one, Vector3.one * 1.5f, 0.5f, () =>
        {
        });
        praiseEffect.Play();
    }

    public void ChangeColor(int colorId)
    {
        // Choosing the color already shown only replays the bounce and keeps the instance.
        if (this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f, () =>
            {
            });
            return;
        }

        this.colorId = colorId;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();

        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f, () =>
        {
        });
    }

    public void ChangeNewColor(int colorId, System.Action<int> onFinish)
    {
        if (this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f, () =>
            {
            });
            return;
        }

        // colorId is stored before the 2-second spin, so a repeat request for the same color
        // during it only bounces.
        this.colorId = colorId;

        guardWindow.Activate();
        StartCoroutine(NewColorAction(2f, () =>
        {
            guardWindow.Deactivate();

            if (modelTrans != null)
            {
                Destroy(modelTrans.gameObject);
            }

            modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
            modelTrans.SetParent(model.transform);
            modelTrans.transform.localPosition = Vector3.up * 0.1f;
            modelTrans.transform.localRotation = Quaternion.identity;
            modelTrans.transform.localScale = Vector3.one;
            modelTrans.GetComponent<CarSkin>().BecomeReplica();

            praiseEffect.Play();

            onFinish(colorId);
        }
        ));

    }

    /// <summary>
    /// Raises spin speed from 20 to 3000 degrees per second following rotationCurve. The rate is
    /// the clamped value of timer/duration, so with duration 2 the curve is sampled at 0.5 after
    /// one second, and the loop ends on the frame where timer reaches 2.
    /// </summary>
    private IEnumerator NewColorAction(float duration, System.Action onFinish)
    {
        var trans = transform;

        var upVec = Vector3.up;

        var timer = 0f;
        var rate = 0f;

        var startSpeed = 20;
        var endSpeed = 3000;
        while (rate < 1)
        {
            timer += Time.deltaTime;
            rate = Mathf.Clamp01(timer / duration);
            var curvedRate = rotationCurve.Evaluate(rate);
            trans.Rotate(upVec * Time.deltaTime * Mathf.Lerp(startSpeed, endSpeed, curvedRate));
            yield return null;
        }

        onFinish?.Invoke();
    }
}
