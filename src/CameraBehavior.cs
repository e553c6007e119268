/*
 * Drives the scene camera in two modes set through ChangeCameraState. In Default, holding the
 * mouse near a screen edge pans the camera within fixed world bounds, and the scroll wheel zooms.
 * In Track, the camera eases toward the Transform given to SetCameraTrackTarget, so a target must
 * be set before switching, because that branch reads it every frame. In every mode, three
 * background objects scroll left and wrap around. ZoomTo and RestoreY are started by name from
 * other scripts, so they must keep those names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum CameraState {
    Default,
    Track,
    Reset
}

public class CameraBehavior : MonoBehaviour {
    /// <summary>
    /// Buffer is the width in pixels of the edge band that triggers panning. Speed is the pan rate
    /// in world units per second.
    /// </summary>
    private readonly int Buffer = 50;
    private readonly float Speed = 20;

    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// The screen size is read only once, in Start, so after a resize the edge bands stay where
    /// they were.
    /// </summary>
    private int ScreenWidth, ScreenHeight;

    private CameraState state;
    Transform target;

    public GameObject BG1, BG2, BG3;

    // Start is called before the first frame update
    void Start() {
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;
    }

    // Update is called once per frame
    void Update() {
        // Backgrounds drift left at 5 units per second, whatever the camera state.
        BG1.transform.Translate(Vector3.left * 5 * Time.deltaTime);
        BG2.transform.Translate(Vector3.left * 5 * Time.deltaTime);
        BG3.transform.Translate(Vector3.left * 5 * Time.deltaTime);

        // Once a background passes x = -69, it jumps 288 units to the right.
        if (BG1.transform.position.x < -69) {
            BG1.transform.position += new Vector3(288, 0, 0);
        }
        if (BG2.transform.position.x < -69) {
            BG2.transform.position += new Vector3(288, 0, 0);
        }
        if (BG3.transform.position.x < -69) {
            BG3.transform.position += new Vector3(288, 0, 0);
        }
        switch (state) {
            case CameraState.Default:
                Cursor.lockState = CursorLockMode.None;

                // Right panning stops once x reaches 125 minus twice the orthographic size, so x =
                // 105 at size 10. The left limit is x equal to the size. Both limits move with
                // zoom.
                if (Input.mousePosition.x > ScreenWidth - Buffer && transform.position.x < 125 - (Camera.main.orthographicSize * 2)) {
                    transform.Translate(new Vector3(Speed * Time.deltaTime, 0));
                }
                if (Input.mousePosition.x < Buffer && transform.position.x > Camera.main.orthographicSize) {
                    transform.Translate(new Vector3(-Speed * Time.deltaTime, 0));
                }
                // The upper limit is 30 minus the size and the lower limit is the size minus 20.
                // At size 25 both are 5, so the camera can only move toward y = 5.
                if (Input.mousePosition.y > ScreenHeight - Buffer && transform.position.y < 30 - Camera.main.orthographicSize) {
                    transform.Translate(new Vector3(0, Speed * Time.deltaTime));
                }
                if (Input.mousePosition.y < Buffer && transform.position.y > Camera.main.orthographicSize - 20) {
                    transform.Translate(new Vector3(0, -Speed * Time.deltaTime));
                }
                // Scrolling back grows the size by one unit and scrolling forward shrinks it by
                // one, on each frame with scroll input. The clamp below keeps the size between 2
                // and 25.
                if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                    Camera.main.orthographicSize++;
                }
                if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                    Camera.main.orthographicSize--;
                }

                Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, 2, 25);
                break;
            case CameraState.Track:
                // The cursor is locked while tracking and freed again when Default runs.
                Cursor.lockState = CursorLockMode.Locked;

                // Target y is clamped to the same vertical bounds used for panning. The view
                // center is placed one size to the right of the target, and z stays at -10.
                float targetY = Mathf.Clamp(target.position.y, Camera.main.orthographicSize - 20, 30 - Camera.main.orthographicSize);
                Vector3 targetPosition = new Vector3(target.position.x + Camera.main.orthographicSize, targetY, -10);
                // SmoothDamp uses a 0.5 s smoothing time and carries its speed between frames in
                // the velocity field.
                transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, 0.5f);
                break;
        }
    }

    public void ChangeCameraState(CameraState state) {
        this.state = state;
    }

    public void SetCameraTrackTarget(Transform t) {
        target = t;
    }

    /// <summary>
    /// Moves the orthographic size toward value at 5 units per second. Min and Max make it land
    /// exactly on value, so the float equality that ends the loop is reached.
    /// </summary>
    IEnumerator ZoomTo(int value) {
        while (Camera.main.orthographicSize != value) {
            if (Camera.main.orthographicSize < value) {
                Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize + 5 * Time.deltaTime, value);
                yield return null;
            } else if (Camera.main.orthographicSize > value) {
                Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize - 5 * Time.deltaTime, value);
                yield return null;
            }
        }
    }

    public void StartZoomTo(int value) {
        // Started by name, so renaming ZoomTo breaks this call. A zoom still running is stopped
        // first, so two never step against each other.
        StopCoroutine("ZoomTo");
        StartCoroutine("ZoomTo", value);
    }

    /// <summary>
    /// Eases the camera's y to 5 at 5 units per second and keeps x and z. It is started by name
    /// from SlingBehavior and runs alongside the per-frame camera logic.
    /// </summary>
    IEnumerator RestoreY() {
        while (transform.position.y != 5) {
            if (transform.position.y < 5) {
                transform.position = new Vector3(transform.position.x, Mathf.Min(transform.position.y + Time.deltaTime * 5, 5), transform.position.z);
                yield return null;
            } else if (transform.position.y > 5) {
                transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y - Time.deltaTime * 5, 5), transform.position.z);
                yield return null;
            } 
        }
    }
}
