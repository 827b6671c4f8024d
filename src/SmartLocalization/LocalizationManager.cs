/*
 * Declares the handler signature for language-change events, a loader contract that fetches an
 * asset by key and language code, and the kinds of localized object.
 */
using System;

using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// Represents the method that will handle the change language event of a <see cref="LanguageManager"/>.
    /// </summary>
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>
    /// Represents a specific asset loader associated to a certain LocalizedObjectType.
    /// </summary>
    internal interface ILocalizedAssetLoader
    {
        T LoadAsset<T>(string assetKey, string languageCode) where T : UnityEngine.Object;
    }

    /// <summary>
    /// Specifies the type of a localized object.
    /// </summary>
    public enum LocalizedObjectType
    {
        String = 0,
        GameObject = 1,
        Audio = 2,
        Texture = 3,
        TextAsset = 4,
        Font = 5,
        TMPFontAsset = 6,
        /// <summary>
        /// Invalid gets the implicit value 7, one past TMPFontAsset.
        /// </summary>
        Invalid
    }
}
