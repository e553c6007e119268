/*
 * Plays the example's scene under xUnit, building a fresh one for each test through the field
 * initialisers and running two frames in the constructor. The stub engine keeps its objects,
 * coroutines, input, time and cursor in static fields, so tests running side by side would share
 * and clear one scene; the assembly attribute runs them one at a time. Near compares a vector's x
 * and y to three decimals and ignores z. Shoot repeats one fixed pull and a 20-frame flight to a
 * chosen x, so only the landing point changes between shots.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene through the player loop, the mouse and the contacts.
public class GameTests {
    /// <summary>
    /// Field initialisers run before the constructor body, and Build calls Host.NewScene, which
    /// clears whatever an earlier test left in the static state.
    /// </summary>
    readonly Scene s = Scene.Build();
    /// <summary>
    /// Read after Build, so this is the new scene's camera, the first active Camera found.
    /// </summary>
    readonly Camera cam = Camera.main;

    // After two frames everything has started and a ragdoll waits in the sling.
    public GameTests() => s.Frames(2);

    static void Near(float x, float y, Vector3 v) {
        Assert.Equal(x, v.x, 3);
        Assert.Equal(y, v.y, 3);
    }

    /// <summary>
    /// The flight takes 20 frames here against 100 in the example, which keeps frame counts in the
    /// tests short.
    /// </summary>
    RagdollBehavior Shoot(float landX) {
        RagdollBehavior r = s.Held;
        Scene.Drag(r, -1, 1.5f);
        Scene.Release(r);
        Scene.Fly(r, landX, 0, 20);
        Scene.Stop(r);
        return r;
    }

    [Fact]
    public void MenuMovesArrowHidesOnPlayAndQuits() {
        s.Menu.ShiftArrow(1);
        Assert.Equal(630, s.Menu.Arrow.rectTransform.position.y);
        s.Menu.ShiftArrow(2);
        Assert.Equal(480, s.Menu.Arrow.rectTransform.position.y);
        s.Menu.Play.onClick.Invoke();
        Assert.False(s.Menu.gameObject.activeSelf);
        s.Menu.Quit.onClick.Invoke();
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void CameraScrollsBackgroundsPansZoomsAndRestores() {
        Transform bg = s.Cam.BG1.transform;
        bg.position = new Vector3(-68.9f, 0);
        // Mouse at the right edge and scroll up together, for a single frame.
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2);
        Input.axes["Mouse ScrollWheel"] = 0.1f;
        s.Frames(1);
        // One frame moves the background by -1/6 and by 288, three times the 96 units between the
        // backgrounds that Scene.Build places.
        Assert.Equal(-68.9f - 1 / 6f + 288, bg.position.x, 3);
        Assert.Equal(15 + 2 / 3f, cam.transform.position.x, 3);
        Assert.Equal(9, cam.orthographicSize);
        Input.axes["Mouse ScrollWheel"] = 0;
        cam.transform.position = new Vector3(15, 3, -10);
        s.Cam.StartZoomTo(2);
        s.Cam.StartZoomTo(11);
        // StartCoroutine runs each routine to its first yield at once; Host.Frame then steps each
        // one once a frame, so 12 frames are the time allowed for size 11 and y 5.
        s.Cam.StartCoroutine("RestoreY");
        s.Frames(12);
        Assert.Equal(11, cam.orthographicSize);
        Assert.Equal(5, cam.transform.position.y);
    }

    [Fact]
    public void CameraPanStopsAtBoundsAndZoomIsClamped() {
        // At size 10 x stays within 10..105 and y within -10..20, tested before each step.
        cam.transform.position = new Vector3(11, -9, -10);
        Input.mousePosition = new Vector3(0, 0);
        s.Frames(10);
        // With steps of 2/3 a frame, x goes 11, 10.33, 9.67 (29/3) and stops, since 9.67 is below
        // 10; y goes -9, -9.67, -10.33 (-31/3) the same way.
        Near(29 / 3f, -31 / 3f, cam.transform.position);
        cam.transform.position = new Vector3(104.5f, 19.5f, -10);
        Input.mousePosition = new Vector3(Screen.width, Screen.height);
        s.Frames(10);
        // One step of 2/3 takes x from 104.5 to 105.17 and y from 19.5 to 20.17, both past their
        // bound, so no second step follows.
        Near(105 + 1 / 6f, 20 + 1 / 6f, cam.transform.position);
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        Input.axes["Mouse ScrollWheel"] = 0.1f;
        s.Frames(20);
        // One frame of scrolling takes the size from 10 to 9 in the test above, so 20 frames would
        // pass 2 if it were not held there.
        Assert.Equal(2, cam.orthographicSize);
        Input.axes["Mouse ScrollWheel"] = -0.1f;
        s.Frames(30);
        Assert.Equal(25, cam.orthographicSize);
    }

    [Fact]
    public void SlingSpawnsWithStrapsAndJudgesShots() {
        var log = new StringWriter();
        // The stub's Debug.Log writes to Console, so the game's log lines land in this writer.
        Console.SetOut(log);
        GameObject strap = s.Sling.Straps[1];
        Near(0, 1, s.Held.transform.position);
        Assert.True(strap.activeSelf);
        // (-0.75, 1.5) is midway between the ragdoll at (0, 1) and (-1.5, 2), and sqrt(3.25) =
        // sqrt(1.5² + 1²) is the distance between those two points.
        Near(-0.75f, 1.5f, strap.transform.position);
        Assert.Equal(MathF.Sqrt(3.25f), strap.transform.localScale.x, 3);

        // Lands at x 12, away from the gap between the cliff nodes at 20 and 24.
        RagdollBehavior stopped = Shoot(12);
        s.Frames(2);
        Assert.Equal(1, s.Sling.MenUsed);
        Assert.NotSame(stopped, s.Held);
        s.Frames(60);
        Assert.False(Scene.InScene(stopped));
        Assert.DoesNotContain("Win", log.ToString());

        // Lands at x 22, inside that gap, and then touches the left cliff node.
        RagdollBehavior frozen = Shoot(22);
        Scene.Touch(frozen.Nodes[0], s.Win.LeftNode.GetComponent<NodeBehavior>());
        s.Frames(90);
        Assert.Equal(2, s.Sling.MenUsed);
        Assert.Contains("Win", log.ToString());
        Assert.All(frozen.Parts, p => Assert.Equal("Player", p.tag));
        Assert.True(Scene.InScene(frozen));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(25, cam.orthographicSize);
        Assert.Equal(5, cam.transform.position.y);
    }

    [Fact]
    public void RagdollPulledWithinThreeUnitsPreviewsLaunchesIsTrackedAndFades() {
        RagdollBehavior r = s.Held;
        Scene.Drag(r, -10, 2);
        Near(-3, 2, r.transform.position);
        LineRenderer line = r.GetComponent<LineRenderer>();
        Assert.Equal(50, line.positionCount);
        Near(-3, 2, line.GetPosition(0));
        // The preview follows the launch speed: 49 steps of 1/250 s.
        Near(46, 2 - 4.905f * 0.196f * 0.196f, line.GetPosition(49));
        Scene.Release(r);
        // 250 along x matches the preview: -3 + 250 × 0.196 = 46, and the drop 4.905 × 0.196² is
        // half the stub's gravity of 9.81 times t².
        Near(250, 0, r.GetComponent<Rigidbody2D>().velocity);
        Assert.False(r.GetComponent<Rigidbody2D>().isKinematic || s.Sling.Straps[0].activeSelf);
        Assert.Null(r.GetComponent<LineRenderer>());
        s.Frames(120);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Near(7, 2, cam.transform.position);
        // Still moving (speed just over 0.1), so the sling has not judged it.
        r.GetComponent<Rigidbody2D>().velocity = new Vector2(0.09f, 0.09f);
        // Once fired, it no longer answers the mouse.
        Scene.Drag(r, -1, 2);
        Scene.Release(r);
        // Neither the position nor the velocity changed, so the drag and release were ignored.
        Near(-3, 2, r.transform.position);
        Near(0.09f, 0.09f, r.GetComponent<Rigidbody2D>().velocity);
        s.Frames(1);
        Assert.Equal(0, s.Sling.MenUsed);
        r.StartFadeOut();
        s.Frames(30);
        // Precision 1 rounds both values to one decimal, so any alpha that rounds to 0.5 passes
        // after 30 frames.
        Assert.Equal(0.5f, r.Nodes[1].GetComponent<SpriteRenderer>().color.a, 1);
        s.Frames(32);
        Assert.False(Scene.InScene(r));
    }

    [Fact]
    public void NodeTouchingNodeFreezesWholeBodyRed() {
        RagdollBehavior r = s.Held;
        // Enumerating a Transform gives its children, here the four limbs, each with its own body.
        foreach (Transform limb in r.transform) {
            limb.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
            limb.GetComponent<Rigidbody2D>().angularVelocity = 2;
        }
        // Either side of the touch may freeze it; Scene.Touch sends OnTriggerEnter2D to both
        // objects.
        Scene.Touch(r.Nodes[2], s.Win.RightNode.GetComponent<NodeBehavior>());
        Assert.True(r.IsFrozen());
        Assert.Equal(Color.red, r.Nodes[2].GetComponent<SpriteRenderer>().color);
        foreach (Transform limb in r.transform) {
            Rigidbody2D body = limb.GetComponent<Rigidbody2D>();
            Assert.True(body.isKinematic && body.velocity.sqrMagnitude == 0 && body.angularVelocity == 0);
        }
    }

    [Fact]
    public void NodeTouchingColliderWithoutNodeDoesNothing() {
        NodeBehavior node = s.Held.Nodes[0];
        // The ragdoll's own collider sits on an object with no NodeBehavior, which is the case
        // under test.
        node.gameObject.SendMessage("OnTriggerEnter2D", s.Held.GetComponent<Collider2D>());
        Assert.False(s.Held.IsFrozen());
        Assert.Equal(Color.white, node.GetComponent<SpriteRenderer>().color);
        Assert.False(node.transform.parent.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void WinCheckNeedsEveryRayToHit() {
        RagdollBehavior r = s.Held;
        // At x 22 the body's box, 3 wide, spans x 20.5 to 23.5; at 23.2 it spans 21.7 to 24.7, and
        // only the first covers x 21, where WinDetection stands.
        r.transform.position = new Vector3(22, 0);
        Scene.Touch(r.Nodes[0], s.Win.LeftNode.GetComponent<NodeBehavior>());
        Assert.True(s.Win.Check());
        r.transform.position = new Vector3(23.2f, 0);
        Assert.False(s.Win.Check());
    }

    [Fact]
    public void LaunchPointPulledWithinOneUnitIsPushedBack() {
        Rigidbody2D body = s.LaunchPoint.GetComponent<Rigidbody2D>();
        Scene.Drag(s.LaunchPoint, 5, -10);
        // Dragging towards y -10 ends one unit below the start at (5, -3).
        Near(5, -4, body.transform.position);
        Scene.Release(s.LaunchPoint);
        Assert.False(body.isKinematic);
        Near(0, 20, body.velocity);
        Assert.Null(body.GetComponent<LaunchPointBehavior>());
    }
}
