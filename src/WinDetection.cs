using UnityEngine;
using UnityEngine.SceneManagement;

public class WinDetection : MonoBehaviour {
    public GameObject LeftNode, RightNode;
    int BridgeLength;
    // Start is called before the first frame update
    void Start() {
        // Truncated to whole units, so nodes 12.7 apart give 12 rays.
        BridgeLength = (int)(RightNode.transform.position.x - LeftNode.transform.position.x);
    }

    // Update is called once per frame
    void Update() {

    }

    public bool Check() {
        Debug.Log("checking");
        Vector3 RayDisplace = Vector3.zero;
        // One downward ray is cast per unit from this object's position, and any miss fails. A
        // zero length passes.
        for (int i = 0; i < BridgeLength; i++) {
            Debug.DrawRay(transform.position + RayDisplace, Vector3.down * 20, Color.black, 5.0f);
            RaycastHit2D hit = Physics2D.Raycast(transform.position + RayDisplace, Vector2.down, 20.0f);
            if (hit.collider != null) {
                Debug.Log("hit " + hit.collider.name);
            } else {
                return false;
            }
            RayDisplace += Vector3.right;
        }
        return true;
    }
}
