/*
 * Runs the launched ragdoll. It waits kinematic until the player drags it up to 3 units from its
 * rest point, while a predicted arc is drawn. Release sets its velocity, hides the sling straps
 * and switches the camera to tracking it. After launch, SlingBehavior polls Fired, IsFrozen and
 * Parts to decide when the shot is over, then either retags the parts or calls StartFadeOut. Start
 * fills Parts and finds the sling and camera, so those reads depend on it having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RagdollBehavior : MonoBehaviour {
    /// <summary>
    /// Four nodes are expected, because Start indexes 0 to 3 with wraparound.
    /// </summary>
    public NodeBehavior[] Nodes = new NodeBehavior[4];

    private readonly float Radius = 3;
    private readonly float Force = 25;

    SlingBehavior Sling;
    CameraBehavior Cam;
    Vector2 StartPos;

    public List<Transform> Parts = new List<Transform>();
    public bool Fired;

    // Start is called before the first frame update
    void Start() {
        // Each node is set to ignore collisions with each of the other three.
        for (int i = 0; i < 4; i++) {
            Physics2D.IgnoreCollision(Nodes[i].GetComponent<Collider2D>(), Nodes[(i + 1) % 4].GetComponent<Collider2D>());
            Physics2D.IgnoreCollision(Nodes[i].GetComponent<Collider2D>(), Nodes[(i + 2) % 4].GetComponent<Collider2D>());
            Physics2D.IgnoreCollision(Nodes[i].GetComponent<Collider2D>(), Nodes[(i + 3) % 4].GetComponent<Collider2D>());
        }

        // The rest point is one unit above wherever the object is when Start runs.
        StartPos = transform.position + Vector3.up;

        GetComponent<Rigidbody2D>().isKinematic = true;

        Sling = FindObjectOfType<SlingBehavior>();
        Cam = FindObjectOfType<CameraBehavior>();

        // Parts collects the children, their children and finally the root. This is the set that
        // gets tagged or faded when the shot ends.
        foreach (Transform t in transform) {
            Parts.Add(t);
            foreach (Transform child in t) {
                Parts.Add(child);
            }
        }
        Parts.Add(transform);
        Debug.Log(Parts.Count);
    }

    /// <summary>
    /// Returns true as soon as any part has a frozen node. Parts without a NodeBehavior throw, and
    /// the empty catch skips them.
    /// </summary>
    public bool IsFrozen() {
        foreach (Transform child in Parts) {
            try {
                if (child.GetComponent<NodeBehavior>().Frozen) {
                    return true;
                }
            } catch {
            
            }
        }
        return false;
    }

    private void OnMouseDrag() {
        if (Fired) {
            return;
        }
        Vector2 mousePos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - StartPos;
        // Keeps the pull within 3 units, so a full pull previews and launches at 250.
        if (mousePos.sqrMagnitude > Radius * Radius) {
            mousePos = mousePos.normalized * Radius;
        }

        transform.position = StartPos + mousePos;
        // This uses the same velocity formula as OnMouseUp, so the drawn arc starts with exactly
        // the velocity the shot will get.
        UpdateTrajectory(transform.position, (StartPos - (Vector2)transform.position) * Force / Radius * 10, Physics2D.gravity);
    }

    // Update trajectory while dragging
    private void UpdateTrajectory(Vector3 initialPosition, Vector3 initialVelocity, Vector3 gravity) {
        int numSteps = 50;
        // The step time is one over the speed, so the first step covers about one unit whatever
        // the pull strength.
        float timeDelta = 1.0f / initialVelocity.magnitude;

        var lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = numSteps;
        Vector3 position = initialPosition;
        Vector3 velocity = initialVelocity;

        for (int i = 0; i < numSteps; i++) {
            lineRenderer.SetPosition(i, position);

            // Each step is exact for constant gravity: position adds the step-start velocity times
            // dt plus half gravity times dt squared, and only then does velocity advance.
            position += velocity * timeDelta + 0.5f * gravity * timeDelta * timeDelta;
            velocity += gravity * timeDelta;
        }
    }

    void OnMouseUp() {
        if (Fired) {
            return;
        }
        // Velocity is set directly instead of applying a force, so the body's mass does not change
        // the launch speed.
        GetComponent<Rigidbody2D>().isKinematic = false;

        Vector2 force = StartPos - (Vector2)transform.position;
        GetComponent<Rigidbody2D>().velocity = force * Force / Radius * 10;

        // Fired blocks any further drags and releases. The straps are then hidden and the camera
        // zooms to size 10 and tracks this object.
        Fired = true;
        Sling.DetachStraps();
        Cam.StartZoomTo(10);
        Cam.SetCameraTrackTarget(transform);
        Cam.ChangeCameraState(CameraState.Track);

        Destroy(GetComponent<LineRenderer>());
    }

    /// <summary>
    /// Fades every part's SpriteRenderer alpha from 1 to 0 over duration seconds, then destroys the
    /// whole object, so each part in Parts needs a SpriteRenderer.
    /// </summary>
    IEnumerator FadeOut(float duration) {
        float t = 0.0f;
        while (t < duration) {
            float v = Mathf.Lerp(1, 0, t / duration);
            t += Time.deltaTime;

            foreach (Transform part in Parts) {
                Color color = part.GetComponent<SpriteRenderer>().color;
                color.a = v;
                part.GetComponent<SpriteRenderer>().color = color;
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    public void StartFadeOut() {
        // Started by name, so FadeOut must keep its name. SlingBehavior calls this when a shot
        // comes to rest without freezing.
        StartCoroutine("FadeOut", 2.0f);
    }

}
