/*
 * Data holder for a power-up; callback starts as an empty delegate so it can be invoked
 * unassigned.
 */
using UnityEngine;

public class PowerUp
{
    public bool left;
    public bool equipped;
    public bool inUse;
    public string action = "None";
    public string title = "None Selected";
    public string icon;
    public float duration;

    public UnityEngine.Events.UnityAction callback = delegate { };
    private static UnityEngine.Events.UnityAction sw;
}
