/*
 * Places a UI element over a world object every frame by projecting the object's position into
 * viewport space and scaling it by the canvas size. Initialize supplies the camera and canvas, and
 * SetTarget supplies the object. Awake picks the RectTransform to move: the assigned progress bar
 * if there is one, otherwise this object's own.
 */
using UnityEngine;

public class ProgressBarPositioner : MonoBehaviour
{
    [SerializeField]
    private Camera _targetCamera;
    [SerializeField]
    private Transform _targetTransform;
    [SerializeField]
    private Vector3 offsetFromTarget;
    [SerializeField]
    private RectTransform _targetCanvas;

    [SerializeField]
    private RectTransform _progressBarTransform;

    /// <summary>
    /// Chosen once in Awake, so a progress bar set afterwards is not the one that moves.
    /// </summary>
    private RectTransform cachedTrans;

    void Awake()
    {
        if (_progressBarTransform != null)
        {
            cachedTrans = _progressBarTransform;
        }
        else
        {
            cachedTrans = this.GetComponent<RectTransform>();
        }
    }

    public void Initialize(Camera target_camera, RectTransform target_canvas)
    {
        _targetCamera = target_camera;
        _targetCanvas = target_canvas;
    }

    public void SetTarget(GameObject target)
    {
        // Only the transform is kept, so the bar follows the object's current position every
        // frame.
        _targetTransform = target.transform;
    }

    public void SetProgressBarTransform(RectTransform progress_bar)
    {
        _progressBarTransform = progress_bar;
    }

    private Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
    {
        //Vector position (percentage from 0 to 1) considering camera size.
        //For example (0,0) is lower left, middle is (0.5,0.5)
        Vector2 temp = camera.WorldToViewportPoint(position);

        //Calculate position considering our percentage, using our canvas size
        //So if canvas size is (1100,500), and percentage is (0.5,0.5), current value will be (550,250)
        temp.x *= canvas.sizeDelta.x;
        temp.y *= canvas.sizeDelta.y;

        //The result is ready, but, this result is correct if canvas recttransform pivot is 0,0 - left lower corner.
        //But in reality its middle (0.5,0.5) by default, so we remove the amount considering cavnas rectransform pivot.
        //We could multiply with constant 0.5, but we will actually read the value, so if custom rect transform is passed(with custom pivot) , 
        //returned value will still be correct.

        temp.x -= canvas.sizeDelta.x * canvas.pivot.x;
        temp.y -= canvas.sizeDelta.y * canvas.pivot.y;

        return temp;
    }

    private Vector2 WorldToCanvasPositionAlt(RectTransform canvas, Camera camera, Vector3 position)
    {
        // This projects through the given camera; viewport (0.5, 0.5) on an 1100x500 canvas gives (550,
        // 250), with no pivot offset subtracted as in WorldToCanvasPosition.
        Vector2 tempPosition = camera.WorldToViewportPoint(position);

        return new Vector2((tempPosition.x * canvas.sizeDelta.x), (tempPosition.y * canvas.sizeDelta.y));
    }

    void Update()
    {
        //now you can set the position of the ui element
        if (_targetTransform != null && _targetCamera != null)
        {
            // Runs only after both target and camera are set, so nothing moves until they are
            // supplied by the inspector, Initialize or SetTarget.
            Vector2 temp = WorldToCanvasPositionAlt(_targetCanvas, _targetCamera, _targetTransform.position);
            cachedTrans.anchoredPosition = temp;
        }
    }
}
