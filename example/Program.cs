// The start: builds the scene and plays it as a user would, printing each outcome ("> ") beside the
// game's own Debug.Log lines.
using System;
using UnityEngine;

void Say(string line) => Console.WriteLine("> " + line);
string CameraNow() => $"camera at {Camera.main.transform.position}, size {Camera.main.orthographicSize:F2}, cursor {Cursor.lockState}";

// Build clears the engine's shared state; this one frame then calls Start on each behaviour and
// one Update, before any input.
Scene s = Scene.Build();
s.Frames(1);
s.Menu.ShiftArrow(1);
Say($"arrow over Play at {s.Menu.Arrow.rectTransform.position}");
s.Menu.ShiftArrow(2);
Say($"arrow over Quit at {s.Menu.Arrow.rectTransform.position}");
s.Menu.Play.onClick.Invoke();
Say($"Play clicked: menu shown {s.Menu.gameObject.activeSelf}");
s.Frames(1);

// Drags the newest ragdoll to world (dragX, dragY), lets go, carries it straight to (landX, 0)
// over 100 frames, then zeroes its velocity.
RagdollBehavior Shoot(float dragX, float dragY, float landX) {
    RagdollBehavior r = s.Held;
    // Taken before the shot so the straps can still be read once the ragdoll has left the sling.
    Transform[] straps = { s.Sling.Straps[0].transform, s.Sling.Straps[1].transform };
    Say($"ragdoll at {r.transform.position}; straps at {straps[0].position} and {straps[1].position}, {straps[0].localScale.x:F2} long");
    Scene.Drag(r, dragX, dragY);
    LineRenderer line = r.GetComponent<LineRenderer>();
    // GetPosition(49) reads the preview's last point and needs at least 50 points.
    Say($"dragged to {r.transform.position}; preview of {line.positionCount} points, {line.GetPosition(0)} to {line.GetPosition(49)}");
    Scene.Release(r);
    Say($"released: velocity {r.GetComponent<Rigidbody2D>().velocity}, straps shown {straps[0].gameObject.activeSelf}, preview kept {r.GetComponent<LineRenderer>() != null}");
    Scene.Fly(r, landX, 0, 100);
    Scene.Stop(r);
    Say($"landed at {r.transform.position}; {CameraNow()}");
    return r;
}

// Lands at x 12, short of the cliff nodes at 20 and 24.
RagdollBehavior first = Shoot(-1, 1.5f, 12);
s.Frames(2);
Say($"men used {s.Sling.MenUsed}; {CameraNow()}");
s.Frames(29);
Say($"fading: alpha {first.GetComponent<SpriteRenderer>().color.a:F2}");
s.Frames(70);
Say($"first ragdoll in the scene {Scene.InScene(first)}; {CameraNow()}");

// Lands at x 22, inside that gap, and its first node is then made to touch the left cliff node.
RagdollBehavior second = Shoot(-1.5f, 1, 22);
Scene.Touch(second.Nodes[0], s.Win.LeftNode.GetComponent<NodeBehavior>());
Say($"touched the left cliff: node {second.Nodes[0].GetComponent<SpriteRenderer>().color}, body kinematic {second.GetComponent<Rigidbody2D>().isKinematic}");
s.Frames(100);
Say($"men used {s.Sling.MenUsed}; tag {second.tag}; {CameraNow()}; the bridge stays at {second.transform.position}");
Say($"Check {s.Win.Check()}");

// Ten pixels from the right edge, held for 30 frames.
Input.mousePosition = new Vector3(Screen.width - 10, Screen.height / 2);
s.Frames(30);
Say($"panned right: {CameraNow()}");
Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
// The axis keeps its value until set again, so it counts on each of the 3 frames.
Input.axes["Mouse ScrollWheel"] = 0.1f;
s.Frames(3);
Say($"scrolled up for 3 frames: {CameraNow()}");

Rigidbody2D point = s.LaunchPoint.GetComponent<Rigidbody2D>();
Scene.Drag(s.LaunchPoint, 3, -3);
Say($"launch point dragged to {point.transform.position}");
Scene.Release(s.LaunchPoint);
Say($"launch point released: kinematic {point.isKinematic}, velocity {point.velocity}, script kept {point.GetComponent<LaunchPointBehavior>() != null}");

s.Menu.Quit.onClick.Invoke();
s.Frames(1);
// With isPlaying false, Host.Frame returns at once, so this frame runs nothing.
Say($"Quit clicked: playing {Application.isPlaying}");
