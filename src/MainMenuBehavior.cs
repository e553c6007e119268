/*
 * Wires the Play and Quit buttons in Start: Play deactivates the menu object and Quit exits the
 * application. ShiftArrow places the selector arrow 30 units above Play when given 1, and 30 units
 * above Quit for any other value, keeping the arrow's x, z and rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBehavior : MonoBehaviour {
    public Button Play, Quit;
    public Image Arrow;

    // Start is called before the first frame update
    void Start() {
        Play.onClick.AddListener(GoToLevel);
        Quit.onClick.AddListener(ExitGame);
    }

    private void GoToLevel() {
        gameObject.SetActive(false);
    }

    private void ExitGame() {
        Application.Quit();
    }

    public void ShiftArrow(int input) {
        Vector3 position;
        if (input == 1) {
            position = new Vector3(Arrow.rectTransform.position.x, Play.image.rectTransform.position.y + 30, Arrow.rectTransform.position.z);
        } else {
            position = new Vector3(Arrow.rectTransform.position.x, Quit.image.rectTransform.position.y + 30, Arrow.rectTransform.position.z);
        }

        Arrow.rectTransform.SetPositionAndRotation(position, Arrow.rectTransform.rotation);
    }
   
}
