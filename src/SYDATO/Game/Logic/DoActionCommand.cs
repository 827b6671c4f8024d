/*
 * A trigger command with no subject. After the base trigger handling, it queues an ActionJob that
 * plays the stored action name on the brain's own entity, and Execute always returns true.
 */
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game.Logic
{
    public class DoActionCommand : TriggerCommand
    {
        string actionName;

        public DoActionCommand(string name, string actionName, TriggerFlag flags) : base(name, (ITriggerSubject)null, flags)
        {
            this.actionName = actionName;
        } //DoActionCommand

        public static DoActionCommand Create(string behaviorName, string actionName, TriggerFlag flags)
        {
            return new DoActionCommand(behaviorName, actionName, flags);
        } //Create

        public override bool Execute(ActorBrain theBrain)
        {
            base.Execute(theBrain);

            ActionJob aj = ActionJob.Create(theBrain.Entity, actionName, false, false);
            theBrain.AddJob(aj);
            return true;
        } //Execute
    } //DoActionCommand
} //namespace SYDATO.Game.Logic
