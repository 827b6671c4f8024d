/*
 * A single step given an actor brain, answering with a Boolean.
 */
using System;

namespace SYDATO.Game.Logic
{
	public interface IJobCallback
	{
		Boolean Do(ActorBrain brain);
	}
}
