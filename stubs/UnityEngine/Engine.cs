// A plain stand-in for the Unity engine: no rendering, no physics simulation, no input device.
// The host plays the mouse and the physics: it sets Input, sends messages and places bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Time {
    public static float timeScale = 1;
    public static float deltaTime { get; internal set; }
}

public static class Screen {
    public static int width = 1920, height = 1080;
}

// Set by the host: the mouse in pixels, and the axes by name, such as "Mouse ScrollWheel".
public static class Input {
    public static Vector3 mousePosition;
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public enum CursorLockMode {
    None,
    Locked
}

public static class Cursor {
    public static CursorLockMode lockState;
}

public static class Application {
    public static bool isPlaying { get; internal set; } = true;

    public static void Quit() => isPlaying = false;
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);

    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {
    }
}

public class Camera : Component {
    public float orthographicSize = 5;

    public static Camera main => FindObjectOfType<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position) {
        float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
        Vector3 p = transform.position;
        return new Vector3(p.x + (position.x / Screen.width - 0.5f) * width, p.y + (position.y / Screen.height - 0.5f) * height, p.z + position.z);
    }
}

// A body of mass 1 that the host moves; nothing simulates it.
public class Rigidbody2D : Component {
    public bool isKinematic;
    public Vector2 velocity;
    public float angularVelocity;

    // The force over one physics step of 0.02 s.
    public void AddForce(Vector2 force) => velocity += force * 0.02f;
}

// A box of the given size around its transform, as a BoxCollider2D.
public class Collider2D : Component {
    public Vector2 size = new Vector2(1, 1);
}

public class SpriteRenderer : Component {
    public Color color = Color.white;
}

public class LineRenderer : Component {
    Vector3[] positions = new Vector3[0];

    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }

    public void SetPosition(int index, Vector3 position) => positions[index] = position;

    public Vector3 GetPosition(int index) => positions[index];
}

public struct RaycastHit2D {
    public Collider2D collider;
}

public static class Physics2D {
    public static Vector2 gravity = new Vector2(0, -9.81f);

    public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) {
    }

    // The nearest active collider whose box the ray crosses within the distance.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) {
        Vector2 d = direction.normalized;
        var hit = new RaycastHit2D();
        foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
            Vector2 min = (Vector2)c.transform.position - c.size / 2, max = min + c.size;
            float near = 0, far = distance;
            if (Clip(origin.x, d.x, min.x, max.x, ref near, ref far) && Clip(origin.y, d.y, min.y, max.y, ref near, ref far)) {
                distance = near;
                hit.collider = c;
            }
        }
        return hit;
    }

    // Narrows [near, far] to the part of the ray between lo and hi along one axis.
    static bool Clip(float origin, float direction, float lo, float hi, ref float near, ref float far) {
        if (direction == 0) {
            return origin >= lo && origin <= hi;
        }
        float a = (lo - origin) / direction, b = (hi - origin) / direction;
        near = Mathf.Max(near, Mathf.Min(a, b));
        far = Mathf.Min(far, Mathf.Max(a, b));
        return near <= far;
    }
}
