/*
 * Collects child uGUIParts in Awake and starts hidden in Start; Activate and Deactivate toggle the
 * background Image and the parts together, while Show, Hide and Switch only forward panelType to
 * PanelSwitcher.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
	[RequireComponent(typeof(Image))]
	public class Panel : MonoBehaviour
	{
		[SerializeField] public PanelType panelType;
		protected List<uGUIParts> partsList;
		protected Image background;
		public bool IsActive { get; protected set; }

		protected virtual void Awake()
		{
			background = GetComponent<Image>();
			partsList = GetComponentsInChildren<uGUIParts>().ToList();
		}

		protected virtual void Start()
		{
			Deactivate();
		}

		public virtual void Activate()
		{
			if (background != null) background.enabled = true;

			IsActive = true;

			partsList.ForEach(parts => { parts.Activate(); });
		}

		/// <summary>
		/// Panel初期化
		/// </summary>
		public virtual void Deactivate()
		{
			if (background != null) background.enabled = false;

			IsActive = false;

			// Only currently active parts are deactivated, so an inactive part gets no second
			// Deactivate call.
			partsList.Where(parts => parts.IsActive).ToList().ForEach(parts => { parts.Deactivate(); });
		}

		/// <summary>
		/// 自分が親のPartsを生成
		/// </summary>
		/// <param name="newParts">生成するParts</param>
		public void AddParts(uGUIParts newParts)
		{
			// partsList is created in Awake, so calling this earlier throws.
			partsList.Add(newParts);
			newParts.SetParent(transform);
		}

		public void Hide() => PanelSwitcher.Instance.HideEvent(panelType);
		public void Show() => PanelSwitcher.Instance.ShowEvent(panelType);
		public void Switch() => PanelSwitcher.Instance.SwitchEvent(panelType);
	}
}
