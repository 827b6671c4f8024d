/*
 * Empty abstract MonoBehaviour base that LevelRoom derives from.
 */
using UnityEngine;


namespace SYDATO.Game
{
    public abstract class NonVisualBase : MonoBehaviour
    {
    }
}
