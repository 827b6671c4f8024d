/*
 * Supplies background sprites for a panel: a fixed Background, and a random pick from a sequence
 * that, for the panel's own Image, also contains the Background. With an explicit target Image it
 * applies the random pick itself on enable. Otherwise PanelHandlerBase reads EnableRandomizer,
 * Background and RandomizedSprite from it in its own OnEnable.
 */
using System.Collections.Generic;
using SYDATO.Core;
using UnityEngine;
using UnityEngine.UI;


namespace SYDATO.Game.UI
{
    public class PanelSpriteProvider : MonoBehaviour
    {
        [SerializeField]
        private Sprite _background = null;

        [Space]
        [SerializeField]
        private bool _enableRandomizer = false;
        [SerializeField]
        private bool _usesExplicitTarget = false;
        [SerializeField]
        [ConditionalHide("_usesExplicitTarget", true)]
        private Image target;
        [SerializeField]
        private List<Sprite> _sequence = null;


        private void Awake()
        {
            if (_usesExplicitTarget == false)
            {
                // Prepending the background keeps it among the random picks without adding a
                // duplicate.
                if ((_background != null) && (_sequence.Contains(_background) == false))
                {
                    _sequence.Insert(0, _background);
                }
            }
        }

        private void OnEnable()
        {
            if (_enableRandomizer && _usesExplicitTarget && target != null)
            {
                target.sprite = RandomizedSprite;
            }
        }

        public bool EnableRandomizer { get => _enableRandomizer; set => _enableRandomizer = value; }
        public bool UsesExplicitiTarget { get => _usesExplicitTarget; set => _usesExplicitTarget = value; }

        public Sprite Background
        {
            get => _background;
        }

        public Sprite RandomizedSprite
        {
            get
            {
                if ((_sequence != null) && (_sequence.Count > 0))
                {
                    // Random.Range with int bounds excludes the upper bound, so with 3 sprites the
                    // index is 0, 1 or 2. An empty or missing sequence falls back to the
                    // background.
                    return _sequence[Random.Range(0, _sequence.Count)];
                }

                return _background;
            }
        }
    }
}
