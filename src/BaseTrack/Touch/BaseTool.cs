/*
 * A tool that carries a shop type and a lock icon; unlocking only hides the icon.
 */
using UnityEngine;

namespace BaseTrack.Touch
{
    public class BaseTool : MonoBehaviour
    {
        public IapPopUp.IapShopType iapShopType;
        public GameObject lockIcon;

        public void Unlock()
        {
            lockIcon.SetActive(false);
        }
    }
}
