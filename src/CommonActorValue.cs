/*
 * Static values shared by actors: gravity, as a scalar and as a downward vector, and a damage
 * range.
 */
using UnityEngine;

public class CommonActorValue
{
    public CommonActorValue()
    {
    }

    public static float g_fGravity = 20.0f;
    public static Vector3 g_vGravity = new Vector3(0.0f, -CommonActorValue.g_fGravity, 0.0f);
    public static float g_fDamageRange = 6.1f;
}
