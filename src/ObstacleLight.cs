/*
 * Colors a head or back light sprite from the current environment's obstacle light colors in
 * Awake, and Show and Hide turn the sprite on and off.
 */
using UnityEngine;
using Dralavel;

public class ObstacleLight : MonoBehaviour
{
    [SerializeField] private LightType type = default;
    private SpriteRenderer lightRenderer = default;
    [System.Serializable]
    public enum LightType
    {
        Head, Back
    }

    private void Awake()
    {
        lightRenderer = GetComponent<SpriteRenderer>();
        Init();
    }

    private void Init()
    {
       // The colors are read only once, from Awake, so a later change of environment does not
       // recolor existing lights.
       if (type == LightType.Head) lightRenderer.color = EnvironmentManager.Instance.myEnvironment.ObstacleHeadLightColor;
       if (type == LightType.Back) lightRenderer.color = EnvironmentManager.Instance.myEnvironment.ObstacleBackLightColor;
    }

    public void Show()
    {
        lightRenderer.enabled = true;
    }

    public void Hide()
    {
        lightRenderer.enabled = false;
    }
}
