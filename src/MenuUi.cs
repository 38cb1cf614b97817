/*
 * Base for stick-driven menus: keeps one selected entry and shows only that entry's highlight
 * object. The vertical stick moves the selection, horizontal pushes go to Left or Right for
 * subclasses to override, and button A calls the subclass's SelectedClicked. A subclass that
 * overrides Start must call the base so that entry 0 is selected.
 */
using UnityEngine;

public abstract class MenuUi : MonoBehaviour
{
  [SerializeField]
  private GameObject[] highlights;

  private JoystickInput joystick = new JoystickInput(1);
  private bool verticalHeld, horizontalHeld;

  public int Selected { get; private set; }

  protected virtual void Start()
  {
    Select(0);
  }

  // A stick push past 0.5 counts once, until the stick comes back; up is positive and moves to
  // the entry before, wrapping.
  void Update()
  {
    float vertical = Input.GetAxisRaw(joystick.SLV);
    if (Mathf.Abs(vertical) <= .5f)
      verticalHeld = false;
    else if (!verticalHeld)
    {
      verticalHeld = true;
      // With 3 entries and entry 0 selected, pushing up gives (0 - 1 + 3) % 3 = 2, the last entry.
      Select((Selected + (vertical > 0 ? -1 : 1) + highlights.Length) % highlights.Length);
    }

    float horizontal = Input.GetAxisRaw(joystick.SLH);
    if (Mathf.Abs(horizontal) <= .5f)
      horizontalHeld = false;
    else if (!horizontalHeld)
    {
      horizontalHeld = true;
      if (horizontal < 0)
        Left();
      else
        Right();
    }

    if (Input.GetKeyDown(joystick.A))
      SelectedClicked();
  }

  void Select(int index)
  {
    Selected = index;
    for (int i = 0; i < highlights.Length; i++)
      highlights[i].SetActive(i == index);
  }

  public virtual void Left() { }

  public virtual void Right() { }

  protected abstract void SelectedClicked();
}
