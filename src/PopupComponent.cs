/*
 * Clears the sibling Animator's OutOfAmmo bool when SetFalse is called.
 */
using UnityEngine;

public class PopupComponent : MonoBehaviour
{
    
    Animator _anim;

    void Awake(){
        _anim = GetComponent<Animator>();
    }


   public  void SetFalse(){
       
       _anim.SetBool("OutOfAmmo",false);

    }

}
