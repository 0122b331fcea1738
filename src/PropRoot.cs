/*
 * Holds a ToyRoot reference on the Props object that ToyRoot finds beside itself.
 */
using UnityEngine;

public class PropRoot : MonoBehaviour 
{
	public ToyRoot toyRoot = null;
}
