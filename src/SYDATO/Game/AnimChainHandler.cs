/*
 * Continues an entity's animation sequence: when a clip whose name appears in the configured list
 * finishes, the next name in the list is looked up in the entity's AnimSet and played.
 */
using Malee;
using System;
using UnityEngine;

namespace SYDATO.Game
{	
	public class AnimChainHandler : MonoBehaviour
	{
        [Serializable]
        class AnimationNameArray : ReorderableArray<string> {}

        [SerializeField]
        bool isActive = true;

        [SerializeField]
        [Reorderable]
        AnimationNameArray animChain;

        GameEntity entity;

        void Awake()
        {
            // Searched in the parents, so the handler can sit on a child object of the entity;
            // with no entity found, every event is ignored.
            entity = GetComponentInParent<GameEntity>();
        }

        public void OnAnimComplete(AnimationEvent evt)
        {
            if (isActive && entity != null)
            {
                int index;
                EntityAnimation anim;
                EntityAnimation nextAnim;
                // Only a clip weighted above 0.5 chains, so a clip that is fading out of a blend
                // is ignored.
                if (evt.animatorClipInfo.weight > 0.5f)
                {
                    anim = entity.AnimSet.GetAnimByAnimationClip(evt.animatorClipInfo.clip);

                    if (anim != null)
                    {
                        index = animChain.IndexOf(anim.Name);
                        // IndexOf finds the first occurrence, and the last name in the list has no
                        // successor. Example: with chain [A, B, C], A completes at index 0 and B
                        // plays; C completes at index 2 and nothing plays.
                        if (index >= 0 && animChain.Length > index + 1)
                        {
                            nextAnim = entity.AnimSet.GetAnimByName(animChain[index + 1]);

                            if (nextAnim != null)
                            {
                                Debug.LogFormat("AnimChainHandler: chaining '{0}' -> '{1}'", animChain[index], animChain[index + 1]);
                                entity.PlayAnim(nextAnim);
                            }
                            else
                                Debug.LogErrorFormat("AnimChainHandler: no animation '{0}' found in '{1}' 's AnimSet",
                                                     animChain[index + 1], entity.WorldObjectName);
                        }
                    }
                }
            }
        }
    }
}
