/*
 * Olga in the overboard level is driven almost entirely by commands. InitState sends her into the
 * right WC; the WC, theReling, kid and laugh scripts end in DoNothingState, which does nothing
 * until HandleCommand switches state: puke makes her mad and sends her to fight the neighbor,
 * roddone to theReling, rodhook to laugh at the kid, goup back to the WC, and bonbons out of the
 * WC to the kid after a wait. Her starting sprite layer is saved so GoToRelingState can undo the
 * layer change made for the fight.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelOverboard
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theWCRight;

        [NonSerialized]
        private Item theReling;

        [NonSerialized]
        private Item theKid;

        /// <summary>
        /// Looked up with GetActorByName rather than GetItemByName; HurtNeighborState reads its
        /// sprite layer and fights it.
        /// </summary>
        [NonSerialized]
        private Actor theNeighborActor;

        [NonSerialized]
        private int startSpriteLayer;

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // cmd.Execute runs before the name dispatch for every command that reaches here,
            // whatever its name.
            cmd.Execute(theBrain);
            if (cmd.Name.EqualsIgnoreCase("puke"))
            {
                ActionScript script2 = new ActionScript(theBrain);
                script2.AddAction(theWCRight, "mad");
                script2.Execute(HurtNeighborState, true);
            }
            else if (cmd.Name.EqualsIgnoreCase("roddone"))
            {
                SetState(GoToRelingState);
            }
            else if (cmd.Name.EqualsIgnoreCase("rodhook"))
            {
                SetState(LaughAtNeighborState);
            }
            else if (cmd.Name.EqualsIgnoreCase("goup"))
            {
                SetState(GoToWCState);
            }
            else if (cmd.Name.EqualsIgnoreCase("bonbons"))
            {
                ActionScript script3 = new ActionScript(theBrain);
                // Waits three seconds before leaving the WC and heading to the kid.
                script3.AddJob(WaitJob.CreateSecs(3f));
                script3.AddAction(theWCRight, "leave");
                script3.Execute(GoToKidState, true);
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool isOwnCommand = cmd.Name.EqualsIgnoreCase("puke") || cmd.Name.EqualsIgnoreCase("roddone") || cmd.Name.EqualsIgnoreCase("rodhook") || cmd.Name.EqualsIgnoreCase("goup") || cmd.Name.EqualsIgnoreCase("bonbons");
            // MayExecute is evaluated for every command, including ones not in the list; a listed
            // command it rejects gets Later.
            if (cmd.MayExecute(theBrain) && isOwnCommand)
            {
                return HandleAbleTag.Yes;
            }
            if (isOwnCommand)
            {
                return HandleAbleTag.Later;
            }
            return HandleAbleTag.No;
        }

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelOverboard: OlgaBrainscript.OnEnable()");
                if (_startInIdleState)
                {
                    Initialize(false, IdleState);
                }
                else
                {
                    Initialize(false, InitState);
                }
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            // logic is fetched from LogicController.Instance when still null, since
            // AssignCachedItems below calls into it.
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
            SetState(GoToWCState);
        }

        private void GoToWCState(ActorBrain theBrain)
        {
            if (!BrainScriptBase.MovingToObject(theBrain, theWCRight))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theWCRight, "enter");
                actionScript.Execute(DoNothingState, true);
            }
        }

        private void GoToRelingState(ActorBrain theBrain)
        {
            // Restores the layer saved in InitState, undoing the change made by HurtNeighborState.
            theBrain.Entity.SpriteOrderLayer = startSpriteLayer;
            if (!BrainScriptBase.MovingToObject(theBrain, theReling))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddStoppableAction(theReling, "look");
                actionScript.Execute(DoNothingState, true);
            }
        }

        private void GoToKidState(ActorBrain theBrain)
        {
            if (!BrainScriptBase.MovingToObject(theBrain, theKid))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.Execute(DoNothingState, true);
            }
        }

        private void LaughAtNeighborState(ActorBrain theBrain)
        {
            if (!BrainScriptBase.MovingToObject(theBrain, theKid))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theKid, "laugh");
                actionScript.Execute(DoNothingState, true);
            }
        }

        private void HurtNeighborState(ActorBrain theBrain)
        {
            // Draws Olga one layer below the neighbor: a neighbor on layer 5 puts her on 4.
            // FightActor then continues with GoToKidState.
            theBrain.Entity.SpriteOrderLayer = theNeighborActor.SpriteOrderLayer - 1;
            FightActor(theBrain, theNeighborActor, GoToKidState);
        }

        /// <summary>
        /// Empty state that parks her after the WC, theReling, kid and laugh scripts until a
        /// command calls SetState.
        /// </summary>
        private void DoNothingState(ActorBrain theBrain)
        {
        }

        /// <summary>
        /// Each reference is looked up only while its field is null, so later InitState calls reuse
        /// those already found.
        /// </summary>
        private void AssignCachedItems()
        {
            if (theWCRight == null)
            {
                theWCRight = logic.GetItemByName("topleft/wcright");
            }
            if (theReling == null)
            {
                theReling = logic.GetItemByName("topleft/reling");
            }
            if (theKid == null)
            {
                theKid = logic.GetItemByName("kid");
            }
            if (theNeighborActor == null)
            {
                theNeighborActor = logic.GetActorByName("neighbor");
            }
        }
    }
}
