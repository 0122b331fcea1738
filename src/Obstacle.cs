/*
 * Holds per-obstacle settings: its type, two endpoint transforms, a repulsion strength and a
 * radius.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public ObstacleType obstacleType;
    [HideInInspector]
    public Transform pointA;
    [HideInInspector]
    public Transform pointB;
    public float repulsion = 1.0f;
    [HideInInspector]
    public float radius = 1.0f;
}
