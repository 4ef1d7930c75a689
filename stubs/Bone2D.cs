// Stand-in for the Bone2D armature plug-in, which can't be had here.
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public Animator animator;
        public string[] animations;

        public void PlayAnimationByIndex(int index) => animator.Play(animations[index]);
    }
}
