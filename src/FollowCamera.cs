/*
 * Eases a rig toward a target and orbits a camera around the rig with the mouse, while the camera
 * keeps facing a smoothed focal point. ProcessInput runs at the lowest input priority. Start
 * disables the component when Target or FocusCamera is unset, so LateUpdate never runs without
 * them.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour, IInputHandler 
{
    public GameObject Target;
    public Camera FocusCamera;

    public Vector3 PositionOffset = new Vector3();

    public float RotateXScale = 1.0f;
    public float RotateYScale = 1.0f;

    public float MinYRotation = 0.4f;
    public float MaxYRotation = 1.4f;

    private bool _hasFocus;
    private Vector3 _focalPoint;
    
    public InputPriority GetPriority()
    {
        return InputPriority.Lowest;
    }

    public bool ProcessInput(MouseState mouseState, Vector3 deltaMouse)
    {
        bool bRightClick = Input.GetMouseButton(1);

        // A left press only takes focus, and a release or idle frame drops it; both return true
        // without rotating that frame.
        if (!bRightClick)
        {
            if (mouseState == MouseState.TriggeredDown)
            {
                _hasFocus = true;
                return true;
            }
            else if (mouseState == MouseState.TriggeredUp || mouseState == MouseState.NoInput)
            {
                _hasFocus = false;
                return true;
            }
        }
        else
        {
            _hasFocus = false;
        } 

        // Rotation happens while the right button is held, or after a left press on frames whose
        // state is neither release nor idle.
        if (_hasFocus || bRightClick)
        {
            // Camera elevation in radians, taken from how far it looks down; clamping keeps pitch
            // within MinYRotation and MaxYRotation, so at 1.3 a delta of 0.3 is cut to 0.1.
            float fCurrentY = Mathf.Asin(Vector3.Dot(-FocusCamera.transform.forward, Vector3.up));
            float fDeltaY = RotateYScale * -deltaMouse.y * Time.smoothDeltaTime;

            if (fDeltaY + fCurrentY > MaxYRotation)
            {
                fDeltaY = MaxYRotation - fCurrentY;
            } 
            else if (fDeltaY + fCurrentY < MinYRotation)
            {
                fDeltaY = MinYRotation - fCurrentY;
            }

            FocusCamera.transform.RotateAround(transform.position, Vector3.Cross(Vector3.up, FocusCamera.transform.forward), Mathf.Rad2Deg * fDeltaY);
            // Yaw applies the scaled mouse delta directly as degrees, with no clamp.
            FocusCamera.transform.RotateAround(transform.position, Vector3.up, deltaMouse.x * RotateXScale * Time.smoothDeltaTime);
        }

        return false;
    }
    

	// Use this for initialization
    void Start()
    {
        if (Target == null || FocusCamera == null)
        {
            Debug.LogError("FollowCamera is missing parts");
            this.enabled = false;
            return;
        }
    }

    void LateUpdate()
    {
        // Each frame closes a tenth of the remaining gap, so the easing speed depends on frame
        // rate.
        _focalPoint = Vector3.Lerp(_focalPoint, Target.transform.position, 0.1f);
        transform.position = Vector3.Lerp(transform.position, Target.transform.position + PositionOffset, 0.1f);
        FocusCamera.transform.rotation = Quaternion.LookRotation(_focalPoint - FocusCamera.transform.position);
    }
}
