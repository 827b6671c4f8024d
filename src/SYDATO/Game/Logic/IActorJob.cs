/*
 * Describes a job an actor brain runs: Run returns a Boolean, Stop hands back another job, and
 * MayHandleCommand answers Yes, No or Later.
 */
using System;


namespace SYDATO.Game.Logic
{
	public interface IActorJob
	{
		String Name { get; }

		Boolean IsStoppable { get; set; }

		Boolean Run(ActorBrain brain);
		
		IActorJob Stop(ActorBrain brain);

		void HandleCommand(ActorBrain brain, Command command);

		HandleAbleTag MayHandleCommand(ActorBrain brain, Command command);

		String GetStateInfo(ActorBrain theBrain);
	}
}
