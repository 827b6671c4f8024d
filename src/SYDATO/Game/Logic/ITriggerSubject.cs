/*
 * Anything that reports a logic name as a string.
 */
using System;

namespace SYDATO.Game.Logic
{
	public interface ITriggerSubject
	{
		String GetLogicName();
	}
}
