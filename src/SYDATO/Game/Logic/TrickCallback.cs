using UnityEngine;




namespace SYDATO.Game.Logic

{
	/// <summary>
	/// Callback to set up things for whenever this actor starts or ends a 
	/// trick.
	/// </summary>
	/// <remarks>
	/// When starting with the trick cam enabled, the trick cam is activated on
	/// the room's focus anchor or the actor, and mother and woody are paused
	/// unless the flags say otherwise.
	/// To end the shot, the game camera focus is reset, mother and woody are 
	/// unpaused and the trick cam deactivated.
	/// </remarks>
	public class TrickCallback : IJobCallback
	{
		private TrickCallbackFlag callbackFlags;
		private bool isStarting = false;
		private bool trickCamTargetReached = false;


		/// <param name="flags">
		/// All of the options available for set up. These mostly determine
		/// what effects should take place (or not) if the trick cam is being
		/// used.
		/// </param>
		public TrickCallback(TrickCallbackFlag flags)
		{
			callbackFlags = flags;
		}

		public virtual bool Do(ActorBrain theBrain)
		{
			if (GetFlag(TrickCallbackFlag.Start)) {
				//This is the start trick callback.
				return DoStartTrick(theBrain);
				
			} else {
				//End trick callback.
				return DoEndTrick(theBrain);
			}
		}
		
		private bool DoStartTrick(ActorBrain theBrain)
		{
			if (!isStarting) {
				isStarting = true;
				LogicController logic = theBrain.Logic;

				logic.IsGameWonCheckEnabled = false;
				
				trickCamTargetReached = true;
				//If we're using the trick cam, we start it here...
				if (GetFlag(TrickCallbackFlag.EnableTrickCam)) {
					if (logic.IsMiniGameRunning) {
						//A mini game is running, so abort here.
						return false;
					}
					logic.IsTrickCamReady = true;
					logic.TriggerTutorial(TutorialID.Alert, true);

					if (GetFlag(TrickCallbackFlag.FocusRoom)) {
						LevelRoom room = theBrain.CurrentRoom;
						if (room != null && room.FocusAnchor != null) {
							logic.ActivateTrickCam(room.FocusAnchor);
						} else {
							//Alternatively, if there's no anchor in the room, 
							//focus on neighbor as a fall back
							logic.ActivateTrickCam(theBrain.Entity);
							Debug.LogWarningFormat("StartTrick: no focus anchor in room [{0}], using neighbor as focus instead...", theBrain.Entity.CurrentRoom);
						}
					} else {
						logic.ActivateTrickCam(theBrain.Entity);
					}
					
					//Pause mother and woody
					if (!GetFlag(TrickCallbackFlag.DontPauseMother)) {
						ActorBrain mother = logic.GetActorBrainByName("mother");
						if (mother != null && !mother.IsFighting) {
							logic.SetMotherPausedForTrickCam(true);
						}
					}
					if (!GetFlag(TrickCallbackFlag.DontPauseWoody)) {
						ActorBrain woody = logic.GetPlayer().Brain;
						if (woody != null && !woody.IsFighting) {
							woody.IsPaused = true;
						}
					}
				}
			}
				
			return trickCamTargetReached;
		}
		
		private bool DoEndTrick(ActorBrain theBrain)
		{
			LogicController logic = theBrain.Logic;
			
			logic.IsTrickCamReady = false;
			
			if (GetFlag(TrickCallbackFlag.EnableTrickCam)) {
				//Reset the game camera focus
				logic.SetGameCamFocus(null, false);
				
				//Unpause mother and woody
				if (!GetFlag(TrickCallbackFlag.DontPauseMother)) {
					logic.SetMotherPausedForTrickCam(false);
				}
				if (!GetFlag(TrickCallbackFlag.DontPauseWoody)) {
					ActorBrain woody = logic.GetPlayer().Brain;
					if (woody != null) {
						woody.IsPaused = false;
						logic.RestoreGameCamFocus();
					}
				}

				logic.DeactivateTrickCam(theBrain, false);
			}
			
			logic.IsGameWonCheckEnabled = true;
			
			return true;
		}

		
		void SetFlag(TrickCallbackFlag flag, bool value)
		{
			if (value) {
				callbackFlags |= flag;
			} else {
				callbackFlags &= ~flag;
			}
		}
		
		bool GetFlag(TrickCallbackFlag flag)
		{
			return ((callbackFlags & flag) == flag);
		}
	}
}
