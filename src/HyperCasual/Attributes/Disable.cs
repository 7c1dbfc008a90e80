/*
 * Marker property attribute with no data; code that reads attributes on serialized fields decides
 * its effect.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
    public class Disable : PropertyAttribute {

    }
}
