/*
 * Runs the shot cycle. When no projectile exists, it spawns one a unit above the sling and shows
 * the two straps. Every frame it stretches the straps to reach the projectile. Once the
 * projectile's RagdollBehavior reports Fired, the shot ends either when a node has frozen or when
 * the body has nearly stopped. Both outcomes count one man used and return the camera to its
 * overview.
 */
using UnityEngine;

public class SlingBehavior : MonoBehaviour {
    /// <summary>
    /// The strap anchors sit 1.5 units right and left of the sling and 2 units up.
    /// </summary>
    readonly Vector3 StrapDisplace0 = new Vector2(1.5f, 2.0f);
    readonly Vector3 StrapDisplace1 = new Vector2(-1.5f, 2.0f);
    CameraBehavior Cam;
    WinDetection Win;

    public int MenUsed = 0;
    public GameObject[] Straps = new GameObject[2];
    public GameObject Projectile;
    GameObject CurrentProj;

    // Start is called before the first frame update
    void Start() {
        // timeScale is global, so this doubles the speed of the whole game.
        Time.timeScale = 2;
        Cam = FindObjectOfType<CameraBehavior>();
        Win = FindObjectOfType<WinDetection>();
    }

    void UpdateStraps(Vector3 ProjectilePos) {
        // Each strap sits at the midpoint between the projectile and its anchor, is stretched
        // along x to their distance and is rotated from +x toward the anchor. For a gap of (3, 4),
        // the strap is 5 long.
        Vector3 VectorToStrap0 = transform.position + StrapDisplace0 - ProjectilePos;
        Vector3 VectorToStrap1 = transform.position + StrapDisplace1 - ProjectilePos;

        Straps[0].transform.position = ProjectilePos + 0.5f * VectorToStrap0;
        Straps[1].transform.position = ProjectilePos + 0.5f * VectorToStrap1;
        Straps[0].transform.localScale = new Vector3(VectorToStrap0.magnitude, 0.4f, 1.0f);
        Straps[1].transform.localScale = new Vector3(VectorToStrap1.magnitude, 0.4f, 1.0f);
        Straps[0].transform.rotation = Quaternion.FromToRotation(Vector3.right, VectorToStrap0);
        Straps[1].transform.rotation = Quaternion.FromToRotation(Vector3.right, VectorToStrap1);
    }

    // Update is called once per frame
    void Update() {
        if (CurrentProj == null) {
            CurrentProj = Instantiate(Projectile);
            CurrentProj.transform.position = transform.position + Vector3.up;
            UpdateStraps(CurrentProj.transform.position);

            Straps[0].SetActive(true);
            Straps[1].SetActive(true);
        } else {
            UpdateStraps(CurrentProj.transform.position);

            //Updates when Object is Fired
            RagdollBehavior CurrScript = CurrentProj.GetComponent<RagdollBehavior>();
            if (CurrScript.Fired) {
                if (CurrScript.IsFrozen()) {
                    // Frozen parts are retagged Player and left in the scene.
                    ++MenUsed;
                    foreach (Transform child in CurrScript.Parts) {
                        child.tag = "Player";
                    }
                    EmptyProjectile();
                } else if (CurrentProj.GetComponent<Rigidbody2D>().velocity.sqrMagnitude < 0.01f && !CurrScript.IsFrozen()) {
                    ++MenUsed;
                    CurrScript.StartFadeOut();
                    EmptyProjectile();
                }
            }
        }
    }

    /// <summary>
    /// Clearing CurrentProj makes the next Update spawn a new projectile. The camera returns to y =
    /// 5, panning mode and size 25, and RestoreY is started by name.
    /// </summary>
    void EmptyProjectile() {
        Debug.Log("Emptied");
        CurrentProj = null;
        if (Win.Check()) {
            Debug.Log("Win");
        }
        Cam.StartCoroutine("RestoreY");
        Cam.ChangeCameraState(CameraState.Default);
        Cam.StartZoomTo(25);
    }

    public void DetachStraps() {
        Straps[0].SetActive(false);
        Straps[1].SetActive(false);
    }

}
