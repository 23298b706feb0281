// Stand-in for the editor add-on's [Reorderable] attribute: it only changes how the inspector draws a list.
using UnityEngine;

public sealed class ReorderableAttribute : PropertyAttribute { }
