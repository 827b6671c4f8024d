/*
 * Extends the base actor movement with six extra directional animation sets for special neighbor
 * movement types. The sets are built from the actor's full AnimSet in Awake, created only for
 * slots still empty, destroyed and nulled by ClearAnimSets, and chosen per movement type by
 * GetAnimSet. Basic movement types are resolved by the base class, and any other type falls back
 * to the Walk set with a log message.
 */
using UnityEngine;

namespace SYDATO.Game
{
    public sealed class NeighborMovement : ActorMovementBase
    {
        [Header("Neighbor Extended AnimSets")]

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet runToToiletSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet skatingSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet bowlingBallSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet carryPieSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet carrySkiSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet carryFifiSet;

        protected override void Awake()
        {
            base.Awake();

            // Without an actor or an AnimSet, the extended slots keep whatever was serialized.
            if (_actor != null && _actor.AnimSet != null)
                FillAnimSets(_actor.AnimSet, false);

            // Turns the component on even if it was disabled in the scene.
            enabled = true;
        }

        public override void ClearAnimSets()
        {
            base.ClearAnimSets();

            // Destroy is only valid in play mode, so edit mode needs DestroyImmediate.
            if (Application.isPlaying)
            {
                Destroy(runToToiletSet);
                Destroy(skatingSet);
                Destroy(bowlingBallSet);
                Destroy(carryPieSet);
                Destroy(carrySkiSet);
                Destroy(carryFifiSet);
            }
            else
            {
                DestroyImmediate(runToToiletSet);
                DestroyImmediate(skatingSet);
                DestroyImmediate(bowlingBallSet);
                DestroyImmediate(carryPieSet);
                DestroyImmediate(carrySkiSet);
                DestroyImmediate(carryFifiSet);
            }
            
            // Nulling the fields lets the next FillAnimSets call recreate every extended set.
            runToToiletSet = skatingSet = bowlingBallSet = null;
            carryPieSet = carrySkiSet = carryFifiSet = null;
        }

        public override void FillAnimSets(EntityAnimSet fullSet, bool keepExisting = true)
        {
            base.FillAnimSets(fullSet, keepExisting);

            // Each extended set is created only when its slot is empty, so serialized or already
            // built sets are kept whatever keepExisting says; only the base fill receives that
            // flag.
            if (runToToiletSet == null)
                runToToiletSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.RunToToilet);

            if (skatingSet == null)
                skatingSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Skating);

            if (bowlingBallSet == null)
                bowlingBallSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.CarryBowlingBall);

            if (carryPieSet == null)
                carryPieSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.CarryPie);

            if (carrySkiSet == null)
                carrySkiSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.CarrySki);

            if (carryFifiSet == null)
                carryFifiSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.CarryFifi);
        }

        protected override MovementAnimSet GetAnimSet(MoveType state)
        {
            switch (state)
            {
                case MoveType.RunToToilet:
                    return runToToiletSet;

                case MoveType.Skating:
                    return skatingSet;

                case MoveType.CarryBowlingBall:
                    return bowlingBallSet;

                case MoveType.CarryPie:
                    return carryPieSet;

                case MoveType.CarrySki:
                    return carrySkiSet;

                case MoveType.CarryFifi:
                    return carryFifiSet;

                // Unlisted types, for example Start or Stair, log a message and use the Walk set
                // instead of returning null.
                default:
                    UnityEngine.Debug.Log("NeighborMovement: fallback 'Walk' used for unassigned movetype " + state);

                    return base.GetAnimSet(MoveType.Walk);
                
                // The basic types come from the base class unchanged.
                case MoveType.Idle:
                case MoveType.Walk:
                case MoveType.Run:
                case MoveType.Nudge_PassiveAggressive:
                    return base.GetAnimSet(state);
            }
        }
    }
}
