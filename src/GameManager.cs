/*
 * Persistent singleton that loads levels by build index and ends battles. EndBattle freezes time,
 * disables both players and pauses music. After five real-time seconds it restores time and
 * reloads the current level, or loads the next one on a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

  public static GameManager Instance;

  int currentScene;

  private void Awake()
  {
    if (Instance != null)
      Destroy(gameObject);
    else
      Instance = this;

    DontDestroyOnLoad(gameObject);

    Cursor.visible = false;
    Time.timeScale = 1;
  }

  public void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
      Application.Quit();
  }

  public void StartLevel(int number)
  {
    currentScene = number;
    SceneManager.LoadScene(number);
  }

  public void EndBattle(bool win)
  {
    StartCoroutine(End(win));
  }


  IEnumerator End(bool win)
  {
    Time.timeScale = 0;
    GameObject.FindGameObjectWithTag("Player1").GetComponent<FlexBoyController>().enabled = false;
    GameObject.FindGameObjectWithTag("Player2").GetComponent<FlexBoyController>().enabled = false;
    Music.Instance.Pause(.1f);

    // A realtime wait is required because timeScale is 0 here, so a scaled wait would never
    // finish.
    yield return new WaitForSecondsRealtime(5);

    Time.timeScale = 1;
    if (win)
      currentScene++;
    StartLevel(currentScene);
  }
}
