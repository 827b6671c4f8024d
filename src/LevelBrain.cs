/*
 * Level-scoped brain whose only work happens in Awake: it finds the LevelRoot on its own
 * GameObject and initializes the serialized brain script; the enable, disable and Tick hooks do
 * nothing.
 */
using System.Collections.Generic;using UnityEngine;using SYDATO.Core;using SYDATO.Game.GenericNames; namespace SYDATO.Game.Logic {
    public class LevelBrain : BrainBase {
        [SerializeField, ExpandableSO] private BrainScriptBase brainScript = null;
        LevelRoot _level = null;
        /********************/
        public override void Awake() {
            if(_level == null) _level = this.gameObject.GetComponent<LevelRoot>();
            // Skipped when no script is assigned in the inspector.
            if(brainScript != null) brainScript.Initialize();
        }
        /********************/
        protected void OnEnable() {
        }
        /********************/
        protected void OnDisable() {
        }
        /**********/
        public override void Tick() {
           
        }
    }
}
