// Stand-in for Rewired's Unity UI input module (the Unity asset is not available here): it sends move, submit and cancel from Rewired actions to the selected object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        private Vector2 m_LastMove;

        public InputManager RewiredInputManager { get; set; }
        public bool forceModuleActive { get; set; }
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        public bool allowMouseInput { get; set; } = true;
        public bool allowMouseInputIfTouchSupported { get; set; } = true;
        public bool allowTouchInput { get; set; } = true;
        public bool deselectIfBackgroundClicked { get; set; } = true;

        // Reads Rewired player 0: a move when the navigation axes leave rest, submit and cancel when their buttons go down.
        public override void Process()
        {
            var player = ReInput.players.GetPlayer(0);
            var move = new Vector2(player.GetAxisRaw(ReInput.mapping.GetActionId(horizontalAxis)), player.GetAxisRaw(ReInput.mapping.GetActionId(verticalAxis)));
            var moveStarted = move != Vector2.zero && m_LastMove == Vector2.zero;
            m_LastMove = move;

            // A press reaches one object: the one selected when it came. When the game has already
            // moved the selection in answer to it (InputController updates before the EventSystem),
            // the press is not sent on to the newly selected object.
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null || !eventSystem.sendNavigationEvents || eventSystem.selectionChangedThisFrame)
                return;

            if (moveStarted)
            {
                var axisData = GetAxisEventData(move.x, move.y, 0.6f);
                if (axisData.moveDir != MoveDirection.None)
                    ExecuteEvents.Execute(selected, axisData, ExecuteEvents.moveHandler);
            }
            if (player.GetButtonDown(ReInput.mapping.GetActionId(submitButton)))
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.submitHandler);
            if (player.GetButtonDown(ReInput.mapping.GetActionId(cancelButton)))
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
        }
    }
}
