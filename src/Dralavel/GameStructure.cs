/*
 * Builds a scene hierarchy of grouping objects, so that other singletons can place themselves
 * under a named parent through GetTrans. Each group Transform is created on first access if it is
 * missing. Awake reuses an existing object named GameStructure and puts Managers, Observers and
 * Common under it. LevelDesign is created on demand but stays at the scene root.
 */
using UnityEngine;

namespace Dralavel
{
    public class GameStructure : SingletonMonoBehaviour<GameStructure>
    {
        public enum Type
        {
            Manager,
            Observer,
            LevelDesign,
            Common
        }

        /// <summary>
        /// Unlike the static group fields, this root is per instance; its getter creates a new root
        /// when none is set or the old one was destroyed.
        /// </summary>
        private Transform gameStructure;
        public Transform MyGameStructure
        { 
            get
            { 
                if (gameStructure == null)
                {
                    gameStructure = new GameObject("GameStructure").transform;
                }
                return gameStructure;
            }
            set { gameStructure = value; }
        }

        /// <summary>
        /// Static, so every instance shares the group; Unity's null check treats a destroyed
        /// Transform as null, so a fresh object is made after its old one is gone.
        /// </summary>
        private static Transform levelDesign;
        public static Transform LevelDesign
        {
            get
            {
                if (levelDesign == null)
                {
                    levelDesign = new GameObject("LevelDesign").transform;
                }
                return levelDesign;
            }
            set { levelDesign = value; }
        }

        private static Transform managers;
        public static Transform Managers
        { 
            get
            { 
                if (managers == null)
                {
                    managers = new GameObject("Managers").transform;
                }
                return managers;
            }
            set { managers = value; }
        }

        private static Transform observers;
        public static Transform Observers
        {
            get
            {
                if (observers == null)
                {
                    observers = new GameObject("Observers").transform;
                }
                return observers;
            }
            set { observers = value; }
        }

        private static Transform common;
        public static Transform Common
        {
            get
            {
                if (common == null)
                {
                    common = new GameObject("Common").transform;
                }
                return common;
            }
            set { common = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        private void Init()
        {
            // Lookup by name lets a GameStructure object already placed in the scene be reused
            // instead of creating a second one.
            var parent = GameObject.Find("GameStructure");
            if (parent != null)
            {
                gameStructure = parent.transform;
            }
            var trans = MyGameStructure;
            // Each access here creates its group if needed before parenting, so all three groups
            // exist under the root after Init.
            Managers.SetParent(trans);
            Observers.SetParent(trans);
            Common.SetParent(trans);
        }

        public Transform GetTrans(Type type)
        {
            if (type == Type.Manager)
            {
                return Managers;
            }
            else if (type == Type.LevelDesign)
            {
                return LevelDesign;
            }
            else if (type == Type.Observer)
            {
                return Observers;
            }
            else if (type == Type.Common)
            {
                return Common;
            }
            // Reached only by an integer cast to Type that matches none of the four named values.
            return null;
        }
    }
}
