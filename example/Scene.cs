// The host's part, which the Unity editor and engine do in the game: builds the scene in code and
// plays the mouse and the physics through the stand-in (stubs/UnityEngine). Sprites are blank.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene {
    public CameraBehavior Cam;
    public MainMenuBehavior Menu;
    public SlingBehavior Sling;
    public WinDetection Win;
    public LaunchPointBehavior LaunchPoint;

    public static Scene Build() {
        Host.NewScene();
        var s = new Scene();
        s.Cam = Make("Main Camera", null, 15, 5, typeof(Camera), typeof(CameraBehavior)).GetComponent<CameraBehavior>();
        s.Cam.transform.position = new Vector3(15, 5, -10);
        s.Cam.GetComponent<Camera>().orthographicSize = 10;
        s.Cam.BG1 = Make("BG1", null, 0, 0, typeof(SpriteRenderer));
        s.Cam.BG2 = Make("BG2", null, 96, 0, typeof(SpriteRenderer));
        s.Cam.BG3 = Make("BG3", null, 192, 0, typeof(SpriteRenderer));

        s.Sling = Make("Sling", null, 0, 0, typeof(SlingBehavior), typeof(SpriteRenderer)).GetComponent<SlingBehavior>();
        for (int i = 0; i < 2; i++) {
            s.Sling.Straps[i] = Make("Strap" + i, s.Sling.transform, 0, 0, typeof(SpriteRenderer));
        }
        // The ragdoll prefab under an inactive holder: a body 3 wide, four limbs, a node at each end.
        GameObject holder = Make("Prefabs", null, 0, 0);
        holder.SetActive(false);
        GameObject ragdoll = Make("Ragdoll", holder.transform, 0, 0, typeof(RagdollBehavior), typeof(Rigidbody2D), typeof(LineRenderer), typeof(SpriteRenderer), typeof(Collider2D));
        ragdoll.GetComponent<Collider2D>().size = new Vector2(3, 1);
        for (int i = 0; i < 4; i++) {
            float x = i % 2 == 0 ? -1 : 1, y = i < 2 ? 0.5f : -0.5f;
            GameObject limb = Make("Limb" + i, ragdoll.transform, x, y, typeof(Rigidbody2D), typeof(SpriteRenderer));
            ragdoll.GetComponent<RagdollBehavior>().Nodes[i] = Make("Node" + i, limb.transform, x * 1.5f, y, typeof(NodeBehavior), typeof(Collider2D), typeof(SpriteRenderer)).GetComponent<NodeBehavior>();
        }
        s.Sling.Projectile = ragdoll;

        // The gap between cliff nodes at x 20 and 24, with the win check above it.
        s.Win = Make("WinDetection", null, 21, 10, typeof(WinDetection)).GetComponent<WinDetection>();
        s.Win.LeftNode = Make("LeftNode", null, 20, 0, typeof(NodeBehavior), typeof(Collider2D));
        s.Win.RightNode = Make("RightNode", null, 24, 0, typeof(NodeBehavior), typeof(Collider2D));

        s.LaunchPoint = Make("LaunchPoint", null, 5, -3, typeof(LaunchPointBehavior), typeof(Rigidbody2D)).GetComponent<LaunchPointBehavior>();
        s.LaunchPoint.GetComponent<Rigidbody2D>().isKinematic = true;

        s.Menu = Make("Menu", null, 0, 0, typeof(MainMenuBehavior)).GetComponent<MainMenuBehavior>();
        s.Menu.Play = MakeButton("Play", s.Menu.transform, 600);
        s.Menu.Quit = MakeButton("Quit", s.Menu.transform, 450);
        s.Menu.Arrow = Make("Arrow", s.Menu.transform, 800, 0, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        return s;
    }

    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components) {
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y);
        return g;
    }

    static Button MakeButton(string name, Transform menu, float y) {
        Button b = Make(name, menu, 960, y, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        b.image = b.GetComponent<Image>();
        return b;
    }

    public void Frames(int count) {
        for (int i = 0; i < count; i++) {
            Host.Frame();
        }
    }

    // The newest ragdoll: the one in the sling, or the last one fired.
    public RagdollBehavior Held => UnityEngine.Object.FindObjectsOfType<RagdollBehavior>().Last();

    public static bool InScene(RagdollBehavior r) => UnityEngine.Object.FindObjectsOfType<RagdollBehavior>().Contains(r);

    // The mouse drags an object to the screen point over world (x, y), through the camera's view.
    public static void Drag(Component target, float x, float y) {
        Camera c = Camera.main;
        Vector3 p = c.transform.position;
        float height = c.orthographicSize * 2, width = height * Screen.width / Screen.height;
        Input.mousePosition = new Vector3(((x - p.x) / width + 0.5f) * Screen.width, ((y - p.y) / height + 0.5f) * Screen.height);
        target.gameObject.SendMessage("OnMouseDrag");
    }

    // The mouse lets go, then rests at the screen's centre.
    public static void Release(Component target) {
        target.gameObject.SendMessage("OnMouseUp");
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
    }

    // The physics carries a fired body in a straight line to (x, y), a step a frame.
    public static void Fly(Component body, float x, float y, int frames) {
        Vector3 from = body.transform.position;
        for (int i = 1; i <= frames; i++) {
            body.transform.position = from + (new Vector3(x, y) - from) * ((float)i / frames);
            Host.Frame();
        }
    }

    // The physics stops a body where it lies.
    public static void Stop(Component body) {
        body.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }

    // The physics sends a contact between two colliders to both.
    public static void Touch(Component a, Component b) {
        a.gameObject.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
        b.gameObject.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
    }
}
