// Stand-in for Animancer's NamedAnimancerComponent (the Animancer asset is not available outside Unity).
using UnityEngine;

namespace Animancer
{
    public class NamedAnimancerComponent : AnimancerComponent
    {
        [SerializeField] private AnimationClip[] _Animations;

        public AnimationClip[] Animations => _Animations;

        protected internal override object GetKey(AnimationClip clip) => clip.name;

        protected internal override AnimationClip FindClip(object key)
        {
            if (_Animations != null)
            {
                foreach (AnimationClip clip in _Animations)
                {
                    if (clip != null && Equals(clip.name, key))
                        return clip;
                }
            }
            return base.FindClip(key);
        }
    }
}
