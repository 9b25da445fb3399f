/*
 * Holds two target positions, worldtarget and realTarget, as one value.
 */
using UnityEngine;

struct Meta {
    public Vector3 worldtarget;
    public Vector3 realTarget;
}
