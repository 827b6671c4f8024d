/*
 * Job that finishes after a number of Run calls or a number of seconds of Unity's scaled game
 * time, depending on which factory created it.
 */
using SYDATO.Game.GenericNames; namespace SYDATO.Game.Logic {
    public class WaitJob : JobBase {
        const string NameInternal = "WaitJob";
        public override string Name { get { return NameInternal; } }

        private float ticksOrSecs = 0;
        private bool useRealTime;
        private float startTime = 0;
        /*********************/
        public WaitJob(int tickDuration, bool allowStop) : base(allowStop) {
            ticksOrSecs = tickDuration;
            useRealTime = false;
            startTime = UnityEngine.Time.time;
        }
        public WaitJob(float seconds, bool allowStop) : base(allowStop) {
            useRealTime = true; ticksOrSecs = seconds;
            // A negative start means the clock has not begun, so timing starts at the first Run,
            // not at creation.
            startTime = -1.0f;
        }
        public static WaitJob CreateTicks(int tickDuration, bool allowStop = true) { return new WaitJob(tickDuration, allowStop); }
        public static WaitJob CreateSecs(float seconds, bool allowStop = true) { return new WaitJob(seconds, allowStop); }
        /*********************/
        public override bool Run(ActorBrain thisBrain) {
            if (useRealTime) {
                if(startTime < 0) startTime = UnityEngine.Time.time;
                // Finishes only once elapsed time is strictly greater than the duration.
                if((UnityEngine.Time.time - startTime) > ticksOrSecs) { SignalOnJobFinished(thisBrain); return true; }
            } else {
                // CreateTicks(3) finishes on the third call as the count goes 2, 1, 0; a duration
                // of 0 or less finishes on the first call.
                ticksOrSecs--;
                if (ticksOrSecs <= 0) { SignalOnJobFinished(thisBrain); return true; }
            }
            return false;
        }
    }
}
