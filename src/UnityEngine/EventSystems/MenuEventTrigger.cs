/*
 * Relays pointer clicks and submit events to OnClickOrSubmit and cancel events to OnBackOrCancel,
 * passing this trigger's button ID along with the event data.
 */
using SYDATO.Game.UI;

namespace UnityEngine.EventSystems
{
	public class MenuEventTrigger : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, ISubmitHandler, ICancelHandler
	{
		[SerializeField] private MenuScreen.ButtonID _id;
		[SerializeField] protected MenuButtonEvent OnClickOrSubmit;
		[SerializeField] protected MenuButtonEvent OnBackOrCancel;
		[SerializeField] protected bool skipInInitialStart;

		/// <summary>
		/// True from Awake until this component's Start runs; when skipInInitialStart is set, any
		/// click, submit or cancel arriving in that window is ignored.
		/// </summary>
		private bool isInitialStart;

		void Awake()
		{
			isInitialStart = true;
		}

		void Start()
		{
			isInitialStart = false;
		}

		public MenuScreen.ButtonID ID
		{
			get { return _id; }
		}

		public void OnPointerClick(PointerEventData evt)
		{
			if (isInitialStart && skipInInitialStart)
				return;

			if (OnClickOrSubmit != null)
				OnClickOrSubmit.Invoke(_id, evt);
		}

		public void OnSubmit(BaseEventData evt)
		{
			if (isInitialStart && skipInInitialStart)
				return;

			if (OnClickOrSubmit != null)
				OnClickOrSubmit.Invoke(_id, evt);
		}

		public void OnCancel(BaseEventData evt)
		{
			if (isInitialStart && skipInInitialStart)
				return;

			if (OnBackOrCancel != null)
				OnBackOrCancel.Invoke(_id, evt);
		}
	}
}
