/*
 * An icon button whose unlock hides its lock icon and, when asked, plays the common button sound
 * through AudioManager.Instance.
 */
using UnityEngine;

namespace BaseTrack.Touch
{
    public class ToolIconButton : MonoBehaviour
    {
        public GameObject lockIcon;

        public void Unlock(bool playSound)
        {
            lockIcon.SetActive(false);
            if (playSound)
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
            }
        }
    }
}
