/*
 * Base for commands raised by triggers. It holds the trigger's subject and flag bits, raises
 * OnTriggerExecute when executed, and derives a destination room from the subject.
 * GetTriggerCommand maps a behavior name case-insensitively to a subclass, falling back to a plain
 * TriggerCommand. FightCommand, GotoObjectCommand and RunToRoomCommand call this Execute first, so
 * listeners hear those triggers too.
 */
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class TriggerCommand : Command
    {
        protected ITriggerSubject triggerSubject;
        protected TriggerFlag _flags;
        
		/// <summary>
		/// Listeners receive the command and the executing brain; Execute passes the brain through
		/// without checking it for null.
		/// </summary>
		public event System.Action<TriggerCommand, ActorBrain> OnTriggerExecute;
		
        public TriggerCommand(string commandName, ITriggerSubject subject, TriggerFlag flags)
            :base (commandName)
        {
            triggerSubject = subject;
            _flags = flags;
        }
        
        public static Command Create(string commandName, ITriggerSubject subject, TriggerFlag flags)
        {
            return new TriggerCommand(commandName, subject, flags);
        }
        
        public bool GetFlag(TriggerFlag flag)
        {
            // True when any bit of flag is set, so a combined mask such as A|B matches if either A
            // or B is present.
            return (_flags & flag) != 0;
        }

        
        public override bool Execute(ActorBrain brain)
        {
            if (OnTriggerExecute != null)
            {
                OnTriggerExecute(this, brain);
            }

            return true;
        }

        public override bool MayExecute(ActorBrain brain)
        {
            return base.MayExecute(brain);
        }

        public override LevelRoom GetDestinationRoom()
        {
            // A room subject is returned as is; an entity subject gives the room it is in now, so
            // the result can change as the entity moves.
            LevelRoom room = triggerSubject as LevelRoom;
            if (room != null)
            {
                return room;
            }
			
            GameEntity entity = triggerSubject as GameEntity;
            if (entity != null)
            {
                return entity.CurrentRoom;
            }

            return null;
        }

        public static Command GetTriggerCommand(string behaviorName, ITriggerSubject subject, TriggerFlag flags)
        {
            if (behaviorName.EqualsIgnoreCase("fight"))
            {
                return FightCommand.Create(behaviorName, subject, flags);
            }
            if (behaviorName.EqualsIgnoreCase("die"))
            {
                return DieCommand.Create(behaviorName, subject, flags);
            }
            if (behaviorName.EqualsIgnoreCase("gotoobj"))
            {
                return GotoObjectCommand.Create(behaviorName, subject, flags);
            }
            if (behaviorName.EqualsIgnoreCase("action"))
            {
                // "action" and unmatched names both produce a plain TriggerCommand, whose Execute
                // only fires OnTriggerExecute.
                return TriggerCommand.Create(behaviorName, subject, flags);
            }
            if (behaviorName.EqualsIgnoreCase("run"))
            {
                return RunToRoomCommand.Create(behaviorName, subject, flags);
            }
            return new TriggerCommand(behaviorName, subject, flags);
        }
	}
}
