/*
 * Looks up UI panels by PanelType and shows, hides or swaps them. On Awake every Panel under this
 * object, inactive ones included, is switched on and registered by its panelType. Every later call
 * checks the key through HasPanel, so an unknown type logs an error and the call returns null or
 * does nothing.
 */
namespace Dralavel
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class PanelSwitcher : SingletonMonoBehaviour<PanelSwitcher>
    {

        private Dictionary<PanelType, Panel> panelDict = new Dictionary<PanelType, Panel>();

        protected override void Awake()
        {
            base.Awake();
            SortEventOrder();
        }


        /// <summary>
        /// PanelTypeの順番でパネルの辞書を並び替える。
        /// </summary>
        private void SortEventOrder()
        {
            // OrderBy is stable, so when two panels share a panelType, the one later in child
            // order is stored last and wins.
            IEnumerable<Panel> panels = GetComponentsInChildren<Panel>(true).ToList().OrderBy(eventer => eventer.panelType).ToList();

            foreach (var panel in panels)
            {
                if (!panel.gameObject.activeSelf)
                {
                    // After Awake every registered panel's GameObject is active, whatever its
                    // state in the scene.
                    panel.gameObject.SetActive(true);
                }
                // Keyed by panelType, so lookups do not depend on the sort order.
                panelDict[panel.panelType] = panel;
            }
        }

        public Panel GetPanel(PanelType panelType)
        {
            if (!HasPanel(panelType))
            {
                return null;
            }
            return panelDict[panelType];
        }

        public T GetPanel<T>(PanelType panelType) where T : Panel
        {
            if (!HasPanel(panelType))
            {
                return null;
            }
            // Explicit cast, so a panel that is not a T throws InvalidCastException instead of
            // returning null.
            return (T) panelDict[panelType];
        }

        public void AddParts(PanelType panelType, uGUIParts parts)
        {
            if (!HasPanel(panelType))
            {
                return;
            }
            panelDict[panelType].AddParts(parts);
        }

        /// <summary>
        /// パネルを表示
        /// </summary>
        /// <param name="panelType"></param>
        public void ShowEvent(PanelType panelType)
        {
            if (!HasPanel(panelType))
            {
                return;
            }
            panelDict[panelType].Activate();
        }

        /// <summary>
        /// パネルを消す。
        /// </summary>
        /// <param name="panelType"></param>
        public void HideEvent(PanelType panelType)
        {
            if (!HasPanel(panelType))
            {
                return;
            }
            panelDict[panelType].Deactivate();
        }




        /// <summary>
        /// パネルを切り替える際に行うこと
        /// </summary>
        public void SwitchEvent(PanelType toEventType)
        {
            if (!HasPanel(toEventType))
            {
                return;
            }

            panelDict
                .Where((KeyValuePair<PanelType,Panel> panel) =>
                {
                    return panel.Value.IsActive;
                })
                .ToList()
                .ForEach((KeyValuePair<PanelType, Panel> panel) =>
                {
                    panel.Value.Deactivate();
                    return;
                });

            // If the target panel was already active, it is deactivated above and then shown
            // again.
            ShowEvent(toEventType);
        }


        /// <summary>
        /// キーが存在するかどうか
        /// </summary>
        private bool HasPanel(PanelType key)
        {
            bool result = panelDict.ContainsKey(key);

            if (!result)
            {
                Debug.LogError("error. panel switcher hasn't " + key + " panel.");
            }
            return result;
        }
    }
}
