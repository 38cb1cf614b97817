/*
 * Models one leaking hole. Once the barrel calls StartLeak, the open hole adds water to
 * BattleController every physics step at its big or small rate. A slap tapes a small hole at once,
 * but a big hole needs slaps from two different players within bigCooldown seconds. Tape updates
 * both animators, toggles the sprite and collider, and tells BattleController that a hole closed
 * or opened. TapedEvent announces each taping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TapedEvent : UnityEvent<HoleController> { }

public class HoleController : MonoBehaviour
{
  [SerializeField]
  private float bigCooldown = .5f;

  [SerializeField]
  private bool imBig;
  private bool taped = false;

  [SerializeField]
  private float bigWaterFlow;
  [SerializeField]
  private float smallWaterFlow;
  [SerializeField]
  private Animator _tapedAnimator;
  private bool started;
  /// <summary>
  /// 0 when no slap is pending; otherwise the index of the player whose slap opened the big-hole
  /// window.
  /// </summary>
  private int semiTaped = 0;
  private int bigSlaps;
  public TapedEvent TapedEvent = new TapedEvent();
  protected Animator _anim;
  protected SpriteRenderer _spriteRenderer;
  protected Collider2D _collider;

  private void Awake()
  {
    _anim = GetComponent<Animator>();
    _collider = GetComponent<Collider2D>();
    _spriteRenderer = GetComponent<SpriteRenderer>();
    // The sprite stays hidden until Tape(false) first opens the hole.
    _spriteRenderer.enabled=taped;
  }
  private void FixedUpdate()
  {
    if (!taped&&started)
      BattleController.Instance.IncreaseWaterLevel((imBig ? bigWaterFlow : smallWaterFlow) * Time.fixedDeltaTime);
  }

  public void CheckTape(bool t, FlexBoyController player)
  {
    //Checks if the flexed raw the hole
    if (taped || !started) return;

    if (imBig)
    {
      StartCoroutine(TapeBig(player));
    }
    else
    {
      Tape(t);
      player.DecreaseAmmo(); //Check for playerAmmo
    }
  }

  IEnumerator TapeBig(FlexBoyController player)
  {
    if (semiTaped != 0 && semiTaped != player.PlayerIndex)
    {
      Tape(true);
      player.DecreaseAmmo(); //Check for playerAmmo
      Camera.main.GetComponent<Animator>().SetTrigger("Shake");
    }
    else
    {
      semiTaped = player.PlayerIndex;
      // Numbering each slap lets an older coroutine notice a newer slap and leave the reset to it.
      // If slaps 1 and 2 land within one window, only slap 2's wait clears semiTaped.
      int slap = ++bigSlaps;
      player.DecreaseAmmo(); //Check for playerAmmo
      _tapedAnimator.SetBool("Semitaped", true);
      yield return new WaitForSeconds(bigCooldown);
      if (slap != bigSlaps)
        yield break;
      _tapedAnimator.SetBool("Semitaped", false);
      semiTaped = 0;
      AudioManager.PlaySound(SFX.TapeSlap);
    }
  }

  public void Tape(bool t)
  {//taped = true, untaped = false

    taped = t;
    _anim.SetBool("Taped", taped);

    _tapedAnimator.SetBool("Taped", taped);
    if (t)
    {
      _spriteRenderer.enabled=false;
      _collider.enabled=false;
      BattleController.Instance.CloseHole(); //Taped count lowers
      TapedEvent.Invoke(this);
      AudioManager.PlaySound(SFX.TapeSlap); //play sound
    }
    else
    {
      _spriteRenderer.enabled=true;
      _collider.enabled=true;
      BattleController.Instance.OpenHole();
    }
  }

  public bool IsTaped() => taped && started;

  public void StartLeak()//called by the barrel at the start of the battle
  {
    Tape(false);
    started = true;
  }

}
