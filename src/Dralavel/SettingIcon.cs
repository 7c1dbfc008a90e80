/*
 * Settings button that alternates on each click between fanning out a column of child buttons with
 * a popping window and folding them back. The buttons are collected once from iconListParent in
 * Awake and are hidden whenever this icon is activated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HyperCasual.IOUtility;

namespace Dralavel{
    public class SettingIcon : ImageParts{

        List<ButtonParts> iconList = new List<ButtonParts>();
        List<ButtonParts> iconList2 = new List<ButtonParts>();

        [SerializeField]
        Transform iconListParent;
        [SerializeField]
        Transform languageParent;
        [SerializeField]
        ImageParts window;


        bool isShown;

        protected override void Awake()
        {
            base.Awake();
            isShown = false;
            iconList
                = iconListParent
                .GetComponentsInChildren<ButtonParts>()
                .ToList();
        }

        protected override void OnActivate(){
            base.OnActivate();
            foreach(var icon in iconList){
                icon.Hide();
            }
        }

        public void OnClick(){
            ChangeMode();
        }

        void ChangeMode(){
            isShown = !isShown;
            if(isShown){
                Show();
            }
            else{
                Hide();
            }
        }


        public override void Show(){
            // The icon turns to 90 degrees when opened and back to 0 when closed, both over 0.25
            // s.
            Rotate(rotationCurve, 90, 0.25f);
            Vector2 startPos = Vector2.zero;
            int posOffset = 130;
            for (int i = 0; i < iconList.Count; i++)
            {
                // Each button slides 130 units below the previous one: the first to y 0, the
                // second to -130, the third to -260.
                iconList[i].MovePosition(movementCurve, startPos, 0.25f);
                iconList[i].Show();
                startPos.y -= posOffset;
            }

            startPos = Vector2.zero;
            posOffset = 120;

            window.Show();
            window.Activate();
            // The window overshoots to 1.1 scale in 0.25 s, then settles to 1 in 0.1 s. Raycasts
            // are turned on so it can take clicks.
            window.ChangeScale(Vector3.zero, Vector3.one * 1.1f, 0.25f, ()=>
            {
                window.ChangeScale(Vector3.one * 1.1f, Vector3.one, 0.1f);
            });
            window.UpdateRaycastTarget(true);
        }

        public override void Hide(){
            Rotate(rotationCurve, 0, 0.25f);
            Vector2 startPos = Vector2.zero;
            for (int i = 0; i < iconList.Count; i++)
            {
                iconList[i].MovePosition(movementCurve, startPos, 0.25f);
                iconList[i].Hide();
            }


            startPos = Vector2.zero;

            // Closing mirrors the pop: a 0.1 s grow to 1.1, then a 0.2 s shrink to zero, and only
            // then is the window hidden.
            window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.1f, ()=>
            {
                window.ChangeScale(Vector3.one * 1.1f, Vector3.zero, 0.2f, ()=>
                {
                    window.Hide();
                });
            });
        }
    }
}
