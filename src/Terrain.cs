/*
 * Colors this renderer's shared material, the fog and the main camera background with the
 * EnvironmentManager's current color.
 */
using Dralavel;
using UnityEngine;
public class Terrain : MonoBehaviour
{
	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		var material = GetComponent<Renderer>().sharedMaterial;

		var envManager = SingletonMonoBehaviour<EnvironmentManager>.Instance;

		material.SetColor("_Color", envManager.CurrentColor);

		RenderSettings.fogColor = envManager.CurrentColor;

		Camera.main.backgroundColor = envManager.CurrentColor;
	}
}
