/*
 * A MonoBehaviour that declares no fields or methods of its own.
 */
using UnityEngine;

namespace Dralavel
{
	public class DralavelCanvas : MonoBehaviour
	{
	}
}
