/*
 * Keeps the heater and basin in the variant that matches flags set by commands, and swaps the
 * outlet on "change_outlet". Commands only change isHeaterHot and isWaterOn. RunState never leaves
 * itself; it compares each item's present variant against its flag and swaps it. It never swaps an
 * item while the neighbor is at that item's position.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelDIY
{
    public class AuxBrain : BrainScriptBase
    {
        [NonSerialized] private LevelRoom theKitchen;
        [NonSerialized] private LevelRoom theBathRoom;
        [NonSerialized] private Item theHeater;
        [NonSerialized] private Item theHeaterHot;
        [NonSerialized] private Item theBasin;
        [NonSerialized] private Item theBasinFlooded;

        [NonSerialized] private Item theOutletNoWater;
        [NonSerialized] private Item theOutlet;
        [NonSerialized] private Item theWater;

        [NonSerialized] private Actor theNeighbor;

        [NonSerialized] private Boolean isHeaterHot;
        [NonSerialized] private Boolean isWaterOn;

        protected override void OnEnable()
        {
            if (Application.isPlaying) {
                Debug.Log("LevelDIY: AuxBrainscript.OnEnable()");

                if (_startInIdleState) {
                    Initialize(false, IdleState);
                }
                else {
                    Initialize(false, InitState);
                }
            }
        }

        #region handle commands

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("heater_on")) {
                isHeaterHot = true;
            }
            else if (cmd.Name.EqualsIgnoreCase("heater_off")) {
                isHeaterHot = false;
            }
            else if (cmd.Name.EqualsIgnoreCase("water_on")) {
                isWaterOn = true;
            }
            else if (cmd.Name.EqualsIgnoreCase("water_off")) {
                isWaterOn = false;
            }
            else if (cmd.Name.EqualsIgnoreCase("change_outlet")) {
                // "change_outlet" replaces the outlet without water with the outlet and leaves
                // both flags untouched.
                logic.RemoveEntityFromWorld(theOutletNoWater);
                logic.AddEntityToWorld(theOutlet);
            }
        }


        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Accepts every command, so names HandleCommand does not know are taken and then
            // ignored.
            return HandleAbleTag.Yes;
        }

        #endregion

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null) logic = theBrain.Logic;

            AssignCachedItems();

            // Starts cold with water on. The first RunState therefore turns a plain basin into the
            // flooded one as soon as the neighbor is not at it.
            isHeaterHot = false;
            isWaterOn = true;

            SetState(RunState);
        }

        private void RunState(ActorBrain theBrain)
        {
            Item heater = GetFirstExistingEntity(new GameEntity[] {theHeater, theHeaterHot}) as Item;
            // Parsed as (heater == theHeaterHot) != isHeaterHot, which is true when the present
            // variant disagrees with the flag. For example, the plain heater with isHeaterHot true
            // gives false != true, so it is swapped for the hot one.
            if (heater == theHeaterHot != isHeaterHot && !IsAtPosition(theNeighbor, heater)) {
                logic.RemoveEntityFromWorld(heater);
                logic.AddEntityToWorld(heater == theHeater ? theHeaterHot : theHeater);
            }

            Item basin = GetFirstExistingEntity(new GameEntity[] {theBasin, theBasinFlooded}) as Item;
            if (basin == theBasinFlooded != isWaterOn && !IsAtPosition(theNeighbor, basin)) {
                logic.RemoveEntityFromWorld(basin);
                GameEntity ne = basin == theBasin ? theBasinFlooded : theBasin;
                // The new basin goes into the old basin's room at its own sort layer with the "ms"
                // animation, while the heater swap passes none of these.
                logic.AddEntityToWorld(ne, basin.CurrentRoom, ne.SpriteOrderLayer, "ms");
            }


        }

        private void AssignCachedItems()
        {
            // Looks up each room and entity by name only while the field is still null.
            if (theNeighbor == null) theNeighbor = logic.GetActorByName("neighbor");
            if (theKitchen == null) theKitchen = logic.GetRoomByName("kit");
            if (theBathRoom == null) theBathRoom = logic.GetRoomByName("toi");
            if (theHeater == null) theHeater = logic.GetItemByName("kit/heater");
            if (theHeaterHot == null) theHeaterHot = logic.GetItemByName("kit/heater_hot");
            if (theBasin == null) theBasin = logic.GetItemByName("toi/basin");
            if (theBasinFlooded == null) theBasinFlooded = logic.GetItemByName("toi/basin_flooded");
            if (theOutletNoWater == null) theOutletNoWater = logic.GetItemByName("bas/outlet_no_water");
            if (theOutlet == null) theOutlet = logic.GetItemByName("bas/outlet");
            if (theWater == null) theWater = logic.GetItemByName("bas/water");
        }
    }
}
