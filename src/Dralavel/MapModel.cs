/*
 * Controls the visible model under a map object. Awake collects every child renderer, the first
 * child collider and the MapObject on the parent, and Show and Hide then switch the renderers and
 * collider together. The main texture can be swapped through a reused material property block.
 */
using UnityEngine;

namespace Dralavel
{
    public class MapModel : MonoBehaviour
    {
        public Renderer[] MyRendererList { get; protected set; }
        public Collider MyCollider { get; protected set; }
        public MapObject MapObj { get; private set; }
        [SerializeField]
        private Vector3 size;
        public Vector3 ModelSize
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        private MaterialPropertyBlock block;

        private void Awake()
        {
            MyRendererList = GetComponentsInChildren<Renderer>();
            MyCollider = GetComponentInChildren<Collider>();
            // Assumes the model sits under a parent object; without one, transform.parent is null
            // and this throws.
            MapObj = transform.parent.GetComponent<MapObject>();
        }

        private void UpdateState(bool isShow)
        {
            foreach (var item in MyRendererList)
            {
                item.enabled = isShow;
            }

            // The collider is optional; models without one only switch their renderers.
            if (MyCollider != null)
            {
                MyCollider.enabled = isShow;
            }
        }

        public void Hide()
        {
            UpdateState(false);
        }

        public virtual void Show()
        {
            UpdateState(true);
        }

        public void UpdateScale(Vector3 idealScale)
        {
            transform.localScale = idealScale;
        }

        public virtual void UpdateCollisionEnable(bool isActive)
        {
            if (MyCollider != null)
            {
                MyCollider.enabled = isActive;
            }
        }

        public void UpdateMaterialTexture(Texture newTex)
        {
            if (block == null)
            {
                block = new MaterialPropertyBlock();
            }

            // Only the first renderer receives the texture, and the reused block keeps any
            // property set earlier; a property block overrides per renderer without modifying the
            // shared material.
            block.SetTexture("_MainTex", newTex);
            MyRendererList[0].SetPropertyBlock(block);
        }
    }
}
