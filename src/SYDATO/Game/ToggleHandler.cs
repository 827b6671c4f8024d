/*
 * Holds a default and a toggled GameEntity reference in private fields.
 */
using UnityEngine;
using UnityEngine.Events;
using SYDATO.Core;

namespace SYDATO.Game
{
    public class ToggleHandler : MonoBehaviour
    {
        GameEntity _defaultEntity;
        GameEntity _toggledEntity;
    }
}
