/*
 * On its first trigger contact with another node, a node turns red, freezes the whole ragdoll it
 * belongs to and sets Frozen, which RagdollBehavior.IsFrozen reads.
 */
using UnityEngine;

public class NodeBehavior : MonoBehaviour {
    public bool Frozen;

    /// <summary>
    /// If the other collider has no NodeBehavior, reading its transform throws. The empty catch
    /// then swallows the error, so the node stays unfrozen.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D c) {
        try {
            if (!Frozen) {
                Debug.Log(c.GetComponent<NodeBehavior>().transform.position);
                GetComponent<SpriteRenderer>().color = Color.red;

                KinematicWholeBody();
                Frozen = true;
            }
        } catch {
        
        }
    }

    private void KinematicWholeBody() {
        // The ragdoll root is the node's grandparent. Each direct child of the root, and then the
        // root itself, is made kinematic and brought to rest.
        Transform body = transform.parent.parent;

        foreach (Transform t in body) {
            Rigidbody2D part = t.GetComponent<Rigidbody2D>();
            part.isKinematic = true;
            part.velocity = Vector3.zero;
            part.angularVelocity = 0;
        } //end all parts of body

        Rigidbody2D center = body.GetComponent<Rigidbody2D>();
        center.isKinematic = true;
        center.velocity = Vector3.zero;
        center.angularVelocity = 0;
    } //end KinematicWholeBody
}
