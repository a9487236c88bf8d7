/*
 * Each frame copies chosen world-position axes from a target transform onto this object, leaving
 * the other axes where they are.
 */
using UnityEngine;

/// <summary>
///  This component copy a target axis, so it can follow the axis it was assigned
/// </summary>
[ExecuteInEditMode]
public class CopyTargetAxis : MonoBehaviour
{
    /// <summary>
    /// Each member names the axes taken from the target; those it leaves out keep this object's own
    /// values.
    /// </summary>
    public enum TargetAxis
    {
        x,
        y,
        z,
        xy,
        yz,
        xz
    }

    public Transform target;
    public TargetAxis axis = TargetAxis.y;
    private Transform myTrans;

    // Use this for initialization
    void Start()
    {
        // Cached once; Update relies on Start having run first.
        myTrans = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Without a target the object stays put.
        if (target == null)
        {
            return;
        }

        // Example: with this object at (1, 2, 3), the target at (5, 6, 7) and xz, the new position
        // is (5, 2, 7).
        switch (axis)
        {
            case TargetAxis.x:
                myTrans.position = new Vector3(target.position.x, myTrans.position.y, myTrans.position.z);
                break;
            
            case TargetAxis.y:
                myTrans.position = new Vector3(myTrans.position.x, target.position.y, myTrans.position.z);
                break;

            case TargetAxis.z:
                myTrans.position = new Vector3(myTrans.position.x, myTrans.position.y, target.position.z);
                break;
            
            case TargetAxis.xy:
                myTrans.position = new Vector3(target.position.x, target.position.y, myTrans.position.z);
                break;

            case TargetAxis.yz:
                myTrans.position = new Vector3(myTrans.position.x, target.position.y, target.position.z);
                break;

            case TargetAxis.xz:
                myTrans.position = new Vector3(target.position.x, myTrans.position.y, target.position.z);
                break;
        }
    }
}
