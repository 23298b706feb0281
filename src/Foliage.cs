/*
 * A Prop subtype with no members of its own; Tree derives from it.
 */
using UnityEngine;

public class Foliage : Prop
{
	
}
