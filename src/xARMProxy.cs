/*
 * Empty component that also runs in edit mode and adds no behavior to its GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour {

}
