/*
 * Carries one public ToyRoot reference, null until something assigns it.
 */
using UnityEngine;

public class PropFloor : MonoBehaviour 
{
	public ToyRoot toyRoot = null;
}
