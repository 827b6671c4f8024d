using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using SmartLocalization;
using SYDATO.Game.Localization;

namespace SYDATO.Game.UI
{
	public class UIPanelResolver : LanguageResolverBase
	{
		[SerializeField] private bool autoScan = true;

		// cache the panel localizedKeys
		[SerializeField]
		private List<LocalizedKeyProvider> localizedKeys;

		// the keyProvider/keyResolver for this panel
		private LocalizedKeyProvider localizedKeyProvider;

		// the actual panel component of the gameobject
		private SYDATO.Game.UI.PanelHandlerBase panel;

		#region MonoBehaviour implementation
		protected override void Awake()
		{
			base.Awake();

			// find PanelHandler or ScreenHandler
			panel = GetComponent<PanelHandlerBase>();
			if (panel == null)
				throw new MissingComponentException("UIPanelResolver: there is no PanelHandler or ScreenHandler component attached ...");

			// a PanleHandler always has a LocalizedKeyProvider attached which points at the text telling the in-game UI-name of itself
			// ScreenHandlers don't need this; only add the LocalizedKeyProvider if this is the case;
			localizedKeyProvider = GetComponent<LocalizedKeyProvider>();
			if (localizedKeyProvider == null)
			{
				localizedKeyProvider = this.gameObject.AddComponent<LocalizedKeyProvider>();
				localizedKeyProvider.LocalizedKey = GetComponent<PanelHandlerBase>().name;
			}

			// cache the child LocalizedKeyProviders
			if (autoScan)
				RefreshLocalizedKeys();
		}
		#endregion

		#region LanguageResolverBase implementation
		public override string LocalizedKey
		{
			get
			{
				if (localizedKeyProvider != null)
					return localizedKeyProvider.LocalizedKey;
				else
					return GetComponent<PanelHandlerBase>().name;
			}
		}
		#endregion

		protected override void HandleLanguageChanged(LanguageManager lmgr)
		{
			base.HandleLanguageChanged(lmgr);

			if (localizedKeys == null)
			{
				if (!autoScan)
					return;

				RefreshLocalizedKeys();
			}

			foreach (var locKeyProvider in localizedKeys)
			{
				if (locKeyProvider.gameObject == panel.gameObject)
					continue;

				string locKey = locKeyProvider.LocalizedKey;
				if (lmgr.HasKey(locKey))
				{
					if (locKeyProvider.GetTMPText() != null)
						locKeyProvider.GetTMPText().text = lmgr.GetTextValue(locKey);

					else if (locKeyProvider.GetText() != null)
						locKeyProvider.GetText().text = lmgr.GetTextValue(locKey);
				}
				else
				{
					Debug.LogErrorFormat("UIPanelResolver: localizedKey '{0}' not found [{1}]", locKey, name);
				}
			}
		}

		private void RefreshLocalizedKeys()
		{
			if (localizedKeys == null)
				localizedKeys = new List<LocalizedKeyProvider>();

			localizedKeys.Clear();

			GetComponentsInChildren<LocalizedKeyProvider>(true, localizedKeys);
		}
	}
}
