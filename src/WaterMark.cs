/*
 * Empty singleton component; only the SingletonMono base behaviour applies.
 */
using UnityEngine;

public class WaterMark : SingletonMono<WaterMark>
{
}
