/*
 * Builds the level's environment materials from a shared Environment asset and a color scheme
 * picked by level. Each getter indexes the scheme list by current level modulo scheme count. With
 * 4 schemes, level 5 uses scheme 1. Refresh makes fresh material copies, leaving the asset
 * materials untouched. Init writes colors and textures straight into the asset's own materials,
 * which changes everything that references them.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 環境の色やマテリアルを管理する
/// </summary>
public class EnvironmentManager : SingletonMonoBehaviour<EnvironmentManager>
{
    public Environment myEnvironment { get; private set; }
    /// <summary>
    /// Read on every access, so the value follows the level at the moment of reading rather than at
    /// Refresh time.
    /// </summary>
    public Color CurrentColor { get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].FogColor; } }
    private Gradient CurrentFloorColor { get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].Background; } }

    private Texture MyRoadTexture { get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].myRoadTexture; } }
    private Texture RoadTexture { get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].roadTexture; } }
    private Texture DotRoadTexture { get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].dotRoadTexture; } }

    private Color TreeColor{ get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].TreeColor; } }
    private Color GrassColor{ get{ return myEnvironment.colorSchema.colorList[SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel % myEnvironment.ColorCount].GrassColor; } }

    /// <summary>
	/// 起動時
	/// </summary>
    protected override void Awake()
    {
        base.Awake();

        SetParent(GameStructure.Type.Manager);
        // The asset is loaded by path only when none is set; a failed load leaves it null and the
        // Refresh below fails.
        if(myEnvironment == null)  myEnvironment = (Environment)Resources.Load("traffic-run/Environment");
        Refresh();
    }

    public Material GroundColorMat { get; private set; }
    public Material GroundColorMat2 { get; private set; }
    public Material PlayerRoadMat { get; private set; }
    public Material SideRoadMat { get; private set; }
    public Material AdditionalLineMat { get; private set; }
    public Material DeepGroundMat { get; private set; }

    public Material TreeMat { get; private set; }
    public Material GrassMat { get; private set; }

    // リフレッシュ
    public void Refresh()
    {
        // The floor gradient needs at least two color keys: key 0 for the first ground, key 1 for
        // the second and deep ground.
        Gradient cFloorColor = CurrentFloorColor;

        // Each call creates new instances and replaces the references, so objects that copied an
        // earlier material keep the old colors.
        GroundColorMat = new Material(myEnvironment.GroundColorMat);
        GroundColorMat.SetColor("_Color", cFloorColor.colorKeys[0].color);

        GroundColorMat2 = new Material(myEnvironment.GroundColorMat2);
        GroundColorMat2.SetColor("_Color", cFloorColor.colorKeys[1].color);

        PlayerRoadMat = new Material(myEnvironment.PlayerRoadMat);
        PlayerRoadMat.SetTexture("_MainTex", MyRoadTexture);

        SideRoadMat = new Material(myEnvironment.SideRoadMat);
        SideRoadMat.SetTexture("_MainTex", RoadTexture);

        AdditionalLineMat = new Material(myEnvironment.AdditionalLineMat);
        AdditionalLineMat.SetTexture("_MainTex", DotRoadTexture);

        DeepGroundMat = new Material(myEnvironment.DeepGroundMat);
        // Deep ground is the second floor color darkened by 0.1 per channel, with alpha kept.
        DeepGroundMat.SetColor("_Color", cFloorColor.colorKeys[1].color - new Color(0.1f, 0.1f, 0.1f, 0f));

        TreeMat = new Material(myEnvironment.TreeMat);
        TreeMat.SetColor("_Color", TreeColor);

        GrassMat = new Material(myEnvironment.GrassMat);
        GrassMat.SetColor("_Color", GrassColor);
    }

    // 初期化
    public void Init()
    {
        Gradient cFloorColor = CurrentFloorColor;

        // Unlike Refresh, these edits persist on the shared asset materials, and tree and grass
        // colors are not set here.
        myEnvironment.GroundColorMat.SetColor("_Color", cFloorColor.colorKeys[0].color);
        myEnvironment.GroundColorMat2.SetColor("_Color", cFloorColor.colorKeys[1].color);
        myEnvironment.PlayerRoadMat.SetTexture("_MainTex", MyRoadTexture);
        myEnvironment.SideRoadMat.SetTexture("_MainTex", RoadTexture);
        myEnvironment.AdditionalLineMat.SetTexture("_MainTex", DotRoadTexture);
        myEnvironment.DeepGroundMat.SetColor("_Color", cFloorColor.colorKeys[1].color - new Color(0.1f, 0.1f, 0.1f, 0f));
    }
}
