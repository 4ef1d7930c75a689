using UnityEngine;
using BaseTrack;
using DG.Tweening;

public class ExperimentBoom : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
       
    }


    /// <summary>
    /// Clearing target first means the pieces are revealed only once, not on every frame.
    /// </summary>
    void Boom()
    {        
        target = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame; nothing happens while target is unset or inactive.
        if(target != null && target.activeSelf)
        {
            Boom();
        }
    }


}
