/*
 * Holds a ToyRoot reference on the Actors object that ToyRoot finds beside itself.
 */
using UnityEngine;

public class ActorRoot : MonoBehaviour 
{
	public ToyRoot toyRoot = null;
}
