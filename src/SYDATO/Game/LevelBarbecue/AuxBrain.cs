/*
 * Keeps the bottle prop matched to the glass prop: while the vinegar glass is the glass variant
 * found, the vinegar bottle is swapped in, otherwise the plain bottle is. InitState looks the four
 * items up by name once, then hands over to BaseRunState, which sets no further state and queues a
 * switch only when the bottle variant does not match.
 */
namespace SYDATO.Game.LevelBarbecue;
using System;
using UnityEngine;
using SYDATO;
using SYDATO.Game;
using SYDATO.Game.Logic;
public class AuxBrain : BrainScriptBase
{
	[System.NonSerialized]
	private Item theBottle;

	[System.NonSerialized]
	private Item theBottleVinegar;

	[System.NonSerialized]
	private Item theGlass;

	[System.NonSerialized]
	private Item theGlassVinegar;

	protected override void OnEnable()
	{
		// Outside play mode no state is initialized, so nothing runs while editing.
		if (UnityEngine.Application.isPlaying)
		{
			if (this._startInIdleState)
			{
				this.Initialize(false, new BrainScriptBase.State(this.IdleState));
			}
			else
			{
				this.Initialize(false, new BrainScriptBase.State(this.InitState));
			}
		}
	}

	protected override void InitState(ActorBrain theBrain)
	{
		if (this.logic == null)
		{
			this.logic = LogicController.Instance;
		}
		this.theGlass = this.logic.GetItemByName("lir/glass");
		this.theGlassVinegar = this.logic.GetItemByName("lir/glass_vinegar");
		this.theBottle = this.logic.GetItemByName("lir/bottle");
		this.theBottleVinegar = this.logic.GetItemByName("lir/bottle_vinegar");
		this.SetState(new BrainScriptBase.State(this.BaseRunState));
	}

	protected void BaseRunState(ActorBrain theBrain)
	{
		Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
		{
			this.theGlass,
			this.theGlassVinegar
		}) as Item;
		Item firstExistingEntity2 = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
		{
			this.theBottle,
			this.theBottleVinegar
		}) as Item;
		// Example: with the vinegar glass and the plain bottle found, a job switches the plain
		// bottle to the vinegar bottle at the vinegar bottle's sprite order layer; any other glass
		// result restores the plain bottle instead.
		if (firstExistingEntity == this.theGlassVinegar)
		{
			if (firstExistingEntity2 != this.theBottleVinegar)
			{
				theBrain.AddJob(BrainScriptBase.CreateSwitchObjectCBJob(this.theBottle, this.theBottleVinegar, this.theBottleVinegar.SpriteOrderLayer, null));
			}
		}
		else if (firstExistingEntity2 != this.theBottle)
		{
			theBrain.AddJob(BrainScriptBase.CreateSwitchObjectCBJob(this.theBottleVinegar, this.theBottle, this.theBottle.SpriteOrderLayer, null));
		}
	}
}
