/*
 * Collects a sequence of jobs for one ActorBrain and hands it over as a single unit. Each Add
 * method builds a job through a factory such as BrainScriptBase, ActionJob, EnterJob or LeaveJob,
 * and then routes it through AddJob. AddJob keeps one root job and grows it into a MultiJob
 * container once a second job arrives. Execute can switch the brain script's state, applies the
 * stoppable flag to the root and pushes the root onto the brain's job stack. Reset clears the
 * builder so a new sequence can be assembled.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class ActionScript
    {
        private ActorBrain theActorBrain;
        /// <summary>
        /// Root of the sequence. It is null until the first job is added, holds that lone job after
        /// one Add, and refers to the same object as theMultiJob once a container exists.
        /// </summary>
        private JobBase theSingleJob;
        /// <summary>
        /// Non-null once the sequence has become a container (through a second AddJob or
        /// AddMakeTrick). From then on every new job is appended to it rather than wrapped again.
        /// </summary>
        private MultiJob theMultiJob;
        private bool hasExecuted;
        /// <summary>
        /// Read in two places: MultiJob.Create uses it when the container is first built, and
        /// Execute copies it onto the root job. AddStoppableAction sets it for the whole sequence,
        /// not only for its own job.
        /// </summary>
        private bool _isStoppable;
        /// <summary>
        /// Captured once in the constructor, so Execute switches states on the script the brain had
        /// at that moment.
        /// </summary>
        private BrainScriptBase theBrainScript;

        #region DEFAULTS

        private const bool IsStoppableDefault = false;

        #endregion

        #region Constructor

        /// <summary>
        /// theBrain is dereferenced directly for GetBrainScript, so a null brain throws here before
        /// any later null check can apply. Reset then puts the builder into its empty state.
        /// </summary>
        public ActionScript(ActorBrain theBrain)
        {
            theActorBrain = theBrain;
            theBrainScript = theBrain.GetBrainScript();
            Reset();
        }

        #endregion
        #region Public interface

        public bool IsStoppable
        {
            get { return _isStoppable; }
            set { _isStoppable = value; }
        }

        /// <summary>
        /// Handles nextState in one of two ways. With switchStateAtStart true and a cached brain
        /// script, the state is set immediately, before the sequence is pushed. Otherwise a
        /// set-state callback job is added: it becomes the root if nothing was added yet, or is
        /// appended after the collected jobs. With a null brain nothing is pushed and only an error
        /// is logged.
        /// </summary>
        public void Execute(BrainScriptBase.State nextState = null, bool switchStateAtStart = true)
        {
            if (theActorBrain != null)
            {
                if (nextState != null)
                {
                    if (switchStateAtStart == true && theBrainScript != null)
                    {
                        theBrainScript.SetState(nextState, false);
                    }
                    else
                    {
                        if (theSingleJob == null)
                        {
                            theSingleJob = BrainScriptBase.CreateSetBrainScriptStateCBJob(theActorBrain, nextState);
                        }
                        else
                        {
                            AddJob(BrainScriptBase.CreateSetBrainScriptStateCBJob(theActorBrain, nextState));
                        }
                    }
                }
                // If no job was added and nextState was applied immediately or was null, nothing
                // is pushed onto the brain's stack.
                if (theSingleJob != null)
                {
                    theSingleJob.IsStoppable = _isStoppable;
                    theActorBrain.AddJob(theSingleJob);
                }
                hasExecuted = true;
            }
            else
            {
                Debug.LogErrorFormat("ActionScript.Execute(): asigned ActorBrain is <null>...");
            }
        }

        /// <summary>
        /// Only drops this builder's references. Jobs already pushed by Execute stay on the brain's
        /// stack, and the stoppable flag returns to false.
        /// </summary>
        public void Reset()
        {
            theSingleJob = null;
            theMultiJob = null;
            _isStoppable = false;
            hasExecuted = false;
        }

        /// <summary>
        /// Passes the jobs collected so far, which may be none, to CreateTrickCBJob. The returned
        /// MultiJob becomes both container and root, so later Add calls append into the trick job.
        /// </summary>
        public void AddMakeTrick(TrickCallbackFlag trickFlags = TrickCallbackFlag.None)
        {
            theMultiJob = BrainScriptBase.CreateTrickCBJob(theSingleJob, trickFlags);
            theSingleJob = theMultiJob;
        }

        public void AddTrickBegin(bool enableTrickCam, TrickCallbackFlag trickFlags = TrickCallbackFlag.None)
        {
            CallbackJob tjob = BrainScriptBase.CreateTrickBeginCBJob(enableTrickCam, trickFlags);
            AddJob(tjob);
        }

        public void AddTrickEnd(bool enableTrickCam, TrickCallbackFlag trickFlags = TrickCallbackFlag.None)
        {
            CallbackJob tjob = BrainScriptBase.CreateTrickEndCBJob(enableTrickCam, trickFlags);
            AddJob(tjob);
        }

        public void AddAction(GameEntity targetEntity, EntityAction action, bool showProgress = false)
        {
            ActionJob job = ActionJob.CreateFromAction(targetEntity, action, showProgress);
            AddJob(job);
        }

        public void AddAction(GameEntity targetEntity, string actionName, bool showProgress = false)
        {
            ActionJob job = ActionJob.Create(targetEntity, actionName, showProgress);
            AddJob(job);
        }

        /// <summary>
        /// Marks the whole sequence stoppable before the job is added, so a container created by
        /// this AddJob call is already built as stoppable.
        /// </summary>
        public void AddStoppableAction(GameEntity targetEntity, string actionName, bool showProgress = false)
        {
            _isStoppable = true;
            ActionJob job = ActionJob.Create(targetEntity, actionName, showProgress, true);
            AddJob(job);
        }

        public void AddDoubleAction(GameEntity targetEntity1, string actionName1, GameEntity targetEntity2, string actionName2, bool showProgress = false)
        {
            ActionJob job = ActionJob.Create(targetEntity1, actionName1, targetEntity2, actionName2, showProgress);
            AddJob(job);
        }

        public void AddRemoveObject(GameEntity entity)
        {
            CallbackJob job = BrainScriptBase.CreateRemoveObjectCBJob(entity);
            AddJob(job);
        }

        public void AddAddObject(GameEntity entity, LevelRoom targetRoom, int targetDrawLayer, string animNameToPlay = null)
        {
            CallbackJob job = BrainScriptBase.CreateAddObjectCBJob(entity, targetRoom, targetDrawLayer, animNameToPlay);
            AddJob(job);
        }

        /// <summary>
        /// -1 means "keep the new entity's own layer". For example, with the default -1 and
        /// newEntity.SpriteOrderLayer equal to 5, the switch job is created with layer 5.
        /// </summary>
        public void AddSwitchObject(GameEntity oldEntity, GameEntity newEntity, int targetDrawLayer = -1, string animNameToPlay = null)
        {
            if (targetDrawLayer == -1)
            {
                targetDrawLayer = newEntity.SpriteOrderLayer;
            }
            CallbackJob job = BrainScriptBase.CreateSwitchObjectCBJob(oldEntity, newEntity, targetDrawLayer, animNameToPlay);
            AddJob(job);
        }

        /// <summary>
        /// When changeBubble is true, a "shout" bubble job is added to the sequence ahead of the
        /// shout job itself.
        /// </summary>
        public void AddShout(ShoutCategory category = ShoutCategory.Standard, bool faceingBackwards = false, bool changeBubble = true)
        {
            if (changeBubble == true)
            {
                AddSetBubble("shout");
            }
            AddJob(BrainScriptBase.CreateShoutCBJob(theActorBrain, category, faceingBackwards));
        }

        public void AddSetBubble(string iconName)
        {
            CallbackJob job = BrainScriptBase.CreateSetActorBubbleCBJob(iconName);
            AddJob(job);
        }

        public void AddPlayAnim(GameEntity targetEntity, string animNameToPlay, bool isBlocking = false)
        {
            CallbackJob job = BrainScriptBase.CreatePlayAnimCBJob(targetEntity, animNameToPlay, isBlocking);
            AddJob(job);
        }

        public void AddEnter(GameEntity entityToEnter)
        {
            EnterJob enter = EnterJob.Create(entityToEnter, null);
            AddJob(enter);
        }

        public void AddLeave(GameEntity entityToLeave)
        {
            LeaveJob leave = LeaveJob.Create(entityToLeave, "leave");
            AddJob(leave);
        }

        /// <summary>
        /// Grows the sequence. For example, adding A makes A the root. Adding B creates a container
        /// holding A then B and makes it the root. Adding C appends C to that same container.
        /// </summary>
        public void AddJob(JobBase newJob)
        {
            if (theMultiJob != null)
            {
                theMultiJob.AddJob(newJob);
            }
            else
            {
                if (theSingleJob != null)
                {
                    // The container takes the stoppable flag that is current at this moment.
                    // Execute later overwrites the root's IsStoppable again.
                    theMultiJob = MultiJob.Create(_isStoppable);
                    theMultiJob.AddJob(theSingleJob);
                    theMultiJob.AddJob(newJob);
                    theSingleJob = theMultiJob;
                }
                else
                {
                    theSingleJob = newJob;
                }
            }
        }

        public void AddTutorial(TutorialID tutId, IFocusable cameraFocus = null)
        {
            CallbackJob job = BrainScriptBase.CreateTriggerTutorialCBJob(tutId, cameraFocus);
            AddJob(job);
        }

        #endregion
    }
}
