/*
 * Publishes itself as Instance on Awake and holds the game view controller.
 */
using UnityEngine;

public class CleanupPageManager : MonoBehaviour
{
    public static CleanupPageManager Instance;
    public CleanupGameViewController gameViewController;

    void Awake()
    {
        Instance = this;
    }
}
