// Stand-in for the OneLine editor plug-in's attribute: draws a field on one inspector line; a marker at run time.
using System;
using UnityEngine;

namespace OneLine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OneLineAttribute : PropertyAttribute { }
}
