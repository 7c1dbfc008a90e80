/*
 * A data-free PropertyAttribute that serialized fields can carry as a marker.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {
    public ReadOnlyAttribute() {}
}
