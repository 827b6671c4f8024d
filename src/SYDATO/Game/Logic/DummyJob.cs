namespace SYDATO.Game.Logic
{
    // Does nothing and finishes on its first run; a hook for OnJobFinished.
    public class DummyJob : JobBase
    {
        private const string NameInternal = "DummyJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        protected DummyJob()
            : base(true)
        {
        }

        public static DummyJob Create()
        {
            return new DummyJob();
        }

        public override bool Run(ActorBrain theBrain)
        {
            this.SignalOnJobFinished(theBrain);
            return true;
        }
    }
}
