/*
 * Pairs a command name with the state to enter. MayHandle tests the name case-insensitively, and
 * Handle outputs the stored next state on a match or null otherwise, keeping no flag of its own.
 */
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
public class TriggerCallbackEvent
{
    private string _triggerName;

    private BrainScriptBase.State _nextState;

    public string TriggerName => _triggerName;

    public BrainScriptBase.State NextState => _nextState;

    public TriggerCallbackEvent(string triggerName, BrainScriptBase.State nextState)
    {
        _triggerName = triggerName;
        _nextState = nextState;
    }

    public bool MayHandle(Command command)
    {
        return command.Name.EqualsIgnoreCase(_triggerName);
    }

    public void Handle(Command command, out BrainScriptBase.State stateVar)
    {
        stateVar = null;
        if (command.Name.EqualsIgnoreCase(_triggerName))
        {
            stateVar = _nextState;
        }
    }
}
}
