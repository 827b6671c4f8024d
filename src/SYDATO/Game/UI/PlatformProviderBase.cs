/*
 * Shared base for per-platform providers: an inspector override, a flag that silences
 * missing-entry errors, and a platform enum whose values equal RuntimePlatform values, so the two
 * compare as ints.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class PlatformProviderBase : MonoBehaviour
    {

        [SerializeField]
        protected SupportedPlatforms debugOverride = SupportedPlatforms.Undefined;
        [SerializeField]
        protected bool suppressErrorLog = false;

        public enum SupportedPlatforms
        {
            /// <summary>
            /// Undefined (0) serves as "no override"; Desktop matches only the Windows player.
            /// </summary>
            Undefined = 0,
            PS4 = (int)RuntimePlatform.PS4,
            Switch = (int)RuntimePlatform.Switch,
            Desktop = (int)RuntimePlatform.WindowsPlayer,
            XboxOne = (int)RuntimePlatform.XboxOne
        };

        public RuntimePlatform CurrentPlatform => Application.platform;


    }
}
