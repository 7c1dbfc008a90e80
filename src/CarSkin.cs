/*
 * Holds a car model's tuning (trail width, tire spacing, tail lump, theme gradient) and changes
 * how it looks at runtime. On Start it keeps a "level|count" text file in object storage. A new
 * level resets the count to zero, and each deactivation during the same level adds one. The count
 * lives in the static next, which other classes read. BecomeReplica collects the mesh renderers
 * below the object and turns off their shadows. BecomeShadow and BecomeNormal then paint those
 * renderers black and back, so BecomeReplica must run first.
 */
using UnityEngine;
using System.Collections;
using Dralavel;
using HyperCasual.Storages;
using System.IO;
using System.Collections.Generic;

public class CarSkin : MapObject
{
    [SerializeField]
    private float traceTrailWidth = 0.1f;
    public float TraceTrailWidth { get { return traceTrailWidth; } }

    [SerializeField]
    private float distanceOfTire = 0.4f;
    public float DistanceOfTire { get { return distanceOfTire; } }

    [SerializeField]
    private bool isShowTailLump = true;
    public bool IsShowTailLump { get { return isShowTailLump; } }

    [SerializeField]
    private Vector3 tailLumpPos;
    public Vector3 TailLumpPos { get { return tailLumpPos;  } }

    [SerializeField]
    private Gradient themaColor;
    public Gradient ThemaColor { get { return themaColor; } }

    private Coroutine idlingCor;

    private List<Renderer> rendererTransList;
    private List<Color> partsColorList;

    public override void Deactivate()
    {
        // Runs only this class's OnDeactivate, not the base Deactivate.
        OnDeactivate();
    }

    private string Pathac;
    private int CurrentLevel;
    public static int next;

    public void Start()
    {

        Pathac = ObjectStorage.Default.GetPath("ac");

        // Stored one higher than the manager's level.
        CurrentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel+1;

        if (!File.Exists(Pathac))
        {
            // A new file starts the count at 0, but next is not assigned on this path.
            File.Create(Pathac).Dispose();
            // e.g. level 5 writes "5|0".
            string datacontent = string.Format((CurrentLevel.ToString() + "|" +0));
            File.WriteAllText(Pathac, datacontent);
        }else
        {
            // The file is read and split once for the comparison and again for the count.
            if (ArrayLoad()[0] == CurrentLevel.ToString())
            {
                next = int.Parse(ArrayLoad()[1]);
            }else
            {
                next = 0;
                Datastore(CurrentLevel, next);
            }
        }
    }

    protected override void OnActivate()
    {
        // Stopping first keeps at most one idling loop running.
        if (idlingCor != null) StopCoroutine(idlingCor);
        idlingCor = StartCoroutine( Idling() );
    }

    protected override void OnDeactivate()
    {
        if (idlingCor != null) StopCoroutine(idlingCor);
        if (File.Exists(Pathac))
        {
            // The count rises only while the file still names this object's level.
            if (ArrayLoad()[0]== CurrentLevel.ToString())
            {
                next++;
                Datastore(CurrentLevel, next);
            }
        }
    }
    private void Datastore(int level, int next)
    {
        string datacontent = string.Format((level.ToString() + "|" + next.ToString()));
        File.WriteAllText(Pathac, datacontent);
    }
    private string[] ArrayLoad()
    {
        return File.ReadAllText(Pathac).Split('|');
    }

    IEnumerator Idling()
    {
        var baseScale = Vector3.one;
        var interval = new WaitForSeconds( 0.25f );

        while(true)
        {
            // Every 0.25 s a 0.3 s scale change to a 4% taller shape starts again from unit scale.
            ChangeScale( baseScale, baseScale + Vector3.up * 0.04f, 0.3f );
            yield return interval;
        }
    }

    public void BecomeReplica()
    {
        //Layerをリプリカにして影落とさせないようにする
        rendererTransList = new List<Renderer>();
        GetChildren(gameObject, ref rendererTransList);


        int childrenCount = rendererTransList.Count;
        for (int i = 0; i < childrenCount; i++)
        {
            // Moves each renderer to the "UI Obj" layer.
            rendererTransList[i].gameObject.layer = LayerMask.NameToLayer("UI Obj");
            rendererTransList[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

    private void GetChildren(GameObject obj, ref List<Renderer> allChildren)
    {
        // Returns the object's own Transform first, so the walk starts at obj. It goes depth first
        // and collects only MeshRenderers of descendants, never obj's own.
        Transform objTrans = obj.GetComponentInChildren<Transform>();
        if (objTrans.childCount == 0) return;

        System.Collections.IEnumerator children = objTrans.GetEnumerator();
        while (children.MoveNext())
        {
            Transform trans = (Transform)children.Current;

            MeshRenderer renderer = trans.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                allChildren.Add( renderer );
            }

            GetChildren(trans.gameObject, ref allChildren);
        }
    }

    public void BecomeShadow()
    {
        partsColorList = new List<Color>();

        //黒に変える
        int childrenCount = rendererTransList.Count;
        for (int i = 0; i < childrenCount; i++)
        {
            // Colors are saved in renderer order so BecomeNormal can restore them by index;
            // reading .material gives each renderer its own material instance.
            partsColorList.Add(rendererTransList[i].material.color);
            rendererTransList[i].material.color = Color.black;
        }
    }

    public void BecomeNormal()
    {
        // Does nothing unless BecomeShadow has saved colors.
        if (partsColorList == null || partsColorList.Count == 0) return;

        int childrenCount = rendererTransList.Count;
        for (int i = 0; i < childrenCount; i++)
        {
            rendererTransList[i].material.color = partsColorList[i];
        }
    }
}
