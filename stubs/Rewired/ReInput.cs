// Stand-in for Rewired's input system (the Unity asset is not available here): players whose action states an input feed sets.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public class Controller
    {
        public ControllerType type { get; }
        public int id { get; }
        public bool enabled { get; set; } = true;

        protected Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(ControllerType.Joystick, id)
        {
        }
    }

    public sealed class Keyboard : Controller
    {
        public Keyboard() : base(ControllerType.Keyboard, 0)
        {
        }
    }

    public sealed class Mouse : Controller
    {
        public Mouse() : base(ControllerType.Mouse, 0)
        {
        }

        /// <summary>
        /// Always false in this stub. In Rewired it reports whether any mouse button went down this
        /// frame.
        /// </summary>
        public bool GetAnyButtonDown()
        {
            return false;
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        public int controllerId { get; }

        public ControllerStatusChangedEventArgs(int controllerId)
        {
            this.controllerId = controllerId;
        }
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }

    public class InputManager : UnityEngine.MonoBehaviour
    {
    }

    public class Initializer : UnityEngine.MonoBehaviour
    {
    }

    public static class ReInput
    {
        /// <summary>
        /// Fixed at true in this stub. In Rewired it is only true once the input system has
        /// finished initializing.
        /// </summary>
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static ConfigHelper configuration { get; } = new ConfigHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        /// <summary>
        /// Nothing in this stub raises the disconnect event. Rewired raises it when a controller is
        /// unplugged.
        /// </summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> mPlayers = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!mPlayers.TryGetValue(playerId, out var player))
                    mPlayers.Add(playerId, player = new Player(playerId));
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            Controller mLastActiveController;
            event Action<Controller> mLastActiveControllerChanged;

            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
            public int joystickCount => Joysticks.Count;
            public Mouse Mouse { get; } = new Mouse();
            public Keyboard Keyboard { get; } = new Keyboard();

            /// <summary>
            /// Does nothing in this stub, so no pad is ever given to a player. Rewired hands
            /// connected joysticks out to players as its settings direct.
            /// </summary>
            public void AutoAssignJoysticks()
            {
            }

            // Stand-in only: the host plugs in a pad, which Rewired reports connected.
            public Joystick ConnectJoystick()
            {
                var joystick = new Joystick(Joysticks.Count);
                Joysticks.Add(joystick);
                ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick.id));
                return joystick;
            }

            public void AddLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                mLastActiveControllerChanged += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                mLastActiveControllerChanged -= callback;
            }

            internal void SetLastActiveController(Controller controller)
            {
                if (mLastActiveController == controller)
                    return;
                mLastActiveController = controller;
                mLastActiveControllerChanged?.Invoke(controller);
            }
        }

        public sealed class ConfigHelper
        {
            public bool autoAssignJoysticks { get; set; } = true;
        }

        public sealed class MappingHelper
        {
            // The action ids come from the constants Rewired generates from its input setup; -1 if there is no such action.
            public int GetActionId(string actionName)
            {
                var field = typeof(ReInput).Assembly.GetType("RewiredConsts.Action")?.GetField(actionName, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                return field != null && field.IsLiteral ? (int)field.GetRawConstantValue() : -1;
            }
        }
    }

    public class Player
    {
        sealed class ActionState
        {
            public float Previous;
            public float Current;
            public int Frame = int.MinValue;
        }

        readonly Dictionary<int, ActionState> mActions = new Dictionary<int, ActionState>();

        public int id { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player(int playerId)
        {
            id = playerId;
        }

        // Input feed (stand-in only): a value set during frame N is read from frame N + 1 on, and
        // a button that went down reads as down in that one frame. Input makes the host's pad the
        // last active controller, or the keyboard when no pad is connected.
        public void SetAxis(int actionId, float value)
        {
            if (value != 0f)
                ReInput.controllers.SetLastActiveController(ReInput.controllers.joystickCount > 0 ? ReInput.controllers.Joysticks[0] : ReInput.controllers.Keyboard);
            if (!mActions.TryGetValue(actionId, out var state))
                mActions.Add(actionId, state = new ActionState());
            int frame = UnityEngine.Time.frameCount;
            if (state.Frame != frame)
            {
                state.Previous = state.Current;
                state.Frame = frame;
            }
            state.Current = value;
        }

        public void SetButton(int actionId, bool pressed)
        {
            SetAxis(actionId, pressed ? 1f : 0f);
        }

        public float GetAxisRaw(int actionId)
        {
            if (!mActions.TryGetValue(actionId, out var state))
                return 0f;
            return state.Frame == UnityEngine.Time.frameCount ? state.Previous : state.Current;
        }

        public bool GetButton(int actionId)
        {
            return GetAxisRaw(actionId) > 0f;
        }

        public bool GetNegativeButton(int actionId)
        {
            return GetAxisRaw(actionId) < 0f;
        }

        public bool GetButtonDown(int actionId)
        {
            return mActions.TryGetValue(actionId, out var state) && state.Frame + 1 == UnityEngine.Time.frameCount
                && state.Current > 0f && !(state.Previous > 0f);
        }

        public sealed class ControllerHelper
        {
            public bool hasMouse { get; set; } = true;
            public bool hasKeyboard { get; set; } = true;
            /// <summary>
            /// Stays empty in this stub because nothing assigns a pad to a player. In Rewired it
            /// lists the joysticks that player owns.
            /// </summary>
            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
            public Mouse Mouse => ReInput.controllers.Mouse;
            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public MapHelper maps { get; } = new MapHelper();

            // Maps bind controller elements to actions; the feed sets actions directly, so they hold nothing here.
            public sealed class MapHelper
            {
                public void LoadMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool startEnabled = true)
                {
                }

                public void SetAllMapsEnabled(bool state)
                {
                }

                public void SetAllMapsEnabled(bool state, ControllerType controllerType)
                {
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId)
                {
                }
            }
        }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName;
    }
}
