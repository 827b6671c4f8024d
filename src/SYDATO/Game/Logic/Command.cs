/*
 * Base class for named actions an ActorBrain can carry out: subclasses implement Execute, and may
 * override MayExecute, which allows every brain by default, and GetDestinationRoom, which returns
 * no room here.
 */
namespace SYDATO.Game.Logic
{
    public abstract class Command
    {
        private readonly string _name;

        protected Command(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public abstract bool Execute(ActorBrain brain);

        public virtual bool MayExecute(ActorBrain brain)
        {
            return true;
        }

        public virtual LevelRoom GetDestinationRoom()
        {
            return null;
        }
    }
}
