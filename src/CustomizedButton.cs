/*
 * A menu button that shrinks slightly while pressed. On release it restores its scale and acts on
 * its tag: choosing a mode and opening the pack scene, going back one menu, or choosing a pack and
 * opening the level list. The click sound plays on every release, whatever the tag.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class CustomizedButton : MonoBehaviour {
  private LevelManager levelManager;

  // Use this for initialization
  void Start() {
    levelManager = LevelManager.instance;
  }
  
  void OnMouseDown() {
     transform.localScale = new Vector3 (0.98f, 0.98f, 0.98f);
  }

  void OnMouseUp() {
    transform.localScale = new Vector3 (1f, 1f, 1f);
    if (transform.tag == "Relax Mode Button" || transform.tag == "Challenge Mode Button") {
      // Handle Mode Selection
        SceneManager.LoadScene ("Pack");
        if (transform.tag == "Relax Mode Button") {
          levelManager.selectedMode = "Relax Mode";
        }
        else if (transform.tag == "Challenge Mode Button") {
          levelManager.selectedMode = "Challenge Mode";
        }
    }
    else if (transform.tag == "Back Button") {
      // Go back to previous level
      Scene scene = SceneManager.GetActiveScene();
      // Back only acts from the Pack and Levels scenes. From any other scene, the release just
      // plays the click.
      if (scene.name == "Pack") {
        SceneManager.LoadScene("Main-Menu");
      }
      else if (scene.name == "Levels") {
        SceneManager.LoadScene("Pack");
      }
    }
    else if (transform.tag == "Beginner Button") {
      // Handle Level pack selection
      LevelManager.instance.selectedPackName = "beginner";
      SceneManager.LoadScene ("Levels");
    }
    else if (transform.tag == "Intermediate Button") {
      LevelManager.instance.selectedPackName = "intermediate";
      SceneManager.LoadScene ("Levels");
    }
    else if (transform.tag == "Advanced Button") {
      LevelManager.instance.selectedPackName = "advanced";
      SceneManager.LoadScene ("Levels");
    }
    else if (transform.tag == "Expert Button") {
      LevelManager.instance.selectedPackName = "expert";
      SceneManager.LoadScene ("Levels");
    }
    SoundManager.instance.PlayClickFx();
  }
}
