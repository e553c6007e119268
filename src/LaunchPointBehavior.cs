/*
 * Lets the player drag this object up to 1 unit from where it started. On release, the Rigidbody2D
 * is pushed opposite to the drag, and the script destroys itself so it can fire only once.
 */
using UnityEngine;

public class LaunchPointBehavior : MonoBehaviour {
    private readonly float Radius = 1;
    private readonly float Force = 1000;

    Vector2 StartPos;

    // Start is called before the first frame update
    void Start() {
        StartPos = transform.position;
    }

    void OnMouseDrag() {
        Vector2 mousePos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - StartPos;
        if (mousePos.sqrMagnitude > Radius) {
            mousePos = mousePos.normalized * Radius;
        }

        transform.position = StartPos + mousePos;
    }

    void OnMouseUp() {
        GetComponent<Rigidbody2D>().isKinematic = false;

        // A full 1-unit pull gives a force of 1000, aimed back toward the start point.
        Vector2 force = StartPos - (Vector2)transform.position;
        GetComponent<Rigidbody2D>().AddForce(force * Force);
        Destroy(this);
    }
}
