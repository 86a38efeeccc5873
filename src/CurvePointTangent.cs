/*
 * When selected in the editor, calls the parent CurvePoint's selected-gizmo drawing.
 */
using UnityEngine;


public class CurvePointTangent : MonoBehaviour
{
    public void OnDrawGizmosSelected()
    {
        if(transform.parent!=null)
            transform.parent.GetComponent<CurvePoint>().OnDrawGizmosSelected();
    }

}
