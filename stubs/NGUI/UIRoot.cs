// Replacement of NGUI: the root of a UI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
