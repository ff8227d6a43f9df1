/*
 * A MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;

public class LabelAnimationScript : MonoBehaviour 
{
   
}
