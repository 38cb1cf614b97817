using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenu : MenuUi
{
  private int level = 0;
  public TextMeshProUGUI levelText;

  public string[] levelnames;

  // Start is called before the first frame update
  void Start()
  {
    base.Start();
    levelText.text = levelnames[level];
  }

  protected override void SelectedClicked()
  {
    // Depending on your selection, click different options
    // for information on this portion of the code please go to the MenuUi.cs script
    switch (Selected)
    {
      case 0:
        GameManager.Instance.StartLevel(level+1);
        break;
      case 1:
        SceneManager.LoadScene("Credits");
        break;
      case 2:
        #if UNITY_EDITOR
                UnityEditor.EditorApplication.isPlaying = false;
        #else
                Application.Quit();
        #endif
        break;
       
    }
  }

  public override void Left()
  {
    base.Left();
    if (Selected==0)
    {
      level = (level + levelnames.Length -1) % levelnames.Length;
    }
    levelText.text = levelnames[level];
  }

  public override void Right()
  {
    base.Right();
    if (Selected == 0)
    {
      level = (level +1) % levelnames.Length;
    }
    levelText.text = levelnames[level];
  }
}
