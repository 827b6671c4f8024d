/*
 * Keeps Olga lying guarded on her beach mat. On a "kid_cry" command she wakes up, takes the
 * submarine or shark from the beach and sends it offshore, which is what the neighbor waits for in
 * the sea. Commands are vetted in MayHandleCommand and acted on in HandleCommand, which replaces
 * the running state with LetKidCryState. Items and actors are cached once in InitState, and each
 * finished path leads back to GoToOlgaMatState.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.LevelCovert
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theOlgaMat;

        [NonSerialized]
        private Item theOlgaMatGuarded;

        [NonSerialized]
        private Item theSub;

        [NonSerialized]
        private Item theSubGuarded;

        [NonSerialized]
        private Item theSubOffShore;

        [NonSerialized]
        private Item theShark;

        [NonSerialized]
        private Item theSharkGuarded;

        [NonSerialized]
        private Item theSharkOffShore;
        
        [NonSerialized]
        private Actor theKid;

        [NonSerialized]
        private Actor theNeighbor;

        [NonSerialized]
        private int startSpriteLayer;


        public override void HandleCommand(ActorBrain thisBrain, Command cmd)
        {
            if (StringExtensions.EqualsIgnoreCase(cmd.Name, "kid_cry"))
            {
                SetState(LetKidCryState);
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain thisBrain, Command cmd)
        {
            // "kid_cry" gets Yes when cmd.MayExecute allows it. Otherwise it gets Later, deferred
            // rather than declined. Every other command gets No.
            bool isKidCry = StringExtensions.EqualsIgnoreCase(cmd.Name, "kid_cry");
            if (isKidCry && cmd.MayExecute(thisBrain))
            {
                return HandleAbleTag.Yes;
            }
            if (isKidCry)
            {
                return HandleAbleTag.Later;
            }
            return HandleAbleTag.No;
        }

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelCovert: OlgaBrainscript.OnEnable()");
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
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            // Records Olga's starting sprite layer, since HurtNeighborState changes it.
            startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
            SetState(GoToOlgaMatState);
        }

        private void GoToOlgaMatState(ActorBrain theBrain)
        {
            // Once she has reached the mat, a plain mat is swapped for the guarded one in
            // beachleft. The guarded mat is entered whether it was just swapped in or was already
            // present.
            if (!MovingToObject(theBrain, theOlgaMat))
            {
                if (GetFirstExistingEntity(new GameEntity[]
                {
                    theOlgaMat,
                    theOlgaMatGuarded
                }) as Item == theOlgaMat)
                {
                    logic.RemoveEntityFromWorld(theOlgaMat);
                    logic.AddEntityToWorld(theOlgaMatGuarded, logic.GetRoomByName("beachleft"));
                }
                EnteringObject(theBrain, theOlgaMatGuarded);
            }
        }

        private void LetKidCryState(ActorBrain theBrain)
        {
            
            ActionScript actionScript = new ActionScript(theBrain);
            // Only when lying on the guarded mat does she wake up, leave it and restore the plain
            // mat; otherwise the script goes straight on.
            if (theBrain.Entity.ParentEntity == theOlgaMatGuarded)
            {
                actionScript.AddAction(theOlgaMatGuarded, "wakeup", false);
                actionScript.AddLeave(theOlgaMatGuarded);
                actionScript.AddSwitchObject(theOlgaMatGuarded, theOlgaMat);
            }
            // The kid's cry is queued on the kid's own brain, separately from Olga's script.
            theKid.Brain.AddJob(ActionJob.Create(theKid, "cry", false, false));
            actionScript.Execute(GoToSubState);
        }

        private void GoToSubState(ActorBrain theBrain)
        {
            if (MovingToObject(theBrain, theSub))
            {
                return;
            }
            // The sub is checked before the shark. With neither present she returns to her mat.
            Item item = GetFirstExistingEntity(new GameEntity[]
            {
                theSub,
                theShark
            }) as Item;
            if (item == null)
            {
                SetState(GoToOlgaMatState);
                return;
            }
            // A locked item gets no action and the state stays the same, so the check repeats on a
            // later run.
            if (!item.IsLocked)
            {
                bool isShark = item == theShark;
                logic.RemoveEntityFromWorld(item);
                // The item becomes the guarded variant of the same kind in beachleft. After
                // "take", it is switched to the offshore "sub" or "shark" item that NeighborBrain
                // watches.
                item = isShark ? theSharkGuarded : theSubGuarded;
                logic.AddEntityToWorld(item, logic.GetRoomByName("beachleft"));
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(item, "take", false);
                actionScript.AddSwitchObject(item, isShark? theSharkOffShore : theSubOffShore);
                actionScript.Execute(GoToOlgaMatState);
            }
        }
        
        private void HurtNeighborState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Run);
            // Olga is drawn one sprite layer above the neighbor during the fight, then returns to
            // her mat.
            theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;
            FightActor(theBrain, theNeighbor, GoToOlgaMatState);
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is still null.
            if (theOlgaMat == null)
            {
                theOlgaMat = logic.GetItemByName("beachleft/mat_olga");
            }
            if (theOlgaMatGuarded == null)
            {
                theOlgaMatGuarded = logic.GetItemByName("beachleft/mat_olga_guarded");
            }
            if (theSub == null)
            {
                theSub = logic.GetItemByName("beachleft/sub");
            }
            if (theSubGuarded == null)
            {
                theSubGuarded = logic.GetItemByName("beachleft/sub_guarded");
            }
            if (theSubOffShore == null)
            {
                theSubOffShore = logic.GetItemByName("sub");
            }
            if (theShark == null)
            {
                theShark = logic.GetItemByName("beachleft/shark");
            }
            if (theSharkGuarded == null)
            {
                theSharkGuarded = logic.GetItemByName("beachleft/shark_guarded");
            }
            if (theSharkOffShore == null)
            {
                theSharkOffShore = logic.GetItemByName("shark");
            }
            if (theKid == null)
            {
                theKid = logic.GetActorByName("kid");
            }
            if (theNeighbor == null)
            {
                theNeighbor = logic.GetActorByName("neighbor");
            }
        }
    }
}
