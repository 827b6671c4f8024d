/*
 * Plays one or more entity actions for an actor as a job that moves through three states. Each
 * call to Run first walks every ActionPair, fetching the action the target offers this actor, and
 * then moves the shared state from Init to Wait to Finish. Init starts the actor and object
 * animations and sets the tick and time budget. Each Wait call moves entities and fires tricks
 * while Wait or WaitProgress counts ticksPassed. Finish applies the last moves and tricks, plays
 * the follow-up animations, causes the behaviour trigger and reports the job done, while Stop
 * rolls animations back only during Wait.
 */
using SYDATO.Game.GenericNames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYDATO.Game.Logic {
	public class ActionJob : JobBase {

		public override string Name { get { return (NameInternal); } }			// to identify the job instance

		private const string NameInternal = "ActionJob";

		/// <summary>
		/// Per-target record holding the action to play, the animations Stop restores, and the
		/// start positions that DoTranslations offsets from and moves forward after each finished
		/// translation.
		/// </summary>
		private class ActionPair {
			public GameEntity Target;
			public EntityAction Action;
			public EntityAnimation ActorOldAnim, TargetOldAnim;
			public Vector3 ActorStartPosition, TargetStartPosition;
		}

		private string actionTextName;
		private TextCategory actionTextCategory;

		private GameEntity progressDisplayParent;
		private int animStartFrame;									// start reversed playback from frame N
		/// <summary>
		/// Tricks and translations are timed against ticksPassed; totalTicks is set once, from the
		/// longest action, when Init ends.
		/// </summary>
		private int totalTicks, ticksPassed;				// for job progress animation
		private float startTime, endTime;						// for timed animation
		/// <summary>
		/// Chooses WaitProgress, which drives the current mini game, instead of the clock-based
		/// Wait.
		/// </summary>
		private bool showProgress;

		private enum ActionJobState { Init, Wait, Finish }
		/// <summary>
		/// Shared by all pairs: in one Run call every pair runs the branch for the same state, and
		/// the state changes only after the loop.
		/// </summary>
		private ActionJobState state;

		private List<ActionPair> actionPairs = new List<ActionPair>();


		public ActionJob(bool showProgress, bool allowStop): base(allowStop){
			this.showProgress = showProgress;

			// init ..
			animStartFrame = 0;
			totalTicks = ticksPassed = 0;
			startTime = endTime = 0f;

			actionTextName = null;
			// Only CreateWithText sets a text name; without one the bubble is never shown or
			// hidden.
			actionTextCategory = SYDATO.Game.GenericNames.TextCategory.String;

			progressDisplayParent = null;
			state = ActionJobState.Init;
		}

		/// <summary>
		/// Logs and returns null when the target is missing or has no action of that name;
		/// otherwise the job holds exactly one pair.
		/// </summary>
		public static ActionJob Create(GameEntity targetEntity, string actionName, bool showProgress = false, bool stop = false) {
			if (targetEntity == null) {
				Debug.LogErrorFormat("ActionJob.Create(): targetEntity is null...");
				return null;
			}

			ActionJob job = new ActionJob(showProgress, stop);
			var action = targetEntity.GetAction(actionName);

			if (action == null) {
				Debug.LogErrorFormat("ActionJob.Create(): action '{0}' not found on target '{1}'", actionName, targetEntity.WorldObjectName);
				return null;
			}

			job.AddActionPair(targetEntity, action);
			return job;
		}

		/// <summary>
		/// AddActionPair drops a null entity or action, which leaves a job with no pairs that still
		/// steps through its states and finishes.
		/// </summary>
		public static ActionJob CreateFromAction(GameEntity targetEntity, EntityAction action, bool showProgress, bool stop = false) {
			ActionJob job = new ActionJob(showProgress, stop);
			job.AddActionPair(targetEntity, action);

			return job;
		}

		/// <summary>
		/// Either lookup may return null; AddActionPair skips such a pair, so the job can end up
		/// with one pair or none.
		/// </summary>
		public static ActionJob Create(GameEntity targetEntity1, string actionName1, GameEntity targetEntity2, string actionName2, bool showProgress, bool stop = false) {
			ActionJob job = new ActionJob(showProgress, stop);

			var action = targetEntity1.GetAction(actionName1);
			job.AddActionPair(targetEntity1, action);

			action = targetEntity2.GetAction(actionName2);
			job.AddActionPair(targetEntity2, action);

			return job;
		}

		/// <summary>
		/// Same as the single-target Create but without its null checks; the text is shown as a
		/// bubble over the actor when Init runs.
		/// </summary>
		public static ActionJob CreateWithText(GameEntity targetEntity, string actionName, string text, TextCategory category, bool showProgress, bool stop) {
			ActionJob job = new ActionJob(showProgress, stop);
			var action = targetEntity.GetAction(actionName);
			job.AddActionPair(targetEntity, action);
			job.SetActionText(text, category);

			return job;
		}

		// Execute this Jobs Action
		public override bool Run(ActorBrain thisBrain) {
			// During Init this gathers, across pairs, the longest action length in logic ticks; it
			// becomes totalTicks after the loop.
			var animFrameMax = 0;
			var actorEntity = thisBrain.Entity;
			GameEntity actionTarget = null;

			TriggerHandler actionTrigger = thisBrain.Logic.TheTriggerHandler;

			// go throug all content pairs
			foreach (var actionPair in actionPairs) {

				// Pairs are checked on every Run, so a bad pair is logged and skipped in each
				// state.
				if(actionPair == null || actionPair.Target == null) {
					Debug.LogError("ActionJob: ActionPair is null or has no TargetEntity set ...");
					continue;
				}

				// determine action name, action and target
				var actionName = actionPair.Action.ActionName;
				var action = actionPair.Action;
				var targetEntity = actionPair.Target;

				if (targetEntity == null) {
					action = actorEntity.GetAction (actionName);

					if (action == null) {
						Debug.LogErrorFormat("ActionJob: no actionTarget specified in ActionPair and Action '{0}' not found on ActionJob executing Actor '{1}'", actionPair.Action.ActionName, actorEntity.WorldObjectName);
						continue;
					}
				}
				else {
					// The stored action only supplies the name; the action actually used is the
					// one the target returns for this actor's brain, fetched again on every Run.
					action = targetEntity.GetActionForActor(actionName, thisBrain);

					if (action == null) {
						Debug.LogErrorFormat("ActionJob: no Action '{0}' for actor '{1}' found on targetEntity '{2}'", actionName, actorEntity.WorldObjectName, targetEntity.WorldObjectName);
						continue;
					}
					// check if action wants us to change the animation of the actor or target
					if(action.ActorAnim != null && !action.ActorAnim.Name.EqualsIgnoreCase("inv"))
						actionTarget = action.ActorBrain.Entity;
					else
						actionTarget = targetEntity;
				}
				
				if (action == null) {
					Debug.LogErrorFormat("ActionJob: Action '{0}' not found on executing Actor '{1}'", actionName, actorEntity.WorldObjectName);
					continue;
				}
				

				// run job states
				switch (state){
					case ActionJobState.Init:
					// The last pair decides: the action's actor entity when it has an actor
					// animation whose name is not "inv" in any case, otherwise the target.
					// WaitProgress ends at once if this stays null.
					progressDisplayParent = actionTarget;
					
					// remember start pos of target and action, used for translations
					if(targetEntity != null)
						actionPair.TargetStartPosition = targetEntity.Position;
					
					// Start positions are taken here so later translations offset from where the
					// entities stood when the job began.
					actionPair.ActorStartPosition = actorEntity.Position;
					
					// play object and actor anims
					float animDuration = (action.Duration >= 0f) ? action.Duration : EntityAnimation.GetLongestAnimLength(action.ObjectAnim, action.ActorAnim);
					// Duration is used when it is 0 or more, otherwise the longer of the two
					// animations; animStartFrame is counted at 24 frames per second, so a 3 s
					// action started at frame 12 lasts 2.5 s.
					animDuration -= animStartFrame / 24f;
					
					var animMax = EntityAnimation.CompareAnimLength(action.ObjectAnim, action.ActorAnim);
					
					if(action.ActorAnim != null) {
						// Remembered so Stop can put the actor back on its previous animation.
						actionPair.ActorOldAnim =  actorEntity.CurrentAnim;
						actorEntity.PlayAnim(action.ActorAnim);
					}
					
					if(action.ObjectAnim != null) {
						// Only the object animation is started from animStartFrame.
						actionPair.TargetOldAnim = targetEntity.CurrentAnim;
						targetEntity.PlayAnimFromFrame(action.ObjectAnim, animStartFrame);
					}
					
					// The longest pair wins: pairs of 1 s and 2 s give the tick count of 2 s.
					animFrameMax = Mathf.Max(animFrameMax, logic.ConvertSecondsToLogicTicks(animDuration));
					
					startTime = Time.time;
					// endTime also keeps the latest end, so the plain Wait lasts as long as the
					// slowest pair.
					endTime = Mathf.Max(endTime, startTime + animDuration);
					
					break;
					
					case ActionJobState.Wait:
					  // Runs before the counter moves in this call, so on the first Wait call
					  // ticksPassed is still 0 and tricks timed at 0 ticks fire here.
					  DoTranslations(thisBrain, targetEntity, action, actionPair);
						DoTricks(thisBrain, targetEntity, action);
					break;
					
					case ActionJobState.Finish:
					  DoTranslations(thisBrain, targetEntity, action, actionPair);
				  	// The final pass with true also fires tricks timed after totalTicks, but only
				  	// if ticksPassed has reached totalTicks.
				  	DoTricks(thisBrain, targetEntity, action, true);
	
					if(action.ActorNextAnim != null)
						actorEntity.PlayAnim(action.ActorNextAnim);
	
					if(targetEntity != null && action.ObjectNextAnim != null)
						targetEntity.PlayAnim(action.ObjectNextAnim);
	
					// The trigger needs both a behaviour name and a brain to run it, and is caused
					// once per pair.
					if(!string.IsNullOrEmpty(action.BehaviorName) && action.BehaviorActorBrain != null)
						actionTrigger.CauseTrigger(action.BehaviorName, action.BehaviorActorBrain, targetEntity);
					break;
				}
			}

			// The state advances at most once per Run, after every pair has run the current
			// state's branch.
			switch (state){
				case ActionJobState.Init:
					ShowActionText(thisBrain.Entity);
					state = ActionJobState.Wait;
					// Set only now, after every pair has added to animFrameMax.
					totalTicks = animFrameMax;
					break;
				
				case ActionJobState.Wait:
					// showProgress picks the tick source; both return true once the wait is over.
					if ((showProgress) ? WaitProgress(thisBrain) : Wait()){
						state = ActionJobState.Finish;
					}
					break;
				
				// Finish returns true on the same call that ran the pairs' finish branch, so the
				// job takes at least three Run calls.
				case ActionJobState.Finish:
					HideActionText(thisBrain.Entity);
					SignalOnJobFinished(thisBrain);
					return (true);
			}
				
			return (false);
		}

		// called when jobs gets stopped (return NULL if no SysJob should be returned) 
		public override IActorJob Stop(ActorBrain theBrain) {
			// Only a job in Wait is rolled back; in Init or Finish, Stop does nothing.
			var actorEntity = theBrain.Entity;

			if ((actorEntity == null) || state != ActionJobState.Wait) {
				return null;
			}			
			
			HideActionText(actorEntity);

			var triggerHandler = theBrain.Logic.TheTriggerHandler;

			// go throug all content pairs
			foreach (var actionPair in actionPairs) {
				if (actionPair != null) {
					var targetEntity = actionPair.Target;

					// reset entity anims to state when job was started
					if(actionPair.ActorOldAnim != null)
						actorEntity.PlayAnim(actionPair.ActorOldAnim);
				
					if(targetEntity != null && actionPair.TargetOldAnim != null)
						targetEntity.PlayAnim(actionPair.TargetOldAnim);

					EntityAction action = null;
				
					// trigger finish behaviour if action was set to do so
					if(targetEntity == null) {
						// For a pair without a target, the stored action is used only if the actor
						// still has an action of that name.
						if(!actorEntity.HasAction(actionPair.Action.ActionName))
							continue;

						action = actionPair.Action;
					}
					else {
						action = targetEntity.GetActionForActor(actionPair.Action.ActionName, theBrain);
						if(action == null)
							continue;
					}
				
					// Unlike Finish, stopping causes the behaviour trigger only for actions marked
					// TriggerAlways.
					if(action.TriggerAlways && action.BehaviorActorBrain != null && !string.IsNullOrEmpty(action.BehaviorName))
						triggerHandler.CauseTrigger(action.BehaviorName, action.BehaviorActorBrain, actionPair.Target);
				}
			}

			// No follow-up job is returned in any case.
			return null;
		}

		// return state info string - overwritten by derived classes to display state info strings on SM screen
		public override string GetStateInfo(ActorBrain theBrain = null) {
			// Builds text such as "ActionJob (12/48), Actions: OPEN,PUSH" from the upper-cased
			// names, with the trailing comma trimmed.
			string actionNames = string.Empty;

			foreach (var actionPair in actionPairs) {
				actionNames += actionPair.Action.ActionName.ToUpper() + ",";
			}

			if (actionPairs.Count > 0) {
				actionNames = actionNames.TrimEnd(',');
			}

			return (string.Format("{0} ({1}/{2}), Actions: {3}", NameInternal, ticksPassed, totalTicks, actionNames));
		}

		// ============================================================================
		// public functions
		// ============================================================================
		public void SetAnimationStartFrame(int frame) {
			// Must be set before the first Run, since Init reads it to shorten the duration and
			// offset the object animation.
			animStartFrame = frame;
		}

		// ============================================================================
		// private functions
		// ============================================================================

		// simple wait function
		private bool Wait() {
			// Counts calls while the clock decides the end, so ticksPassed need not reach
			// totalTicks before the wait ends.
			++ticksPassed;
			return (Time.time > endTime);
		}

		// wait and pass actiontick progress to mini game
		private bool WaitProgress(ActorBrain theBrain) {
			// get current logic tick period and currently active mini game
			var animStepSize = 1;
			// With no active mini game each call advances one tick; otherwise the mini game's
			// ProgressStep sets the step, and it may be zero or negative.
			var tm = logic.CurrentMiniGame;
			
			if (tm != null) {
				animStepSize = tm.ProgressStep;
			}

			// add passed ticks 
			ticksPassed = Mathf.Clamp(ticksPassed + animStepSize, -1, totalTicks);
			float successValue = (float)ticksPassed / (float)totalTicks;
			
			// play next anim frame
			if (animStepSize > 0)
				theBrain.Entity.AdvanceCurrentAnimFrames(animStepSize);
			
			// if no progress display or job has ended
			if (progressDisplayParent == null || ticksPassed == totalTicks) {
				// A missing progress target and reaching totalTicks both count as success for the
				// mini game.
				if (tm != null) {
					tm.SucceedGame();
				}
				
				return (true);
			}
			else {
				if (tm != null) {
					// With totalTicks 0 the ratio is not used and 1 is sent instead.
					tm.SetSuccessValue((totalTicks > 0) ? successValue : 1);
				}
			}

			// Dropping below zero also ends the wait, and the counter is reset to 0 for the Finish
			// pass.
			if (ticksPassed < 0) {
				ticksPassed = 0;
				return (true);
			}
			else {
				return (false);
			}

		}

		// trigger tricks if position passed or ended
		private void DoTricks(ActorBrain thisBrain, GameEntity targetEntity, EntityAction action, bool doFutureTricks = false) {
			if (action.Tricks == null || action.Tricks.Count == 0) {
				return;
			}	

			var logicController = thisBrain.Logic;
			TrickManager tricks = logicController.TheTrickManager;
			GameScore scores = logicController.TheGameScore;

			foreach (var trick in action.Tricks) {
				if (trick == null) {
					Debug.LogErrorFormat("ActionJob: <null> trick assignement on {0}->{1}, skipping...", targetEntity.WorldObjectName, action.ActionName);
					continue;
				}

				// Start times in seconds are turned into ticks and matched exactly, so a trick
				// fires only on the call where the counter equals its tick; a WaitProgress step
				// above 1 can pass over it.
				int trickTicks = logicController.ConvertSecondsToLogicTicks(trick.StartTime);

				// if time is reached ..
				if (ticksPassed == trickTicks || (doFutureTricks && ticksPassed >= totalTicks && trickTicks > totalTicks)) {
					tricks.IncreaseTrickCount(trick);

					// update coin count ..
					if (!trick.IsDummy) {
						scores.SetTricksDoneCount(tricks.TricksDoneCount);
						scores.MaxTricks = tricks.TrickCount;
						scores.MaxCoins = tricks.CoinCountMax;

						// Coins and rage are granted only when TimesPlayed is 1; repeating a trick
						// still updates the trick counts and maxima.
						if (trick.TimesPlayed == 1) {
							// add coins earned to gameData
							scores.IncreaseCoinCount(trick.CoinCount);					

							// RagePerTrickMulti 1.5 with RageValue 3 gives 4.5, which
							// Mathf.RoundToInt rounds to 4 (ties go to even); the total is then
							// clamped to 0..RageLevelMax.
							scores.RageLevel += Mathf.RoundToInt(logicController.CurrentLevel.LevelData.RagePerTrickMulti * trick.RageValue);
							scores.RageLevel = Mathf.Clamp(scores.RageLevel, 0 , logicController.CurrentLevel.LevelData.RageLevelMax);
						}

						// Checked on every non-dummy trick, so while normalized rage stays at 1 or
						// above, each such trick adds a bonus.
						if (scores.RageLevelNormalized >= 1f) {
							scores.IncreaseBonusCount();
						}
					}

					// trigger laugh if any or joke jingle
					if(trick.PlayJingle) {
						logicController.PlaySoundFx(JingleType.Joke);
					}

					// LaughLevel is cast directly to ApplauseType; 0 or below plays nothing.
					if(trick.LaughLevel > 0)
						logicController.PlayApplause((ApplauseType)trick.LaughLevel);
				}
			}
		}

		// do translations
		private void DoTranslations(ActorBrain thisBrain, GameEntity targetEntity, EntityAction action, ActionPair actionPair) {
			if (action.Translations == null || action.Translations.Count == 0) {
				return;
			}	
			
			foreach (var trans in action.Translations) {
				// Active on ticks after StartTick up to and including EndTick, so tickRange is at
				// least 1 whenever this body runs.
				if (ticksPassed > trans.StartTick && ticksPassed <= trans.EndTick) {
					var onTarget = trans.TranslateObject;
					var transEntity = (onTarget) ? targetEntity : thisBrain.Entity;
					
					if(transEntity == null)
						continue;
					
					// calc normalized dest vector relative to tickCount
					var transStart = (onTarget) ? actionPair.TargetStartPosition : actionPair.ActorStartPosition;
					int tickRange = (trans.EndTick - trans.StartTick);
					int tick = ticksPassed - trans.StartTick;
					
					// Linear offset from the start position with z dropped: StartTick 10, EndTick
					// 30 and Destination (4,2) at tick 20 move the entity by (2,1,0).
					var dest = new Vector3(trans.Destination.x, trans.Destination.y, 0f) * (float)tick / (float)tickRange;
					var newPos = transStart + dest;
					
					thisBrain.Logic.MoveEntityToPosition(transEntity, newPos);
					
					// At the end tick the reached position becomes the new start, so a later
					// translation on the same entity continues from there instead of jumping back.
					if(ticksPassed == trans.EndTick) {
						if(onTarget)
							actionPair.TargetStartPosition = newPos;
						else
							actionPair.ActorStartPosition = newPos;
					}
				}
			}
		}

		private void SetActionText(string textName, TextCategory category) {
			actionTextName = textName;
			actionTextCategory = category;
		}

		private void ShowActionText(GameEntity target) {
			if ((target == null) || (string.IsNullOrEmpty(actionTextName))) {
				return;
			}

			// The bubble goes on the parent entity when there is one; HideActionText picks the
			// same entity.
			logic.ShowTextBubbleOnEntity((target.ParentEntity != null) ? target.ParentEntity : target, actionTextCategory, actionTextName);
		}

		private void HideActionText(GameEntity target) {
			if ((target == null) || (string.IsNullOrEmpty(actionTextName))) {
				return;
			}

			logic.HideTextBubbleOnEntity((target.ParentEntity != null) ? target.ParentEntity : target);
		}

		private void AddActionPair(GameEntity destEntity, EntityAction action) {
			if (destEntity == null || action == null) {
				return;
			}

			ActionPair actionPair = new ActionPair();

			actionPair.Target = destEntity;
			actionPair.Action = action;
			actionPair.TargetStartPosition = actionPair.ActorStartPosition = Vector3.zero;

			actionPairs.Add(actionPair);
		}
	}
}
