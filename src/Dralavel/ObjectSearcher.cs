/*
 * Thin wrappers over Unity's Physics queries that choose a shape from Form: overlap tests return
 * every collider inside a region, and casts report whether or what a shape hits along a direction.
 * Sphere shapes take halfExtents.x as their radius, and every box is axis-aligned.
 */
namespace Dralavel
{
    using UnityEngine;

    public static class ObjectSearcher
	{
        public enum Form
		{
            Sphere,
            Box,
            Point,
        }

        public static Collider[] GetObject(Form form, Vector3 center, Vector3 halfExtents, int layerMask)
		{
            switch (form)
			{
                case ObjectSearcher.Form.Sphere:
                    return OverlapSphere(center, halfExtents.x, layerMask);
                case ObjectSearcher.Form.Box:
                    return OverlapBox(center, halfExtents, layerMask);
            }
            // Point, or any other value, has no overlap query here and yields null rather than an
            // empty array.
            return null;
		}

		private static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask)
		{
            return Physics.OverlapSphere(center, radius, layerMask);
		}

        private static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, int layerMask)
        {
            return Physics.OverlapBox(center, halfExtents, Quaternion.identity, layerMask);
        }

        // あるかないか
        public static bool HasObject(Vector3 center, Vector3 direction, float distance, int layerMask)
        {
            return Physics.Raycast(center, direction, distance, layerMask);
        }

        // 当たった先
        public static Transform RaycastHit(Form form, Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
		{
            var ray = new Ray(origin, direction);

            switch (form)
            {
                case ObjectSearcher.Form.Sphere:
                    if (Physics.SphereCast(ray, halfExtents.x, out var hit, distance, layerMask))
                    {
                        return hit.collider.transform;
                    }
                    break;

                // Box and Point both fall back to a plain ray, so halfExtents is ignored for them.
                default:                
                    if (Physics.Raycast(ray, out var rayHit, distance, layerMask))
					{
                        return rayHit.collider.transform;
					}
                    break;
            }
            // Null means nothing on layerMask was hit within distance.
            return null;
        }

        // あるかないか
        public static bool HasObjectInBox(Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
        {
            // Sweeps an axis-aligned box from origin along direction for distance and reports only
            // whether anything on layerMask was hit.
            return Physics.BoxCast(origin, halfExtents, direction, Quaternion.identity, distance, layerMask);
        }
    }
}
