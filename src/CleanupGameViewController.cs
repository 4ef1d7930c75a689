/*
 * Only logs that the fragrance change is done.
 */
using UnityEngine;

public class CleanupGameViewController : MonoBehaviour
{
    public void OnChangeFragranceDone()
    {
        Debug.Log("OnChangeFragranceDone");
    }
}
