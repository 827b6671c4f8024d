// Stand-in for SmartLocalization's LocalizedBase (the Smart Localization asset is not available outside Unity).
using UnityEngine;

namespace SmartLocalization
{
    public class LocalizedBase : MonoBehaviour
    {
        [SerializeField] private string localizedKey;

        public string LocalizedKey
        {
            get => localizedKey;
            set => localizedKey = value;
        }
    }
}
