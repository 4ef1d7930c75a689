/*
 * Creates a popup as a new root object at the source's world position, then tweens it to the
 * origin over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;

namespace BaseTrack
{
    public class BasePopUp : MonoBehaviour
    {
        public static T Show<T>(string name, Transform from) where T : BasePopUp, new()
        {
            T popUp = new GameObject(name).AddComponent<T>();
            popUp.transform.position = from.position;
            popUp.transform.DOMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack);
            return popUp;
        }
    }
}
