/*
 * Latch for one command name: Handle sets a flag when a command's name matches case-insensitively,
 * and CheckAndReset reports and clears it.
 */
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
public class TriggerEvent
{
    private bool _isTriggered;

    private string _triggerName;

    public TriggerEvent(string triggerName)
    {
        _triggerName = triggerName;
        _isTriggered = false;
    }

    public void Handle(Command command)
    {
        if (command.Name.EqualsIgnoreCase(_triggerName))
        {
            _isTriggered = true;
        }
    }

    public bool MayHandle(Command command)
    {
        return command.Name.EqualsIgnoreCase(_triggerName);
    }

    /// <summary>
    /// Several matches before one check count as one; for example, two matching Handle calls
    /// followed by two checks give true, then false.
    /// </summary>
    public bool CheckAndReset()
    {
        if (_isTriggered)
        {
            _isTriggered = false;
            return true;
        }
        return false;
    }
}
}
