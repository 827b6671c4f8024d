/*
 * A command named "stop" that queues no job: Execute reports false for a null brain and true
 * otherwise.
 */
namespace SYDATO.Game.Logic
{
    public class StopJobCommand : Command
    {
        public StopJobCommand(string name)
            :base(name)
        {
        }

        public static StopJobCommand Create()
        {
            return new StopJobCommand("stop");
        }
        
        public override bool Execute(ActorBrain theBrain)
        {
            if (theBrain == null)
            {
                return false;
            }
            
            return true;
        }
    }
}
